/*
 * Defines serializable settings for position, rotation and scale transition effects. They share a
 * base with an enable flag, a direction and an active window. Each subclass adds its own effect
 * type, distances or angles, repeat count and dampen flag. ShallowCopy lets TransitionEffectParams
 * duplicate effects of any subclass through the base type.
 */
using UnityEngine;

[System.Serializable]
public class TransformEffect
{
	public bool disabled;
	public EffectDirection direction;

	/// <summary>
	/// The window runs from startAtPercent to endAtPercent, and the default of 0 to 1 covers the
	/// whole span.
	/// </summary>
	public float startAtPercent;
	public float endAtPercent = 1;

	internal TransformEffect ShallowCopy()
	{
		// Every field here is a value type or enum, so the memberwise clone shares no state with
		// its source.
		return (TransformEffect)MemberwiseClone();
	}
}

[System.Serializable]
public class PositionEffect : TransformEffect
{
	public PositionEffectType effectType = PositionEffectType.Scroll;
	
	//slide Effect
	public float scrollDistance = 5;
	
	//pingpong effect
	public float pingDistance = 1;
	public float pongDistance = 1;
	/// <summary>
	/// Repeat count for the ping and pong distances above.
	/// </summary>
	public int numPingPongs = 1;
	
	public bool dampen = true;
}

[System.Serializable]
public class RotationEffect : TransformEffect
{
	public RotationEffectType effectType = RotationEffectType.PingPong;
	public float lerpAngle = 0;
	public float pingAngle = 45;
	public float pongAngle = 45;
	public int numPingPongs = 1;
	public bool dampen = true;
	/// <summary>
	/// Controls whether rotation is applied in local space.
	/// </summary>
	public bool localRotation = false;
}

[System.Serializable]
public class ScaleEffect : TransformEffect
{
	public ScaleEffectType effectType = ScaleEffectType.SquishAndStretch;
	public float lerpScale = 0;
	public float squishAmount = 0.3f;
	public float stretchAmount = 0.3f;
	public int numSquishAndStretches = 1;
	public bool dampen = true;
	public bool localScale = false;
}
