using UnityEngine;

/// <summary>
/// Order in which the characters of split text are animated.
/// </summary>
public enum CharacterOrder {
	LeftToRight,
	RightToLeft,
	Randomized
};
