/*
 * On finger release, scrolls the main text right and the stats text out.
 */
using UnityEngine;

[System.Serializable]
public class menuStats : MonoBehaviour {
	public ScrollTextUi ScrollTextUi;
	public ScrollTextUiStats ScrollTextUiStats;
	
	public void OnFingerUp() {
		ScrollTextUi.ScrollRight();
		ScrollTextUiStats.ScrollOut();
	}

}
