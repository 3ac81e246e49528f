/*
 * Shows the stored coin total as text that stays hidden except at waypoints 4, 6, 7 and 8.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CoinTotal : MonoBehaviour {

	private TextMesh curTextMesh;

	public virtual void Awake() {
		curTextMesh = (TextMesh)GetComponent(typeof(TextMesh));
		RefreshCoinAmount();
		// The text is filled in here but only appears once a listed waypoint turns the renderer
		// on.
		renderer.enabled = false;
	}
	
	public virtual void RefreshCoinAmount() {
		// This might get executed before we have current text mesh
		if(curTextMesh) {
			curTextMesh.text = "You have " + AppStore.GetLocalItem("TotalCoins").ToString() + " coins";
		}
	}

	public virtual void OnWaypointReached(Waypoints waypoints) {
		switch(waypoints.curWaypoint) { 
		case 4:
		case 6:
		case 7:
		case 8:
			renderer.enabled = true;
			break;
		default:
			renderer.enabled = false;
			break;
		}
	}
	
	public virtual void DisableRenderer() {
		renderer.enabled = false;
	}
}
