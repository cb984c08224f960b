/*
 * Item ids stocked for heroes whose level lies within minLevel and maxLevel, inclusive.
 */
using System;

[Serializable]
public class LootTable
{
	public int minLevel;
	public int maxLevel;
	public int[] tableContents;
}
