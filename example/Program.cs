/*
 * Runs a Database and a DynamicTexture outside the engine: sets their fields by hand, calls their
 * events in a scene's order and prints what each step left. Between save and load it changes gold,
 * the arena score and two hero levels, so the printed line shows which values the slot brings
 * back.
 */
using System;
using UnityEngine;

// Plays the engine's part: fills the components' fields as a scene would, then calls their events.
public class Program
{
	public static void Main()
	{
		Database database = new GameObject("Database").AddComponent<Database>();
		// Cole is not recruited, so populateMerchant ignores his level 9, and load in slot 1
		// leaves his level at 1.
		database.partyDB = new Player[] {
			new Player { playerName = "Aria", level = 6, recruited = true, available = true },
			new Player { playerName = "Bram", level = 4, recruited = true, available = true },
			new Player { playerName = "Cole", level = 9 } };
		database.itemDB = new Item[3];
		database.powerDB = new powerCollection[2];
		database.inventory = new int[] { 10, 11, 0, 0, 0, 0 };
		database.party = new int[] { 0, 1, -1, -1 };
		database.reserves = new int[12];
		database.merchant = new int[8];
		database.levelDB = new Map[] { new Map { whichLevel = new Level[] { new Level(), new Level { arena = true } } } };
		database.lootTables = new LootTable[] {
			new LootTable { minLevel = 1, maxLevel = 5, tableContents = new int[] { 10, 11, 12 } },
			new LootTable { minLevel = 6, maxLevel = 10, tableContents = new int[] { 20, 21, 22 } } };

		database.Awake();
		Console.WriteLine("music " + database.musicEnabled + ", sound " + database.soundEnabled);

		// Aria, level 6, is the highest recruited hero, so the stock comes from the 6 to 10 table.
		database.populateMerchant();
		Console.WriteLine("merchant stock: " + string.Join(" ", database.merchant));

		database.gold = 350;
		// Level 1 is an arena, the only kind whose high score save writes and load restores.
		database.levelDB[0].whichLevel[1].complete = true;
		database.levelDB[0].whichLevel[1].highScore = 1200;
		database.save();
		database.gold = 0;
		database.levelDB[0].whichLevel[1].complete = false;
		database.levelDB[0].whichLevel[1].highScore = 0;
		database.partyDB[0].level = 1;
		database.partyDB[2].level = 1;
		database.load();
		Console.WriteLine("loaded slot " + database.whichSaveSlot + ": gold " + database.gold + ", arena complete " + database.levelDB[0].whichLevel[1].complete + " with high score " + database.levelDB[0].whichLevel[1].highScore + ", " + database.partyDB[0].playerName + " level " + database.partyDB[0].level + ", unrecruited " + database.partyDB[2].playerName + " kept at level " + database.partyDB[2].level);

		// Pause and quit autosave only once freshBoot is false, and slot 1 writes keys that start
		// with 1.
		database.freshBoot = false;
		database.gold = 400;
		database.OnApplicationPause(true);
		Console.WriteLine("gold stored after pause: " + PlayerPrefs.GetInt("1gold"));
		database.gold = 450;
		database.OnApplicationQuit();
		Console.WriteLine("gold stored after quit: " + PlayerPrefs.GetInt("1gold"));

		GameObject wall = new GameObject("Wall");
		Renderer rend = wall.AddComponent<Renderer>();
		rend.sharedMaterial = new Material { name = "Stone" };
		DynamicTexture dynamicTexture = wall.AddComponent<DynamicTexture>();
		dynamicTexture.textureName = "Stone";
		dynamicTexture.shared = true;
		dynamicTexture.Awake();
		// At width 1024 the full-resolution "DynamicTextures/Stone" is shown, the renderer is
		// enabled and the component has removed itself.
		Console.WriteLine("screen width " + Screen.width + ": renderer enabled " + rend.enabled + ", showing " + rend.sharedMaterial.mainTexture.name + ", DynamicTexture attached " + (wall.GetComponent("DynamicTexture") != null));
	}
}
