/*
 * Saves the chosen level to the CurrentLevel pref and starts the inventory controller's PlayNow
 * coroutine on touch.
 */
using UnityEngine;

public class StoryPlayButton : MonoBehaviour {
	public BikeInventoryController bikeInventoryController;
	public int curLevel;
	
	//play selected level
	public void OnFingerUp() {
		PlayerPrefs.SetInt("CurrentLevel", curLevel);
		bikeInventoryController.StartCoroutine(bikeInventoryController.PlayNow());
	}
	
	public void SetLevel(int buttonNumber) {
		curLevel = buttonNumber;
	}
}
