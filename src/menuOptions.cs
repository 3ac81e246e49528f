/*
 * On finger release, scrolls the main text left and the options text out.
 */
using UnityEngine;

[System.Serializable]
public class menuOptions : MonoBehaviour {
	public ScrollTextUi ScrollTextUi;
	public ScrollTextUiOptions ScrollTextUiOptions;
	
	public void OnFingerUp() {
		ScrollTextUi.ScrollLeft();
		ScrollTextUiOptions.ScrollOut();
	}

}
