using UnityEngine;

/// <summary>
/// Phase of the player's rocket boost.
/// </summary>
public enum BoostState {
	None,
	Boosting,
	SlowingDown
};
