/*
 * Returns to the main menu on tap, optionally after a yes/no confirmation. Before loading it
 * reports achievements, saves stats, restores time scale and volume and shows the banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Menu : MonoBehaviour
{
	public AchievementUI achievementUI;
	public GlobalState glblState;
	public bool ask = false;
	
	public virtual IEnumerator OnFingerUp()
    {
		// Polls the dialog once per frame and abandons the return if the player answers no.
		if (ask == true)
        {
			DeviceUtils.ShowYesNoAlertDialog("Really Quit?", "Are you sure you want to quit?");
			while (DeviceUtils.IsAlertDialogShowing())
				yield return 0;
			
			if (!DeviceUtils.GetAlertDialogResult())
				yield break;
		}
		
		StartCoroutine(LoadMenu());
	}
	
	public virtual IEnumerator LoadMenu()
    {
		achievementUI.ReportCompletedAchievements();
		glblState.playerObject.CommitLocalStatsToPlayerPrefs();
		
		// Waits one frame after saving before changing global settings and loading.
		yield return 0;
		
		// Time.timeScale persists across scene loads, so normal speed is restored here.
		Time.timeScale = 1.0f;
		// Volume comes from the saved VolumePercent setting, defaulting to full.
		AudioListener.volume = PlayerPrefs.GetFloat("VolumePercent", 1.0f);
		PlayerSession.ShowBanner();
		
		Loader.LoadLevel(1, true);
	}
	
    public virtual void Main() {}
}
