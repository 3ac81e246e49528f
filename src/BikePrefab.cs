using System;
using UnityEngine;

[System.Serializable]
public class BikePrefab {
	public string id;
	public BikeClass bikeClass;
	public Material bikePicture;
	public string bikeJpegName;
	public string name;
	public int price;
	public string description;
	public string prefabName;
	public AudioClip uiSelectSound;

	// if this bike is already purchased for garage menu
	[HideInInspector]
	public bool isBought;
	
	//these shouldn't be used in the resource file, they are for internal operations
	[HideInInspector]
	public float buttonPositionX;
	
	[HideInInspector]
	public GameObject uiObject;
}
