/*
 * Holds one transition's timing, character ordering and lists of position, rotation and scale
 * effects. The copy constructor copies the scalars and builds new arrays of per-effect copies, so
 * editing the copy's effects leaves the source untouched. Runtime start time and target objects
 * are not copied.
 */
using UnityEngine;

[System.Serializable]
public class TransitionEffectParams
{
	public float delay;
	public float duration = 0.5f;
	public float characterTimeOffset = 0.05f;
	public CharacterOrder characterOrder;
	
	public TransitionEffectParams(TransitionEffectParams other)
	{
		delay = other.delay;
		duration = other.duration;
		characterTimeOffset = other.characterTimeOffset;
		characterOrder = other.characterOrder;
		// The source arrays and every element in them must be non-null, or the copies below throw.
		positionEffects = new PositionEffect[other.positionEffects.Length];
		rotationEffects = new RotationEffect[other.rotationEffects.Length];
		scaleEffects = new ScaleEffect[other.scaleEffects.Length];
		
		for(int i = 0; i < positionEffects.Length; i++)
			positionEffects[i] = other.positionEffects[i].ShallowCopy() as PositionEffect;
		for(int i = 0; i < rotationEffects.Length; i++)
			rotationEffects[i] = other.rotationEffects[i].ShallowCopy() as RotationEffect;
		for(int i = 0; i < scaleEffects.Length; i++)
			scaleEffects[i] = other.scaleEffects[i].ShallowCopy() as ScaleEffect;
	}
	
	/// <summary>
	/// Arrays created in code start with a single null slot that must be filled before copying.
	/// </summary>
	public PositionEffect[] positionEffects = new PositionEffect[1];
	public RotationEffect[] rotationEffects = new RotationEffect[1];
	public ScaleEffect[] scaleEffects = new ScaleEffect[1];
	
	internal float startTime;
	internal TransitionObject[] fxObjects;
	
}
