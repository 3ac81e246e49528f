using UnityEngine;

/// <summary>
/// Type of the PlayerPrefs value a PlayerPrefTextMesh shows.
/// </summary>
public enum PlayerPrefType {
	Int,
	String
};
