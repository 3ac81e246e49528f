using UnityEngine;

/// <summary>
/// State of the continue flow after a crash.
/// </summary>
public enum ContinueState {
	Countdown
};
