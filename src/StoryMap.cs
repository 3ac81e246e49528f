/*
 * Builds the story-mode level map for the current bike inside the garage UI. OnEnable attaches
 * this object under the object tagged MapBackground and destroys the temporary menu objects.
 * LoadCurrentMap runs as a coroutine. It reads the bike's highest unlocked level from PlayerPrefs,
 * replaces any previous map with a fresh instance of the bike's map prefab, and waits a frame. It
 * then counts the level objects and calls SetLevelPassedState for each. Finally it hands the
 * unlocked count to the radio button controller.
 */
using UnityEngine;
using System.Collections;

public class StoryMap : MonoBehaviour {
	public GameObject tempMenuBackground;
	public GameObject tempGarageButton;
	public RadioButtonController radioButtonController;
	
	public Material levelPassedMaterial;
	public Material levelNotPassedMaterial;

	public Material activeStarMaterial;
	public Material unactiveStarMaterial;
	private Transform curTransform;
	private Transform curAwardObject;
	public int curLevelCount;
	
	private GameObject mapPrefabParent;
	private BikeSettings bikeSettings;
	private GameObject curMap; 
	
	public void Update() {
	}
	
	public void OnEnable() {
		this.transform.parent = GameObject.FindWithTag("MapBackground").transform;
		this.transform.localPosition = Vector3.zero;
		this.transform.localRotation = Quaternion.identity;
		Destroy(tempMenuBackground);
		Destroy(tempGarageButton);
	}
	
	public void Start() {
		bikeSettings = BikeSettings.GetBikeSettings(false);
	}
	
	public IEnumerator LoadCurrentMap() {
		bikeSettings = BikeSettings.GetBikeSettings(false);
			
		// Defaults to 1 so the first level is open when nothing is saved; the key carries the bike
		// name, so progress is kept per bike.
		int curMaxLevel = PlayerPrefs.GetInt("CurrentMaxLevel" + bikeSettings.name, 1);
		
		if(!BikeSettings.CheckCurrentStoryModeReferences(curMaxLevel - 1)) {
			yield break;
		}
		
		GameObject mapPrefab = bikeSettings.storyModeSettings.storyMap;
		
		if(curMap != null) 
			Destroy(curMap);
		
		if(mapPrefab != null)
			curMap = Loader.Instantiate(mapPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		else {
			Debug.LogError(bikeSettings.bikeModel.name + " has a story mode, but no map prefab is specified for the map ui");
			yield break;
		} 
		
		// Destroy on the old map only takes effect at the end of the frame, so waiting here keeps
		// the tag lookup below from finding the old map's parent.
		yield return null;
		
		mapPrefabParent = GameObject.FindWithTag("MapPrefabParent");
		
		if(mapPrefabParent == null) {
			Debug.LogError("Story map object in garage scene does not contain a map prefab, check to see if the current bike you are loading contains a map prefab");
			yield break;
		}
			
		curMap.transform.parent = gameObject.transform;
		curMap.transform.localPosition = Vector3.zero;
		curMap.transform.localRotation = Quaternion.Euler(0,0,0);
		curMap.transform.localScale = new Vector3(1,1,1);
		
		curLevelCount = 0;
		
		// Counting only advances on the next expected name, so names must run LevelObject0,
		// LevelObject1 and so on in child order; children ordered LevelObject1, LevelObject0 give
		// a count of 1.
		foreach(Transform t in mapPrefabParent.transform) {
			if(t.gameObject.name == "LevelObject" + curLevelCount)
				curLevelCount++;
		}
		
		int activeButtons = 0;
		
		// Indices below curMaxLevel count as passed; with curMaxLevel 3 and five levels, levels 0
		// to 2 are passed, 3 and 4 are not, and activeButtons ends at 3.
		for(var i = 0; i < curLevelCount; i++) {
			if(i < curMaxLevel) {
				SetLevelPassedState(true, i, bikeSettings);
				activeButtons++;
			}
			else {
				SetLevelPassedState(false, i, bikeSettings);
			}
		}
		
		if(radioButtonController == null)
			radioButtonController = GameObject.FindWithTag("MapRadioButtonController").GetComponent(typeof(RadioButtonController)) as RadioButtonController;
		
		radioButtonController.ResetVariableButtons(activeButtons, mapPrefabParent);
	}
	
	public void SetLevelPassedState(bool passed, int number, BikeSettings bikeSettings) {
		// Expects a child named LevelObject plus the index under the map parent, as counted in
		// LoadCurrentMap.
		curTransform = mapPrefabParent.transform.Find("LevelObject" + number);
		curTransform.gameObject.SetActiveRecursively(true);

		MapButton mapButton = curTransform.GetComponent(typeof(MapButton)) as MapButton;
		
		if(mapButton != null) 
			mapButton.buttonNumber = number;
		
		Renderer r = curTransform.GetComponent(typeof(Renderer)) as Renderer;
		
		if(passed) 
			r.material = levelPassedMaterial;
		else 
			r.material = levelNotPassedMaterial;
			
		//virtual button layer
		curTransform.gameObject.layer = 2;
		
		// Saved award count for this bike and level, 0 if none is stored.
		int totalAwards = PlayerPrefs.GetInt("AwardsEarned" + bikeSettings.name + number, 0);
		
		// Lights stars with index below totalAwards; 2 awards lights stars 0 and 1, and any count
		// of 3 or more lights all three.
		for(var i = 0; i < 3; i++) {
			curAwardObject = curTransform.Find("AwardObject" + i);
			curAwardObject.gameObject.SetActiveRecursively(true);
			
			if(i < totalAwards)
				curAwardObject.renderer.material = activeStarMaterial;
			else 
				curAwardObject.renderer.material = unactiveStarMaterial;
		}
	}
}
