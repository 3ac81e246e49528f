using UnityEngine;

/// <summary>
/// Source of the scores a StatWindow shows.
/// </summary>
public enum ScoreNetwork {
	Local,
	Global,
	GameCenter,
	Facebook
};
