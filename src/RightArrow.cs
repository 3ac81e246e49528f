/*
 * On finger release, scrolls the options text back and recentres the main scroll text leftward.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RightArrow : MonoBehaviour {
	public ScrollTextUiOptions ScrollTextUiOptions;
	public ScrollTextUi ScrollTextUi;

	public IEnumerator OnFingerUp() {
			ScrollTextUiOptions.ScrollBack();
				ScrollTextUi.ScrollCenterLeft();
		yield return null;
	}
}
