using UnityEngine;

/// <summary>
/// Edge or corner SnapToEdge snaps to.
/// </summary>
public enum SnapSide {
	TopLeft,
	Left,
	BottomLeft,
	Bottom,
	BottomRight,
	Right,
	TopRight,
	Top
};
