using UnityEngine;

/// <summary>
/// Streak-limited random roll histories kept by GlobalState.LessRandomRoll.
/// </summary>
public enum RandomCategory {
	Gifts = 0,
	Scenarios,
	Cops
};
