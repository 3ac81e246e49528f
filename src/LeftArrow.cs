/*
 * On finger release, scrolls the stats text back and recentres the main scroll text rightward.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LeftArrow : MonoBehaviour {
	public ScrollTextUiStats ScrollTextUiStats;
	public ScrollTextUi ScrollTextUi;

	public IEnumerator OnFingerUp() {
			ScrollTextUiStats.ScrollBack();
				ScrollTextUi.ScrollCenterRight();
		yield return null;
	}
}
