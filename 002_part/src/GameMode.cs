using UnityEngine;

/// <summary>
/// Available play modes.
/// </summary>
public enum GameMode {
	Story,
	Survival
};
