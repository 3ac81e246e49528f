/*
 * Holds one score paired with the name of its player.
 */
using System;

[System.Serializable]
public class LocalScore
{
	public int score;
	public string playerName;
	
	public LocalScore ()
	{
	}
}
