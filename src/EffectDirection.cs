using UnityEngine;

/// <summary>
/// Axis and sign of a transition effect.
/// </summary>
public enum EffectDirection {
	PositiveX,
	NegativeX,
	PositiveY,
	NegativeY,
	PositiveZ,
	NegativeZ
};
