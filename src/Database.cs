/*
 * Holds the game's shared state (item, hero, power, map and loot data, plus inventory, party,
 * gold, play time and one-shot tutorial flags) on an object kept alive across scene loads, and
 * writes it to and reads it from PlayerPrefs. Every per-slot key starts with the current save slot
 * number, so save and load must run with the same whichSaveSlot to reach the same data. Audio
 * toggles are kept outside the slots under fixed keys, read in Awake and written by save. save
 * also runs on its own when the app pauses or quits once a profile is active, and populateMerchant
 * refills the shop from loot tables matched to the highest recruited hero level.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class Database : MonoBehaviour
{
	public Item[] itemDB;
	public Player[] partyDB;
	public powerCollection[] powerDB;
	public int[] inventory;
	public int[] party;
	public int[] reserves;
	public int gold;
	public float timePlayed;
	/// <summary>
	/// Item ids offered by the shop. populateMerchant marks every entry -1 and then fills up to
	/// eight entries from index 0, so the array needs at least eight entries.
	/// </summary>
	public int[] merchant;
	public Map[] levelDB;
	/// <summary>
	/// Prefix for every per-slot PlayerPrefs key. The pause and quit handlers treat 0 as no profile
	/// selected, and load reads every hero of slot 4 whether recruited or not.
	/// </summary>
	public int whichSaveSlot;
	public int currentMap;
	public int whichLevel;
	public bool tutorial;
	public int firstLevelXP;
	public float XPscale;
	public float[] XPtable;
	public int transferLevel;
	public LootTable[] lootTables;
	/// <summary>
	/// One-shot prompt flags that start at 1 here. load sets them to 0 for a slot where these keys
	/// were never written, since GetInt returns 0 for a missing key.
	/// </summary>
	public int academyFirstVisit;
	public int merchantFirstVisit;
	public int armoryFirstVisit;
	public int keepFirstVisit;
	public int level5reminder;
	public int arenaExplanation;
	public int finalBossKill;
	public bool musicEnabled;
	public bool soundEnabled;
	/// <summary>
	/// While this is true, together with whichSaveSlot, it blocks the automatic save on pause and
	/// quit.
	/// </summary>
	public bool freshBoot;

	public Database()
	{
		gold = 100;
		whichSaveSlot = 1;
		// -1 means no map or level has been chosen yet.
		currentMap = -1;
		whichLevel = -1;
		firstLevelXP = 50;
		XPscale = 1.1f;
		academyFirstVisit = 1;
		merchantFirstVisit = 1;
		armoryFirstVisit = 1;
		keepFirstVisit = 1;
		level5reminder = 1;
		arenaExplanation = 1;
		finalBossKill = 1;
		musicEnabled = true;
		soundEnabled = true;
		freshBoot = true;
	}

	// Awake is called when the script instance is being loaded.
	public virtual void Awake()
	{
		// Keeps this object, and so all state held here, alive when scenes change.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		// The audio keys use three values: 0 means never written (GetInt's default for a missing
		// key), 1 means off and 2 means on. A first run stores 2 so the key is no longer missing,
		// and a stored 2 leaves the field at its default of true.
		if(PlayerPrefs.GetInt("musicEnabled") == 0)
		{
			PlayerPrefs.SetInt("musicEnabled", 2);
			musicEnabled = true;
		}
		else if(PlayerPrefs.GetInt("musicEnabled") == 1)
		{
			musicEnabled = false;
		}

		// Same three-value scheme as music.
		if(PlayerPrefs.GetInt("soundEnabled") == 0)
		{
			PlayerPrefs.SetInt("soundEnabled", 2);
			soundEnabled = true;
		}
		else if(PlayerPrefs.GetInt("soundEnabled") == 1)
		{
			soundEnabled = false;
		}
	}

	public virtual void save()
	{
		int i = 0;
		int j = 0;
		
		PlayerPrefs.SetString("Warning", "Seriously, don't mess with these values.  You'll probably just break your game.");
		
		// Written as 2 or 1, never 0, so Awake can tell a saved choice from a missing key.
		if(musicEnabled)
		{
			PlayerPrefs.SetInt("musicEnabled", 2);
		}
		else
		{
			PlayerPrefs.SetInt("musicEnabled", 1);
		}
		
		if(soundEnabled)
		{
			PlayerPrefs.SetInt("soundEnabled", 2);
		}
		else
		{
			PlayerPrefs.SetInt("soundEnabled", 1);
		}
		
		// Keys are the slot number, a section name, the index and a field name joined as text. For
		// example, slot 1, hero 2 and the level field give "1partyDB2level". Each hero needs at
		// least four gear, three ability and four passive entries, because those indexes are
		// written without a check.
		for(i = 0; i < partyDB.Length; i++)
		{
			PlayerPrefs.SetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "playerName"), partyDB[i].playerName);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "level"), partyDB[i].level);
			// Booleans are stored as 1 or 0, and load turns only 1 back into true.
			if(partyDB[i].recruited)
			{
				PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "recruited"), 1);
			}
			else
			{
				PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "recruited"), 0);
			}
			
			if(partyDB[i].available)
			{
				PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "available"), 1);
			}
			else
			{
				PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "available"), 0);
			}
			
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear0"), partyDB[i].gear[0]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear1"), partyDB[i].gear[1]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear2"), partyDB[i].gear[2]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear3"), partyDB[i].gear[3]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "XP"), partyDB[i].XP);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "power"), partyDB[i].power);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "defense"), partyDB[i].defense);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "maxHealth"), partyDB[i].maxHealth);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "abilities0"), partyDB[i].abilities[0]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "abilities1"), partyDB[i].abilities[1]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "abilities2"), partyDB[i].abilities[2]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives0"), partyDB[i].passives[0]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives1"), partyDB[i].passives[1]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives2"), partyDB[i].passives[2]);
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives3"), partyDB[i].passives[3]);
		}
		for(i = 0; i < inventory.Length; i++)
		{
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "inv"), i), inventory[i]);
		}
		
		// Exactly four party entries are written whatever party.Length is, so party must hold at
		// least four.
		for(i = 0; i < 4; i++)
		{
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "party"), i), party[i]);
		}
		
		for(i = 0; i < reserves.Length; i++)
		{
			PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "reserves"), i), reserves[i]); //save the reserves
		}
		
		// Level keys put the level index i before the map index j. For example, slot 2, map 1 and
		// level 3 give "2levelDB31complete"; load builds the keys in the same order.
		for(j = 0; j < levelDB.Length; j++)
		{
			for(i = 0; i < levelDB[j].whichLevel.Length; i++)
			{
				if(levelDB[j].whichLevel[i].complete)
				{
					PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "levelDB"), i), j), "complete"), 1);
				}
				else
				{
					PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "levelDB"), i), j), "complete"), 0);
				}
				
				// High scores are written only for arena levels, and load reads them only for
				// arena levels, so the arena flag must match between saving and loading.
				if(levelDB[j].whichLevel[i].arena)
				{
					PlayerPrefs.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "levelDB"), i), j), "highScore"), levelDB[j].whichLevel[i].highScore);
				}
			}
		}
		
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "academyFirstVisit"), academyFirstVisit);
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "merchantFirstVisit"), merchantFirstVisit);
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "armoryFirstVisit"), armoryFirstVisit);
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "keepFirstVisit"), keepFirstVisit);
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "level5reminder"), level5reminder);
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "arenaExplanation"), arenaExplanation);
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "finalBossKill"), finalBossKill);
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "gold"), gold);
		PlayerPrefs.SetFloat(RuntimeServices.op_Addition(whichSaveSlot, "timePlayed"), timePlayed);
		
		// Marks the slot as used; load does not read this key.
		PlayerPrefs.SetInt(RuntimeServices.op_Addition(whichSaveSlot, "saveExists"), 1);
	}

	public virtual void load()
	{
		int i = 0;
		int j = 0;
		
		for(i = 0; i < partyDB.Length; i++)
		{
			// A hero is read only if its stored recruited value is nonzero, or for slot 4 in every
			// case. Heroes that are not read keep whatever values they already hold.
			if(PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "recruited")) != 0 || whichSaveSlot == 4)
			{
				partyDB[i].playerName = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "playerName"));
				partyDB[i].level = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "level"));
				
				// Reads the flag again inside the branch, so under slot 4 a stored 0 sets
				// recruited to false.
				int storedFlag = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "recruited"));
				if(storedFlag == 1)
				{
					partyDB[i].recruited = true;
				}
				else
				{
					partyDB[i].recruited = false;
				}
				
				storedFlag = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "available"));
				if(storedFlag == 1)
				{
					partyDB[i].available = true;
				}
				else
				{
					partyDB[i].available = false;
				}
				
				partyDB[i].gear[0] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear0"));
				partyDB[i].gear[1] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear1"));
				partyDB[i].gear[2] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear2"));
				partyDB[i].gear[3] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "gear3"));
				partyDB[i].XP = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "XP"));
				partyDB[i].power = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "power"));
				partyDB[i].defense = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "defense"));
				partyDB[i].maxHealth = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "maxHealth"));
				partyDB[i].abilities[0] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "abilities0"));
				partyDB[i].abilities[1] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "abilities1"));
				partyDB[i].abilities[2] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "abilities2"));
				partyDB[i].passives[0] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives0"));
				partyDB[i].passives[1] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives1"));
				partyDB[i].passives[2] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives2"));
				partyDB[i].passives[3] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "partyDB"), i), "passives3"));
			}
		}
		
		// Unlike the heroes, these arrays and the level data are overwritten without a check.
		// Loading a slot that was never saved therefore fills them with 0 and marks every level
		// incomplete.
		for(i = 0; i < inventory.Length; i++)
		{
			inventory[i] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "inv"), i));
		}
		
		for(i = 0; i < 4; i++)
		{
			party[i] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "party"), i));
		}
		
		for(i = 0; i < reserves.Length; i++)
		{
			reserves[i] = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "reserves"), i));
		}
		
		for(j = 0; j < levelDB.Length; j++)
		{
			for(i = 0; i < levelDB[j].whichLevel.Length; i++)
			{
				int storedFlag = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "levelDB"), i), j), "complete"));
				if(storedFlag == 1)
				{
					levelDB[j].whichLevel[i].complete = true;
				}
				else
				{
					levelDB[j].whichLevel[i].complete = false;
				}
				
				if(levelDB[j].whichLevel[i].arena)
				{
					levelDB[j].whichLevel[i].highScore = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(whichSaveSlot, "levelDB"), i), j), "highScore"));
				}
			}
		}
		
		// These counters follow the same rule: a missing key reads as 0, so gold and play time
		// start at 0 for a slot that was never saved.
		armoryFirstVisit = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "armoryFirstVisit"));
		merchantFirstVisit = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "merchantFirstVisit"));
		academyFirstVisit = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "academyFirstVisit"));
		keepFirstVisit = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "keepFirstVisit"));
		level5reminder = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "level5reminder"));
		arenaExplanation = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "arenaExplanation"));
		finalBossKill = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "finalBossKill"));
		gold = PlayerPrefs.GetInt(RuntimeServices.op_Addition(whichSaveSlot, "gold"));
		timePlayed = PlayerPrefs.GetFloat(RuntimeServices.op_Addition(whichSaveSlot, "timePlayed"));
	}

	/// <summary>
	/// Unity calls this with true when the application is sent to the background and with false
	/// when it returns.
	/// </summary>
	public virtual void OnApplicationPause(bool paused)
	{
		if(paused) //The app is being paused
		{
			if(!freshBoot && whichSaveSlot != 0) //Check to make sure this is not being called near the title screen outside of a profile (if the player has not made choices yet, we don't need to save)
			{
				save(); //The player may not have an opportunity to save, so we'll do so for him or her
			}
		}
	}
	
	/// <summary>
	/// Runs the same guarded save when the application exits.
	/// </summary>
	public virtual void OnApplicationQuit()
	{
		if(!freshBoot && whichSaveSlot != 0) //Same as above
		{
			save(); //Save again
		}
	}

	/// <summary>
	/// Refills the shop stock. The highest level among recruited heroes selects the loot tables,
	/// then each stocked entry draws a table and an item from it at random.
	/// </summary>
	public virtual void populateMerchant()
	{
		int i = 0;
		
		for(i = 0; i < merchant.Length; i++) //Make sure the merchant's stock is empty first
		{
			merchant[i] = -1;
		}
		
		// Starts at 0, so with no recruited hero only tables whose range includes 0 match.
		int maxLevel = 0;
		for(i = 0; i < partyDB.Length; i++) //find the highest level
		{
			if(partyDB[i].level > maxLevel && partyDB[i].recruited) //Only look for recruited heroes
			{
				maxLevel = partyDB[i].level;
			}
		}
		
		UnityScript.Lang.Array matchingTables = new UnityScript.Lang.Array(); //We use an array to handle multiple loot tables
		for(i = 0; i < lootTables.Length; i++) //Select all tables within the appropriate level range
		{
			// Both bounds are inclusive. For example, recruited heroes at levels 4 and 7 and an
			// unrecruited one at 9 give maxLevel 7, and tables ranged 1-5, 5-10 and 7-7 then match
			// the second and third.
			if(maxLevel >= lootTables[i].minLevel && maxLevel <= lootTables[i].maxLevel) //Only tables whose range covers the highest level
			{
				matchingTables.Push(i);
			}
		}
		
		int numberOfItems = UnityEngine.Random.Range(3, 9); //The merchant will have between 3 and 8 items
		int selectedTable = 0;
		int selectedItem = 0;
		
		// Tables and items are drawn with replacement, so the same item can appear more than once.
		// Each matching table has equal odds whatever its size, so a single item in a small table
		// is more likely than one in a large table.
		for(i = 0; i < numberOfItems; i++)
		{
			// matchingTables holds boxed table indexes, which are unboxed back to int before use.
			selectedTable = RuntimeServices.UnboxInt32(matchingTables[UnityEngine.Random.Range(0, matchingTables.length)]); //Select a random table from the array
			selectedItem = lootTables[selectedTable].tableContents[UnityEngine.Random.Range(0, lootTables[selectedTable].tableContents.Length)]; //Select a random item from the loot table
			merchant[i] = selectedItem;
		}
	}

}
