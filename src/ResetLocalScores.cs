/*
 * Labels the button and, on OnFingerUp, asks for confirmation, then deletes the local high score,
 * the ten ranked name/score entries, the play statistics and the per-bike high scores from
 * PlayerPrefs. It then calls GameCenter.ResetAchievements and refreshes statWindow so the shown
 * figures match the cleared data. Scroll, with ScrollOut and ScrollBack, slides the object along x
 * between -90 and 12 over 0.15 s.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResetLocalScores : MonoBehaviour	
{
	public StatWindow statWindow;
	
	public virtual void Awake ()
	{
		TextMesh textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
		textMesh.text = "Reset Local\nScores & Stats";
	}
	
	public virtual void OnEnable () 
	{
	
	}
	

	public virtual IEnumerator Scroll(float start, float end, float duration, bool smooth) 
	{
		float startTime = Time.timeSinceLevelLoad;
		while (true)
		{
			// Elapsed time over duration, clamped to 0..1; with 0.15 s, 0.075 s in gives 0.5.
			float time = MathS.Clamp((Time.timeSinceLevelLoad - startTime) / duration, 0.0f, 1.0f);

			Vector3 position = transform.localPosition;
			if (smooth)
				position.x = MathS.SmoothStep(start, end, time);
			else
				position.x = MathS.Lerp(start, end, time);
			transform.localPosition = position;
			
			// The position is written before this check, so the frame where time reaches 1 still
			// gets applied.
			if (time >= 1.0f)
				break;

			yield return null;
		}
	}
	
	public virtual void ScrollOut() 
	{
		StartCoroutine(Scroll(-90, 12, 0.15f, true));
	}

	public virtual void ScrollBack() 
	{
		StartCoroutine(Scroll(12, -90, 0.15f, true));
	}	

	
	public virtual IEnumerator ResetScoresAndStats()
	{
		DeviceUtils.ShowYesNoAlertDialog("Really Reset?", "Are you sure you want to reset your local stats and scores?");
		
		// Polls once a frame until the dialog closes, then reads the answer; a no leaves every key
		// untouched.
		while (DeviceUtils.IsAlertDialogShowing())
			yield return null;
			
		bool result = DeviceUtils.GetAlertDialogResult();
		if (result == false)
			yield break;

		PlayerPrefs.DeleteKey("High Score");
		// Ranked keys are numbered from 1, so i = 0 deletes PlayerName1 and Score1, and i = 9
		// deletes PlayerName10 and Score10.
		for (int i = 0; i<10; i++)
		{
			PlayerPrefs.DeleteKey("PlayerName" + (i+1));
			PlayerPrefs.DeleteKey("Score" + (i+1));
		}


		PlayerPrefs.DeleteKey("LongestPlaytime");
		PlayerPrefs.DeleteKey("TotalPlaytime");
		PlayerPrefs.DeleteKey("LastPlaytime");
		PlayerPrefs.DeleteKey("AveragePlaytime");
		PlayerPrefs.DeleteKey("TotalGamesPlayed");
		PlayerPrefs.DeleteKey("AverageScore");
		PlayerPrefs.DeleteKey("TotalScore");
		PlayerPrefs.DeleteKey("TotalLaneSplits");
		PlayerPrefs.DeleteKey("LaneSplitsLastGame");
		PlayerPrefs.DeleteKey("MostLaneSplits");
		PlayerPrefs.DeleteKey("LongestWheelie");
		PlayerPrefs.DeleteKey("LastScore");
		PlayerPrefs.DeleteKey("CarsPassed");
		PlayerPrefs.DeleteKey("Chain10K");
		PlayerPrefs.DeleteKey("Chain15K");
		PlayerPrefs.DeleteKey("Chain20K");
		PlayerPrefs.DeleteKey("PlayerHasWheelied");
		PlayerPrefs.DeleteKey("BustedByCops");
		PlayerPrefs.DeleteKey("EvadedCops");
		PlayerPrefs.DeleteKey("FastestEvadeTime");
		PlayerPrefs.DeleteKey("TotalGifts");
		PlayerPrefs.DeleteKey("BestJump");

		PlayerPrefs.DeleteKey("CharHighScore_default");
		PlayerPrefs.DeleteKey("CharHighScore_Scooter");
		PlayerPrefs.DeleteKey("CharHighScore_Dirtbike");
		PlayerPrefs.DeleteKey("CharHighScore_CafeRacer");
		PlayerPrefs.DeleteKey("CharHighScore_PocketBike");
		PlayerPrefs.DeleteKey("CharHighScore_FriscoChopper");

		GameCenter.ResetAchievements();
		// Runs after all deletions so the window reads the cleared values; statWindow must be
		// assigned.
		statWindow.RefreshStats();
	}
	
	public virtual void OnFingerUp()
	{
		StartCoroutine(ResetScoresAndStats());
	}
}
