/*
 * Keeps one live character-select screen in a static field. Open, called on a template,
 * instantiates it through Loader only when no instance exists, hands the delegate to the ride and
 * back buttons, and jumps to waypoint 4 when the store is requested. OnDestroy clears the field
 * and re-enables GUI interaction and notifications.
 */
using System;
using UnityEngine;

public class CharSelectScreen : MonoBehaviour
{
	public RideButton rideButton;
	public CharSelectBackButton backButton;
	public CharSelectBackButton storeBackButton;
	public CharIconSelector iconSelector;
	public Waypoints uiWaypoints;
	public bool cancelledOffer = false;
    public StoreItemHandler storeItemHandler;
	
	[System.NonSerialized]
	private static CharSelectScreen myInstance;
	
	private bool showStore;

    // Use this for initialization
    public virtual void  Start ()
	{
		// The instance also registers itself here.
		myInstance = this;
		transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }

    public virtual CharSelectScreen Open (bool showStore,GameObject @delegate)
	{
		KiipLaneSplitterEvents.suppressNotifications = true;
		if ( GlobalState.GetInstance() ) GlobalState.GetInstance().guiInteraction.enabled = false;
		
		if (!showStore) iconSelector.stopCharSelectSound = false;
		else iconSelector.stopCharSelectSound = true;		
		
		// Notifications and GUI interaction are already switched off by this point, even when null
		// is returned.
		if (myInstance != null)
			return null;

		myInstance = (CharSelectScreen) Loader.Instantiate(this);
		myInstance.showStore = showStore;
		myInstance.rideButton.@delegate = @delegate;
		myInstance.backButton.@delegate = @delegate;
		
		if (showStore)
		{
			myInstance.storeBackButton.@delegate = @delegate;
			myInstance.uiWaypoints.MoveToWaypoint(4,false);
    	}

    	return myInstance;
	}
    
	/// <summary>
	/// Undoes what Open switched off and frees the slot for the next Open.
	/// </summary>
	void OnDestroy()
	{
		myInstance = null;
		KiipLaneSplitterEvents.suppressNotifications = false;
		if ( GlobalState.GetInstance() ) GlobalState.GetInstance().guiInteraction.enabled = true;
	}

	public static CharSelectScreen GetInstance()
	{
		return myInstance;
	}
}
