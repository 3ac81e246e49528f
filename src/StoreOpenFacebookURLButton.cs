/*
 * When a finger lifts, passes two page addresses to FacebookLaneSplitter.OpenURL.
 */
using UnityEngine;

public class StoreOpenFacebookURLButton : MonoBehaviour
{
	public void OnFingerUp(Vector2 touchPos)
	{
		FacebookLaneSplitter.OpenURL("fb://profile/" + "YOUR_FACEBOOK_PAGE_ID", "http://m.facebook.com/pages/Lane-Splitter/YOUR_FACEBOOK_PAGE_ID");
	}
}
