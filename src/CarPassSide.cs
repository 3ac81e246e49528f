using UnityEngine;

/// <summary>
/// Side on which the player passed a car or slalom object.
/// </summary>
public enum CarPassSide {
	None,
	Left,
	Right
};
