/*
 * Groups the levels of one map; save keys index the map, then the level.
 */
using System;

[Serializable]
public class Map
{
	public Level[] whichLevel;
}
