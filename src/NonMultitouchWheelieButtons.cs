/*
 * Pressing starts a wheelie pose, or a non-wheelie one if trickButton is set, on both player and
 * bike state; releasing or sliding off ends it.
 */
using UnityEngine;

[System.Serializable]
public class NonMultitouchWheelieButtons : MonoBehaviour {
	public bool trickButton = false;
	public playerScript plyr;
	public BikeState bikeState;
		
	public void OnFingerDown() {
		if (trickButton) {
			plyr.StartPoseNoWheelie( );
		} else {
			plyr.StartPoseWheelie( );
		}
		bikeState.DoPose();
	}
	
	public void OnFingerUp() {
		plyr.EndPoseWheelie( );
		bikeState.EndPose( );
	}
	public void OnFingerOut() {
		plyr.EndPoseWheelie( );
		bikeState.EndPose( );
	}
	
}
