using UnityEngine;

/// <summary>
/// Position along one axis of a bounds: its minimum, centre or maximum.
/// </summary>
public enum AxisSide {
	Min,
	Middle,
	Max
};
