using UnityEngine;

/// <summary>
/// Side a cone belongs to; None means no orientation is set.
/// </summary>
public enum ConeOrientation {
	None = 0,
	Left,
	Right
};
