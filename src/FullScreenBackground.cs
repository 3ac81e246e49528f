/*
 * Runs once at Awake and enlarges this camera's orthographic size when the screen is narrower than
 * the background plane, so the visible width equals the old size times the plane's aspect.
 */
using UnityEngine;

public class FullScreenBackground : MonoBehaviour
{
	public Transform backgroundPlane;
	
	void Awake ()
	{
		float backgroundAspect = backgroundPlane.localScale.x / backgroundPlane.localScale.y;
		float screenAspect = Screen.width / (float) Screen.height;
		
		if(screenAspect < backgroundAspect)
		{
			camera.orthographicSize = camera.orthographicSize * (backgroundAspect / screenAspect);
		}
	}
}
