/*
 * Runs menu housekeeping. Start copies the old high score once, restores the sleep timeout saved
 * by the first load, and starts DoPopups. DoPopups shows any pending alert and then may show the
 * review nag. Update suppresses notifications away from waypoint 0 and retries pending alerts no
 * more than every five real seconds. Resuming the app reruns DoPopups.
 */
using UnityEngine;
using System;
using System.Collections;

public class MMGlobalState : MonoBehaviour
{
	public FeaturedTapjoyOfferPopup tapjoyOffer;
	public float lastAlertCheck = 0;
	
	private Waypoints waypoints;
	
	public static bool gotOriginalSleepTimeout = false;
	public static float originalSleepTimeout;
	
	public virtual void Awake()
	{
		tapjoyOffer.Hide();
	}
	
	public virtual void PossiblyShowNagScreen()
	{
		// Nagging needs at least 10 plays. Below 30 plays it also needs a high score of 2500. For
		// example, 15 plays with 2000 returns, and 30 plays with any score continues.
		var numPlays = PlayerPrefs.GetInt("NumPlays", 0);
		if(numPlays < 10)
			return;
		
		if(numPlays < 30)
		{
			var highScore = PlayerPrefs.GetInt("High Score", 0);
			if(highScore < 2500)
				return;
		}
		
		var neverShowNag = PlayerPrefs.GetInt("NeverShowNag", 0);
		if(neverShowNag == 1)
			return;
		
		// if this version has already been reviewed, DO NOT nag
		if(DeviceUtils.GetBundleVersion() == PlayerPrefs.GetString("BundleVersionReviewed")) return;

		var now = DateTime.Now;
		var reminderDate = new DateTime();
		// The reminder is saved as separate year, month, day and hour ints, and the day key's
		// presence stands for the whole set.
		if(PlayerPrefs.HasKey("NextNagReminderDay"))
		{
			var y = PlayerPrefs.GetInt("NextNagReminderYear");
			var m = PlayerPrefs.GetInt("NextNagReminderMonth");
			var d = PlayerPrefs.GetInt("NextNagReminderDay");
			var h = PlayerPrefs.GetInt("NextNagReminderHour");
			reminderDate = new DateTime(y, m, d, h, 0, 0);
			
			if(reminderDate > now)
				return;
		}
		
		// Writing the next reminder before showing the nag keeps nags at least 23 hours apart,
		// truncated to the hour.
		reminderDate = now.AddHours(23);
		PlayerPrefs.SetInt("NextNagReminderYear", reminderDate.Year);
		PlayerPrefs.SetInt("NextNagReminderMonth", reminderDate.Month);
		PlayerPrefs.SetInt("NextNagReminderDay", reminderDate.Day);
		PlayerPrefs.SetInt("NextNagReminderHour", reminderDate.Hour);
		PlayerPrefs.Save();
		
		DeviceUtils.ShowReviewNag();
	}
	
	public virtual void Start()
	{
		waypoints = GetComponent(typeof(Waypoints)) as Waypoints;
		
		// Runs once for players who already have plays: the old global high score seeds the
		// default character's score.
		if(PlayerPrefs.GetInt("NumPlays") > 0 && PlayerPrefs.GetInt("CopiedHighScore", 0) == 0)
		{
			PlayerPrefs.SetInt("CopiedHighScore", 1);
			PlayerPrefs.SetInt("CharHighScore_default", PlayerPrefs.GetInt("High Score", 0));
			PlayerPrefs.Save();
		}
		
		// Static fields outlive scene loads, so only the first Start records the device timeout,
		// and later loads restore it.
		if(!gotOriginalSleepTimeout)
		{
			originalSleepTimeout = Screen.sleepTimeout;
			gotOriginalSleepTimeout = true;
		}
		
		Screen.sleepTimeout = (int) originalSleepTimeout;
		
		StartCoroutine(DoPopups());
	}

	public virtual IEnumerator DoPopups()
	{
		// Read before the alert runs, so an alert shown now blocks the nag this time.
		var showedAlert = PlayerSession.hasPendingAlert;
		yield return StartCoroutine(PlayerSession.ShowPendingAlert());
		
		if(!showedAlert && !KiipLaneSplitterEvents.swarmActivated)
			PossiblyShowNagScreen();
		
		// With swarm active, a finger release is sent to PlayText to start play directly.
		if(KiipLaneSplitterEvents.swarmActivated)
		{
			var playBtn = GameObject.Find("PlayText");
			if(playBtn) playBtn.SendMessage("OnFingerUp");
		}
	}
	
	public virtual IEnumerator ShowTapjoyOffer()
	{
		yield return new WaitForSeconds(0.5f);
		tapjoyOffer.Show();
		
		PlayerPrefs.SetString("LastOfferTime", (DateTime.UtcNow).ToString());
	}
	
	public virtual void Update() 
	{
		if(waypoints.curWaypoint == 0) KiipLaneSplitterEvents.suppressNotifications = false;
		else KiipLaneSplitterEvents.suppressNotifications = true;
		
		// lastAlertCheck moves only when an alert starts, so the five-second gap follows each
		// alert shown.
		if(Time.realtimeSinceStartup - lastAlertCheck <= 5) return;
		
		if(PlayerSession.hasPendingAlert && CharSelectScreen.GetInstance() == null)
		{
			lastAlertCheck = Time.realtimeSinceStartup;
			StartCoroutine(PlayerSession.ShowPendingAlert());
		}
	}
	
	public virtual void OnApplicationPause(bool pause) {
		if(!pause)
			StartCoroutine(DoPopups());
	}
}
