/*
 * One stage's completion, arena flag and high score, saved per slot.
 */
using System;

[Serializable]
public class Level
{
	public bool complete;
	public bool arena;
	public int highScore;
}
