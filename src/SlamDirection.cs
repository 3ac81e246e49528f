using UnityEngine;

/// <summary>
/// Direction of a Krypton swipe: a sideways slam or a jump up or down.
/// </summary>
public enum SlamDirection {
	Left,
	Right,
	Up,
	Down
};
