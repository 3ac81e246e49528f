/*
 * Posts the player's high score to their social wall, connecting first if needed and resubmitting
 * the score after a fresh connection. A separate coroutine polls for a finished wall post and then
 * shows the matching achievement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class FacebookSubmit : MonoBehaviour
{
	public AchievementUI achievementUI;
	
	public virtual IEnumerator OnFingerUp()
    {
		// Saves the current stats first so the high score read below is up to date.
		GlobalState.GetInstance().playerObject.CommitLocalStatsToPlayerPrefs();
		
		String iTunesURL = "http://link.example/lanesplitter";
		String linkName = "I got " + PlayerPrefs.GetInt("High Score") + " points in Lane Splitter!";
		String imageSrc = "http://www.gamestudio.example/LaneSplitter/images/lanesplitter_icon_wallpost.jpg";
		String caption = "Do you have what it takes to beat my Top Score?";
		
		if (!FacebookLaneSplitter.IsConnected())
        {
			if (!FacebookLaneSplitter.IsConnecting())
				FacebookLaneSplitter.Connect(true);
			
			// Polls once per frame until the connect attempt finishes, whether it was started here
			// or earlier.
			while (FacebookLaneSplitter.IsConnecting())
				yield return 0;
			
			// Stops without posting if the connect attempt failed or was cancelled.
			if (!FacebookLaneSplitter.IsConnected())
				yield break;
			
			yield return new WaitForSeconds(0.25f);
			
			// Resubmits the score only when the player has a score handler assigned.
			if (GlobalState.GetInstance().playerObject.globalScoreHandler)
                StartCoroutine(GlobalState.GetInstance().playerObject.globalScoreHandler.ResubmitScore());
		}
		
		FacebookLaneSplitter.PostToWall(iTunesURL, linkName, caption, imageSrc);
	}
	
	/// <summary>
	/// Checks twice a second until a wall post is reported, then shows the achievement once.
	/// </summary>
	public virtual IEnumerator AchievementObserver()
    {
		while (!FacebookLaneSplitter.HasPostedToWall())
			yield return new WaitForSeconds(0.5f);
		
		achievementUI.ShowAchievement("Facebook");
		PlayerPrefs.SetInt("FBDidPostToWall", 0);
	}
	
    public virtual void Main() {}
}
