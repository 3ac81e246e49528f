using UnityEngine;

/// <summary>
/// Side of a car a gift is attached to.
/// </summary>
public enum GiftSide {
	Left,
	Right
};
