using UnityEngine;

/// <summary>
/// Kinds of rotation transition effect.
/// </summary>
public enum RotationEffectType {
	PingPong,
	Lerp
};
