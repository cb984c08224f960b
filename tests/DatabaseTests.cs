/*
 * Checks Database against the in-memory PlayerPrefs. The tests cover Awake's first-run sound and
 * music flags, the slot-prefixed keys that save writes, what load restores and what it skips, and
 * when pause and quit autosave. They also cover how populateMerchant picks a loot table and fills
 * the merchant array. Each test starts from cleared keys and a fresh fixture.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// PlayerPrefs, Screen and Application are static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DatabaseTests
{
	private Database database;

	/// <summary>
	/// Clears stored keys so no test sees another's save. Bram and Cole are recruited but not
	/// available, and Dana, level 9, is not recruited.
	/// </summary>
	public DatabaseTests()
	{
		PlayerPrefs.DeleteAll();
		database = new GameObject("Database").AddComponent<Database>();
		database.partyDB = new Player[] {
			new Player { playerName = "Aria", level = 6, recruited = true, available = true },
			new Player { playerName = "Bram", level = 4, recruited = true },
			new Player { playerName = "Cole", level = 2, recruited = true },
			new Player { playerName = "Dana", level = 9 } };
		database.inventory = new int[] { 10, 11, 0 };
		database.party = new int[] { 0, 1, 2, -1 };
		database.reserves = new int[] { 3, -1, -1, -1, 7 };
		database.merchant = new int[8];
		database.levelDB = new Map[] {
			new Map { whichLevel = new Level[] { new Level(), new Level { arena = true } } },
			new Map { whichLevel = new Level[] { new Level(), new Level(), new Level { complete = true } } } };
		database.lootTables = new LootTable[] {
			new LootTable { minLevel = 1, maxLevel = 5, tableContents = new int[] { 10, 11 } },
			new LootTable { minLevel = 6, maxLevel = 6, tableContents = new int[] { 20 } },
			new LootTable { minLevel = 7, maxLevel = 10, tableContents = new int[] { 30 } } };
	}

	[Fact]
	public void AwakeStoresOnForAFirstRunAndTurnsOffAStoredOne()
	{
		PlayerPrefs.SetInt("soundEnabled", 1);
		database.Awake();
		Assert.True(database.musicEnabled);
		// With no stored key, Awake treats it as a first run, turns music on and stores 2, while
		// the stored 1 for sound reads as off.
		Assert.Equal(2, PlayerPrefs.GetInt("musicEnabled"));
		Assert.False(database.soundEnabled);
	}

	[Fact]
	public void SaveWritesKeysThatStartWithTheSlot()
	{
		database.save();
		// Keys join the slot, the array, the index and the field: slot 1, partyDB, hero 3,
		// playerName.
		Assert.Equal("Dana", PlayerPrefs.GetString("1partyDB3playerName"));
		// Map 1, level 2 is the complete one, and true is stored as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("1levelDB21complete"));
		Assert.Equal(1, PlayerPrefs.GetInt("1saveExists"));
	}

	[Fact]
	public void LoadBringsTheSlotBack()
	{
		database.partyDB[0].gear[3] = 5;
		database.partyDB[0].passives[3] = 8;
		database.levelDB[0].whichLevel[1].highScore = 1200;
		database.gold = 350;
		database.save();
		// Everything save wrote is cleared in memory, so each assert below can only pass if load
		// restored it.
		database.partyDB[0] = new Player();
		database.inventory = new int[3];
		database.party = new int[4];
		database.reserves = new int[5];
		database.levelDB[0].whichLevel[1].highScore = 0;
		database.levelDB[1].whichLevel[2].complete = false;
		database.gold = 0;
		database.load();
		Assert.Equal("Aria", database.partyDB[0].playerName);
		Assert.Equal(6, database.partyDB[0].level);
		Assert.True(database.partyDB[0].available);
		Assert.Equal(5, database.partyDB[0].gear[3]);
		Assert.Equal(8, database.partyDB[0].passives[3]);
		Assert.Equal(new int[] { 10, 11, 0 }, database.inventory);
		Assert.Equal(new int[] { 0, 1, 2, -1 }, database.party);
		Assert.Equal(new int[] { 3, -1, -1, -1, 7 }, database.reserves);
		Assert.Equal(1200, database.levelDB[0].whichLevel[1].highScore);
		Assert.True(database.levelDB[1].whichLevel[2].complete);
		Assert.Equal(350, database.gold);
	}

	[Fact]
	public void LoadKeepsAnUnrecruitedHeroInMemoryExceptInSlot4()
	{
		database.save();
		database.whichSaveSlot = 4;
		database.save();
		// Both slots hold Dana at 9. Slot 1's load leaves the in-memory 1 because she is
		// unrecruited, and slot 4's load overwrites it.
		database.partyDB[3].level = 1;
		database.whichSaveSlot = 1;
		database.load();
		Assert.Equal(1, database.partyDB[3].level);
		database.whichSaveSlot = 4;
		database.load();
		Assert.Equal(9, database.partyDB[3].level);
	}

	[Fact]
	public void OnlyArenaLevelsKeepAHighScore()
	{
		database.levelDB[0].whichLevel[0].highScore = 50;
		database.save();
		// Level 0 of map 0 is not an arena, so save writes no score and the unset key reads 0;
		// load then ignores the stored 99.
		Assert.Equal(0, PlayerPrefs.GetInt("1levelDB00highScore"));
		PlayerPrefs.SetInt("1levelDB00highScore", 99);
		database.load();
		Assert.Equal(50, database.levelDB[0].whichLevel[0].highScore);
	}

	[Fact]
	public void PauseAndQuitSaveOnceAProfileIsChosen()
	{
		database.freshBoot = false;
		database.whichSaveSlot = 2;
		database.OnApplicationPause(true);
		Assert.Equal(1, PlayerPrefs.GetInt("2saveExists"));
		database.whichSaveSlot = 3;
		database.OnApplicationQuit();
		Assert.Equal(1, PlayerPrefs.GetInt("3saveExists"));
	}

	[Fact]
	public void NoAutosaveOnFreshBootSlot0OrResume()
	{
		// While freshBoot is still true, neither event saves. After that a resume, pause(false),
		// does not save either, and slot 0 never saves.
		database.OnApplicationPause(true);
		database.OnApplicationQuit();
		database.freshBoot = false;
		database.OnApplicationPause(false);
		Assert.Equal(0, PlayerPrefs.GetInt("1saveExists"));
		database.whichSaveSlot = 0;
		database.OnApplicationPause(true);
		database.OnApplicationQuit();
		Assert.Equal(0, PlayerPrefs.GetInt("0saveExists"));
	}

	[Fact]
	public void PopulateMerchantStocksThreeToEightItemsAndEmptiesTheRest()
	{
		// Recruited levels become 3, 4 and 2, so the highest is 4 and only the 1 to 5 table
		// applies, whatever Dana's 9.
		database.partyDB[0].level = 3;
		database.populateMerchant();
		int stocked = database.merchant.Count(item => item != -1);
		Assert.InRange(stocked, 3, 8);
		Assert.All(database.merchant.Take(stocked), item => Assert.Contains(item, new int[] { 10, 11 }));
		Assert.All(database.merchant.Skip(stocked), item => Assert.Equal(-1, item));
	}

	[Fact]
	public void PopulateMerchantIgnoresUnrecruitedHeroesAndTakesBothBounds()
	{
		// The highest recruited hero is level 6, which only the table for levels 6 to 6 holds.
		database.populateMerchant();
		Assert.All(database.merchant.Where(item => item != -1), item => Assert.Equal(20, item));
	}
}
