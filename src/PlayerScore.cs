/*
 * A plain serializable record: player name, score kept as text, and sortId.
 */
using UnityEngine;

[System.Serializable]
public class PlayerScore	
{
	public string playerName = "Player";
	public string score = string.Empty;
	
	public int sortId;
}
