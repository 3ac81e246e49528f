using UnityEngine;

/// <summary>
/// Phase of the helicopter chase.
/// </summary>
public enum HelicopterState {
	Inactive,
	FlyIn,
	Attack,
	FlyAway
};
