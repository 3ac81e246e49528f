/*
 * Handles the character-select back button in one of two ways. If returnToPreviousWaypoint was
 * set, it clears the flag, steps the waypoint follower back and re-shows the store items.
 * Otherwise it notifies the delegate, steps the main camera's waypoints back, scrolls the
 * background and the screen back, and once the screen's scroll ends it backs up items and destroys
 * the screen. Awake finds the camera's waypoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharSelectBackButton : MonoBehaviour
{
	public GameObject @delegate;
	public CharSelectScreen charSelectScreen;
	public CharIconSelector charSelector;
	public UIScrollingElement selectScreenScroller;
    public UIScrollingElement bgScroller;

    public Waypoints waypointFollower;
	[HideInInspector] public bool returnToPreviousWaypoint;

	public StoreAvailableItems stAvailableItems;
	public bool isStoreExit = false;
	
    Waypoints menuWaypoints;
    
	public virtual IEnumerator OnFingerUp()
	{
		if (returnToPreviousWaypoint)
		{
            returnToPreviousWaypoint = false;
			
			if (waypointFollower) 
			{
				StartCoroutine(waypointFollower.MoveToPreviousWaypoint(true));
			}
			
			if (stAvailableItems)
			{
				stAvailableItems.gameObject.SetActive(true);
				stAvailableItems.transform.parent.gameObject.SetActive(true);
				stAvailableItems.SetAvailableItems();
			}
			
			yield break;
		}
		
		// not returning to previous waypoint
		if (@delegate != null)
		{
			// RequireReceiver makes Unity log an error when the delegate has no such method.
			@delegate.SendMessage("OnCharSelectBackButtonPressed", null, SendMessageOptions.RequireReceiver);
		}
			
        if(menuWaypoints != null)
        {
            StartCoroutine(menuWaypoints.MoveToPreviousWaypoint(true));
        }
		
        StartCoroutine(bgScroller.DoScrollBack());
		
		// for some reason if we call destroy immediately the previous scroll is stopped in it's tracks.
		// so we wait for scroll to complete then destroy ourselves 
		yield return StartCoroutine(selectScreenScroller.DoScrollBack());

		// Runs only after the scroll finished, just before the screen is destroyed.
		AppStore.BackupLocalItemsToServer(false);
        Destroy(charSelectScreen.gameObject); 
		
		if (isStoreExit) PlayerSession.MonetizeEvent(MonetizeEventType.ExitStore);
	}

	public virtual void  Awake ()
	{
		returnToPreviousWaypoint = false;
	    GameObject mainCamera = GameObject.FindWithTag("MainCamera");
        if (mainCamera)
            menuWaypoints = mainCamera.GetComponent(typeof(Waypoints)) as Waypoints; 
			
		// Cached up front so the ExitStore event can be reported later when leaving the store.
		PlayerSession.CacheMonetizeEvent(MonetizeEventType.ExitStore);
	}
}
