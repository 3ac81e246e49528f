using UnityEngine;

/// <summary>
/// Orientation of a Scrollbar.
/// </summary>
public enum ScrollbarOrientation {
	Horizontal,
	Vertical
};
