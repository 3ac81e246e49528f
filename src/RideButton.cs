using UnityEngine;
using System.Collections;

[System.Serializable]
public class RideButton : MonoBehaviour
{
	public GameObject @delegate;	// The object executing the callback to start the game
	public UIScrollingElement bgScroller;
	public CharSelectScreen charSelectScreen;
	public CharIconSelector charSelector;
	public UIScrollingElement selectScreenScroller;
	
	public StoreItemHandler storeItemHandler;
	
	public virtual IEnumerator OnFingerUp()
	{	
		// Don't allow the user to click while we're still switching the character
		// we'd end up with mismatched character script and prefab otherwise
		if(charSelector.IsSwitching())
			yield break;
		
		var bike = charSelector.charDesc.bikeSettingsName;
		
		if(charSelector.charDesc.comingSoon)
		{
			DeviceUtils.ShowOKAlertDialog("Coming Soon!", charSelector.charDesc.characterName + 
			               " will become available in a future update of Lane Splitter."
			);
			
			yield break;
		}
		
		if(bike==string.Empty)
			yield break;
		
		// This shouldn't happen here anymore, unless they scroll quick and hit Play!  That shouldn't happen anymore either,
		// because of the box collider in the carousel.
		if(!LaneSplitterPurchases.IsBikePurchased(bike) && !DailyTrial.IsTrialAllowed(bike))
		{	
			charSelectScreen.uiWaypoints.MoveToWaypoint(7, false);	// Waypoint 7 - In App Store
			charSelectScreen.storeBackButton.returnToPreviousWaypoint = true;
			storeItemHandler.ScrollToItemIdAndExpand(bike);
			yield break;
		}
		
		charSelector.PlayCharSound();
		
		// Save the bike choice	
		PlayerPrefs.SetString("CurActiveBikePrefab", bike);
		BikeSettings.Cleanup();
		
		// Set the PossibleScore5kAchievement PlayerPref for when the player finishes the game,
		// which will flag the achievement.
		if(charSelector.playerScore5kAchievementPossible)
			if(PlayerPrefs.GetInt("CharHighScore_" + bike) < 5000)
				PlayerPrefs.SetInt("PossibleScore5kAchievement", 1);	// Flag for Achievement
			else
				PlayerPrefs.SetInt("PossibleScore5kAchievement", 0);	// Remove flag
		else
			PlayerPrefs.SetInt("PossibleScore5kAchievement", 0);	// Remove flag
		
		// Set the PossibleScore10kAchievement PlayerPref for when the player finishes the game,
		// which will flag the achievement.
		if(charSelector.playerScore10kAchievementPossible)
			if(PlayerPrefs.GetInt("CharHighScore_" + bike) < 10000)
				PlayerPrefs.SetInt("PossibleScore10kAchievement", 1);	// Flag for Achievement
			else
				PlayerPrefs.SetInt("PossibleScore10kAchievement", 0);	// Remove flag
		else
			PlayerPrefs.SetInt("PossibleScore10kAchievement", 0);	// Remove flag
			
		
		if(@delegate!=null)
			@delegate.SendMessage("OnRideButtonPressed");
		
		// Give the character time to make his line, and for the world spin to start, or the map marker to go on the map,
		// before we repackage the world back up
		yield return null;
		yield return null;
	
		StartCoroutine(bgScroller.DoScrollBack());
		
		// Wait a little bit for the scrolling back animation to finish
		yield return StartCoroutine(selectScreenScroller.DoScrollBack());
		yield return new WaitForSeconds(2);
		
		Object.Destroy(charSelectScreen.gameObject);
		
	}
}
