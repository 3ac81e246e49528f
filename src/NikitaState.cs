using UnityEngine;

/// <summary>
/// What Agent Nikita's gun arm is doing.
/// </summary>
public enum NikitaState {
	Driving,
	AimLeft,
	AimRight,
	Melee,
	PostFire
};
