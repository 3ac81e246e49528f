/*
 * Asks statWindow to show scoreRange scores from scoreNetwork each time this is enabled, and
 * decrements statWindow.uiActive when disabled.
 */
using UnityEngine;

public class DisplayScores : MonoBehaviour {

	public string scoreRange = "all";
	public ScoreNetwork scoreNetwork;
	public StatWindow statWindow;

	
	public virtual void OnEnable()
	{
		statWindow.DisplayScoresFromNetwork(scoreNetwork, scoreRange);
	}
	
	
	public virtual void OnDisable()
	{
		statWindow.uiActive--;
	}
}
