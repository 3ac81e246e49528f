using UnityEngine;

/// <summary>
/// Colour of a cone; None means the object is not a cone.
/// </summary>
public enum GameConeType {
	None = 0,
	Orange,
	Red,
	Green
};
