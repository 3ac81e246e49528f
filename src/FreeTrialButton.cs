/*
 * Offers a timed trial of the character DailyTrial currently names, rechecking every
 * refreshFrequency seconds. The button counts as active only when the trial is allowed, the bike
 * is not purchased and more than five minutes remain. The TransitionFX plays in or out only when
 * that state changes. Releasing a finger on an active button moves the waypoint follower and
 * stores the trial prefab as the active bike. It also sends OnPlayButtonPressed to playDelegate.
 */
using UnityEngine;
using System;

public class FreeTrialButton : MonoBehaviour 
{
	public TransitionFX visuals;
	
	public GameObject charIconObj;
	public TextMesh trialText;
	public TextMesh timeRemainingText;
	public GameObject playDelegate;
	
	public Waypoints waypointFollower;
	public int waypointIndex;
	
	public AudioClip buttonDownSound;
	
	float refreshFrequency;
	
	float nextCheckTime;
	bool isActive=false;

	/// <summary>
	/// One second between checks.
	/// </summary>
	public FreeTrialButton()
	{
		refreshFrequency = 1;
	}
	
	public virtual void Start()
	{
		RefreshTrialButton();
	}
	
	public virtual void Update()
	{
		if(Time.timeSinceLevelLoad >= nextCheckTime)
			RefreshTrialButton();
	}
	
	public virtual void RefreshTrialButton()
	{
		nextCheckTime = Time.timeSinceLevelLoad + refreshFrequency;
		
		var _isActive = false;
		var trialPrefab = DailyTrial.GetCurrentCharPrefab();
		
		if(DailyTrial.IsTrialAllowed(trialPrefab) && !LaneSplitterPurchases.IsBikePurchased(trialPrefab))
		{
			var minutesLeft = DailyTrial.GetTrialMinutesRemaining();
			// The limit is strict: 6 minutes left shows the button, while 5 hides it.
			if(minutesLeft > 5)
			{
				_isActive = true;
				
				charIconObj.renderer.material = DailyTrial.GetCurrentCharMaterial();
				
				trialText.text = "try "+DailyTrial.GetCurrentCharName()+"! ";
				timeRemainingText.text = "Time Left: "+GarletecUtils.FormatTimeMinutes(minutesLeft, " ");
			}
		}
		
		// Comparing with the stored state keeps the transition from replaying on every check.
		if(isActive != _isActive)
		{
			isActive = _isActive;
			if(isActive) visuals.TransitionIn();
			else visuals.TransitionOut();
		}
	}
	
	public virtual void OnFingerDown()
	{
		if(isActive && buttonDownSound)
		{
			var audioSource = Camera.main.GetComponent(typeof(AudioSource)) as AudioSource;
			audioSource.PlayOneShot(buttonDownSound);
		}
	}
	
	public virtual void OnFingerUp() 
	{
		if(isActive) 
		{
			var trialPrefab = DailyTrial.GetCurrentCharPrefab();
			
			// An empty prefab name leaves the bike choice untouched and only logs a warning.
			if(trialPrefab != String.Empty)
			{
				waypointFollower.MoveToWaypoint(waypointIndex, true);
				PlayerPrefs.SetString("CurActiveBikePrefab", trialPrefab);
				if(playDelegate != null)
					playDelegate.SendMessage("OnPlayButtonPressed");
			}
			else
				Debug.LogWarning("Trial button clicked with no trial prefab");
		}
	}
}
