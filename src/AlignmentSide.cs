using UnityEngine;

/// <summary>
/// Side of a bounds GarletecUtils.AlignToBounds places an object against.
/// </summary>
public enum AlignmentSide {
	Min,
	Max
};
