/*
 * Serializable record of streaks and win/loss counts; nothing here updates it.
 */
using System;

[System.Serializable]
public class RandomHistory
{
	public int streak;
	public bool prevValue;
	public int winStreak;
	public int loseStreak;
	public int maxWinStreak;
	public int maxLoseStreak;
	public int numWins;
	public int numLosses;
	
	public RandomHistory ()
	{
	}
}
