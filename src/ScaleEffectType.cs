using UnityEngine;

/// <summary>
/// Kinds of scale transition effect.
/// </summary>
public enum ScaleEffectType {
	SquishAndStretch,
	Lerp
};
