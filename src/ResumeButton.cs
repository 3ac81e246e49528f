/*
 * Resumes a paused game, hiding the pause menu and showing the pause button again. The tilt-reset
 * variant first waits on a yes/no dialog. Only after a yes does it resume and restart the game
 * with calibration requested.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResumeButton : MonoBehaviour
{
	public playerScript plyrScript;
	public GameObject pauseButton;
	public GameObject pauseMenu;
	public GlobalState glblState;
	
	public bool resetTilt = false;
	
	public virtual void OnEnable()
	{
		// The tilt-reset button hides itself while the AutoCalibrate preference is 0 or unset.
		if(resetTilt && PlayerPrefs.GetInt("AutoCalibrate", 0) == 0)
			gameObject.SetActive(false);
	}
	
	public virtual IEnumerator OnFingerUp()
	{
		if(resetTilt)
		{
			DeviceUtils.ShowYesNoAlertDialog("Restart Game?", 
			                                "To recalibrate your tilt setting the game must be restarted.  Are you sure you want to restart?");
			
			while(DeviceUtils.IsAlertDialogShowing())
				yield return null;
			
			// They clicked "No..."
			if(!DeviceUtils.GetAlertDialogResult())
				yield break;
		}
		
		glblState.ResumeGame();
		pauseButton.SetActive(true);
		pauseMenu.SetActive(false);
		
		if(resetTilt)
		{
			plyrScript.doCalibration = true;
			plyrScript.RestartGame();
		}
	}
}
