using UnityEngine;

/// <summary>
/// Kinds of position transition effect.
/// </summary>
public enum PositionEffectType {
	Scroll,
	PingPong
};
