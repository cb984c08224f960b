using System;

[Serializable]
public class Player
{
	public string playerName;
	public int level;
	public int XP;
	public int power;
	public int defense;
	public int maxHealth;
	public bool recruited;
	public bool available;
	public int[] gear;
	public int[] abilities;
	public int[] passives;

	public Player()
	{
		// save() and load() index four gear slots, three abilities and four passives.
		gear = new int[4];
		abilities = new int[3];
		passives = new int[4];
	}
}
