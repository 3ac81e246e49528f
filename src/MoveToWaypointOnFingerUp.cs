/*
 * Moves a waypoint follower on tap, either back to the previous waypoint or to a fixed index, and
 * tells an optional back button to return to the previous waypoint.
 */
using UnityEngine;

[System.Serializable]
public class MoveToWaypointOnFingerUp : MonoBehaviour
{
	public bool goToPreviousWaypoint;
	public int waypointIndex;
	public Waypoints waypointFollower;
	public CharSelectBackButton charSelectBackButton;

    public virtual void OnFingerUp()
    {
		if (goToPreviousWaypoint)
			StartCoroutine(waypointFollower.MoveToPreviousWaypoint(true));
		else
			waypointFollower.MoveToWaypoint(waypointIndex, true);
		
		// The flag is set only when a back button is assigned.
		if (charSelectBackButton)
			charSelectBackButton.returnToPreviousWaypoint = true;
	}
    
    public virtual void Main() {}
}
