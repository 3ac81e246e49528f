/*
 * Shows the rewarded-video button through TransitionIn/TransitionOut whenever PlayerSession allows
 * a video and NumPlays has reached a threshold. The check runs once every refreshFrequency
 * seconds. A tap plays the video and raises the threshold five plays ahead.
 */
using UnityEngine;

[System.Serializable]
public class RewardedVideoButton : MonoBehaviour	
{
	public TransitionFX visuals;
	public TextMesh coinsText;
	
	private float nextCheckTime;
	
	private bool isActive = false;
	/// <summary>
	/// Static, so it is shared by all instances; it is not saved in PlayerPrefs.
	/// </summary>
	private static int nextNumPlaysToShow = 0;
	
	private float refreshFrequency = 1.0f;
	
	public virtual void OnEnable () 
	{
	}

	public virtual void OnDisable()
	{

	} 
	
	public virtual void Update () 
	{
		if (Time.timeSinceLevelLoad >= nextCheckTime)
			RefreshVideoButton();
	}
	
	public virtual bool IsButtonActive()
	{
		bool show = PlayerSession.CanShowRewardedVideo();
		
		if (show)
			show = PlayerPrefs.GetInt("NumPlays", 0) >= nextNumPlaysToShow;
		
		return show;
	}
	
	public virtual void RefreshVideoButton()
	{
		nextCheckTime = Time.timeSinceLevelLoad + refreshFrequency;
		
		bool newActive = IsButtonActive();
		
		// Transitions run only on a change of state, not on every check.
		if (isActive != newActive)
		{
			isActive = newActive;
			if (isActive == true)
			{
				coinsText.text = "+"+PlayerSession.config.rewardedVideoCoinAmount+" Coins!";
				visuals.TransitionIn();
			}
			else
			{
				visuals.TransitionOut();
			}
		}
	}
	
	public virtual void OnFingerDown()
	{
	}
	
	public virtual void OnFingerUp()
	{
		if (isActive == true)
		{
			// At NumPlays 12 the button stays hidden until NumPlays reaches 17.
			PlayerSession.ShowRewardedVideo();
			
			// delay for 5 plays before showing this button again
			nextNumPlaysToShow = PlayerPrefs.GetInt("NumPlays", 0) + 5;
		}
	}
}
