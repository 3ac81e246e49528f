using UnityEngine;

/// <summary>
/// Which special jumping character a story-mode bike uses, if any.
/// </summary>
public enum JumpingCharacterType {
	None,
	Megan,
	DrMocha,
	Krypton
};
