/*
 * Opens the Tapjoy offer wall when a finger is released on this object.
 */
using UnityEngine;

public class MoreApps : MonoBehaviour 
{
	public virtual void OnFingerUp()
	{
		TapjoyLaneSplitter.ShowOfferWall();
	}
}
