/*
 * Holds one animated element: an outer transform for rotation and scale, an inner one for position
 * and optionally local rotation and scale, and the pose both had when built. Evaluate maps overall
 * progress into each enabled position, rotation and scale effect's own percent window and passes
 * it to EvaluatePosition, EvaluateRotation or EvaluateScale. Each of those writes the single axis
 * picked by the effect's direction, leaves the other two axes untouched, and snaps exactly back to
 * the captured value once its percent reaches 1.
 */
using UnityEngine;

[System.Serializable]
public class TransitionObject {
	public Transform globalTransform;	// this is the outer transform - we evaluate rotation/scale using it
	public Transform localTransform;	// child transform - we evaluate position using it

	public Renderer renderer;
	
	public Vector3 initialPos;
	public Vector3 initialRot;
	public Vector3 initialScale;
	
	public Vector3 initialRotGlobal;
	public Vector3 initialScaleGlobal;
	
	/// <summary>
	/// World-space right, up and forward of the local transform at construction time.
	/// </summary>
	public Vector3[] initialAxis;

	public bool didEnableRenderer;

	/// <summary>
	/// TransitionFX sets this to the current frame number each time it evaluates this object.
	/// </summary>
	internal int touched;
	
    /// <summary>
    /// Captures the current pose, so it must be built while both transforms are at rest; the reset
    /// in PlayEffects and every finished effect return to these values.
    /// </summary>
    public TransitionObject(Transform global, Transform local) {
		globalTransform = global;
		localTransform = local;
		
		renderer = local.renderer;
		
		initialPos = local.localPosition;
		initialRot = local.localEulerAngles;
		initialScale = local.localScale;
		
		initialRotGlobal = global.localEulerAngles;
		initialScaleGlobal = global.localScale;
		
		initialAxis = new Vector3[] {
			local.right,
			local.up,
			local.forward,
		};
    }
	/// <summary>
	/// Maps X, Y and Z directions to vector indices 0, 1 and 2; any other value falls back to 0.
	/// </summary>
	public virtual int GetAxis(EffectDirection dir) {
		int d = 0;
		switch (dir) {
			case EffectDirection.PositiveX:		d = 0;	break;
			case EffectDirection.NegativeX:		d = 0;	break;
			case EffectDirection.PositiveY:		d = 1;	break;
			case EffectDirection.NegativeY:		d = 1;	break;
			case EffectDirection.PositiveZ:		d = 2;	break;
			case EffectDirection.NegativeZ:		d = 2;	break;
		}
		return d;
	}
	/// <summary>
	/// Returns +1 for positive directions and -1 for negative ones; any other value gives 0, which
	/// zeroes every offset.
	/// </summary>
	public virtual int GetDirection(EffectDirection d) {
		float sign = 0;
		switch (d) {
			case EffectDirection.PositiveX:		sign = 1;				break;
			case EffectDirection.NegativeX:		sign = -1;			break;
			case EffectDirection.PositiveY:		sign = 1;				break;
			case EffectDirection.NegativeY:		sign = -1;			break;
			case EffectDirection.PositiveZ:		sign = 1;				break;
			case EffectDirection.NegativeZ:		sign = -1;			break;
		}
		
		return (int)sign;
	}
	
	/// <summary>
	/// Swings between -min and max over numCycles full sine cycles, with the phase shifted so that
	/// t of 0 gives 0. For min 1 and max 3: the sum is 4, sn is 0.5 and sp is 1.5, so offset is
	/// -0.5 and a is -π/6. At t of 0, y is 0.25, a quarter of the way from -1 to 3, which is 0;
	/// whole cycles bring t of 1 back to the same value.
	/// </summary>
	public virtual float PingPongLerp(float min, float max, float t, int numCycles) {
		float distance = min + max;
        float sn = (min) / distance;
        sn *= 2.0f;
        float sp = (max) / distance;
        sp *= 2.0f;
		float offset;
        if (sp <= 1.0f)
            offset = 1.0f - sp;
        else
            offset = -1.0f + sn;
		
		float a = Mathf.Asin(offset);
		float y = (Mathf.Sin((a + (t * numCycles * Mathf.PI * 2.0f))) + 1.0f) * 0.5f;
		
		return MathS.LerpUnclamped(-min, max, y);
	}
	public virtual void Evaluate(TransitionEffectParams @params, float percent, bool outEffect) {
		float t = 0;
		
		foreach (PositionEffect effect in @params.positionEffects) {
			if (effect.disabled)
				continue;
			
			// Below its window start an effect is skipped, leaving whatever the transform already
			// holds.
			if (percent < effect.startAtPercent)
				continue;
			
			// Rescales overall progress into the effect's window. With startAtPercent 0.2,
			// endAtPercent 0.6 and percent 0.3, t is 0.25, or 0.75 for an out effect, which runs
			// the same curve backwards; the clamp holds t at 1 past the window end.
			t = percent - effect.startAtPercent;
			t /= effect.endAtPercent - effect.startAtPercent;

			if (outEffect)
				t = 1 - t;
			
			EvaluatePosition(@params, effect, Mathf.Clamp01(t), outEffect);
		}
		foreach (RotationEffect effect in @params.rotationEffects) {
			if (effect.disabled)
				continue;
			
			if (percent < effect.startAtPercent)
				continue;
			
			t = percent - effect.startAtPercent;
			t /= effect.endAtPercent - effect.startAtPercent;

			if (outEffect)
				t = 1 - t;
			
			EvaluateRotation(@params, effect, Mathf.Clamp01(t), outEffect);
		}
		foreach (ScaleEffect effect in @params.scaleEffects) {
			if (effect.disabled)
				continue;
			
			if (percent < effect.startAtPercent)
				continue;
			
			t = percent - effect.startAtPercent;
			t /= effect.endAtPercent - effect.startAtPercent;
			
			if (outEffect)
				t = 1 - t;

			EvaluateScale(@params, effect, Mathf.Clamp01(t), outEffect);
		}
	}
	
	public virtual void EvaluatePosition(TransitionEffectParams @params, PositionEffect effect, float percent, bool outEffect) {
		int axis = GetAxis(effect.direction);
		
		if (percent >= 1) {
			// we cut this calculation short here for the sake of accuracy
			Vector3 localPos = localTransform.localPosition;
			// Only this effect's axis is restored; the other axes keep values written by other
			// effects.
			localPos[axis] = initialPos[axis];
			localTransform.localPosition = localPos;
			return;
		}	
		
		float newV = 0;
		int direction = GetDirection(effect.direction);
		// The flipped sign and the reversed t together make an out scroll leave toward the
		// captured position plus scrollDistance times the direction. That is the side opposite to
		// where the in scroll enters, so the motion continues one way.
		if (outEffect)
			direction *= -1;
		
		float scrollDistance = effect.scrollDistance;
		
		switch (effect.effectType) {
		case PositionEffectType.Scroll:
			if (!effect.dampen)
				newV = Mathf.Lerp(initialPos[axis]-scrollDistance*direction, initialPos[axis], percent);
			else
				newV = Mathf.SmoothStep(initialPos[axis]-scrollDistance*direction, initialPos[axis], percent);
			
			break;
			
		case PositionEffectType.PingPong:
			// Dampening shrinks the swing linearly, from full size at percent 0 to nothing at 1.
			float dampenMod = effect.dampen ? (1.0f-percent) : 1.0f;
			newV = initialPos[axis] + (PingPongLerp(effect.pingDistance, effect.pongDistance, percent, effect.numPingPongs) * dampenMod * direction);
			
			break;
		}
		
		Vector3 newPos = localTransform.localPosition;
		newPos[axis] = newV;
		localTransform.localPosition = newPos;
	}
	
	public virtual void EvaluateRotation(TransitionEffectParams @params, RotationEffect effect, float percent, bool outEffect) {
		int axis = GetAxis(effect.direction);
		Transform t = null;
		float initialAxisVal = 0;
		
		// localRotation picks the inner transform and its captured angles; otherwise the outer
		// transform and its captured angles are used.
		if (effect.localRotation) {
			initialAxisVal = initialRot[axis];
			t = localTransform;
		} else {
			initialAxisVal = initialRotGlobal[axis];
			t = globalTransform;
		}
		
		if (percent >= 1) {
			// we cut this calculation short here for the sake of accuracy
			Vector3 localRot = t.localEulerAngles;
			localRot[axis] = initialAxisVal;
			t.localEulerAngles = localRot;
			return;
		}
		
		int direction = GetDirection(effect.direction);
		
		if (outEffect)
			direction = -direction;

		Vector3 rot = t.localEulerAngles;
		
		
		switch (effect.effectType) {
		case RotationEffectType.PingPong:
			float dampenMod = effect.dampen ? (1.0f-percent) : 1.0f;
			rot[axis] = initialAxisVal + (PingPongLerp(effect.pingAngle, effect.pongAngle, percent, effect.numPingPongs) * dampenMod * direction);
			t.localEulerAngles = rot;
			
			break;
		case RotationEffectType.Lerp:
			// Starts lerpAngle degrees away along the signed axis and settles on the captured
			// angle as percent reaches 1.
			if (effect.dampen)
				rot[axis] = MathS.SmoothStep((effect.lerpAngle * direction) + initialAxisVal, initialAxisVal, percent);
			else
				rot[axis] = MathS.LerpUnclamped((effect.lerpAngle * direction) + initialAxisVal, initialAxisVal, percent);

            t.localEulerAngles = rot;
			
			break;
		}
	}
	
	public virtual void EvaluateScale(TransitionEffectParams @params, ScaleEffect effect, float percent, bool outEffect) {
		int axis = GetAxis(effect.direction);
		Transform t = null;
		float initialAxisVal = 0;
		
		if (effect.localScale) {					// if applying local scale, we assign it to localTransform
			t = localTransform;
			initialAxisVal = initialScale[axis];
		} else {									// if applying "global" scale, we assign it to globalTransform
			t = globalTransform;
			initialAxisVal = initialScaleGlobal[axis];
		}
		
		if (percent >= 1) {
			// we cut this calculation short here for the sake of accuracy
			Vector3 localScale = t.localScale;
			localScale[axis] = initialAxisVal;
			t.localScale = localScale;
			return;
		}
		
		int direction = GetDirection(effect.direction);
		
		if (outEffect)
			direction = -direction;

		Vector3 scale = t.localScale;
		
		switch (effect.effectType) {
		case ScaleEffectType.SquishAndStretch:
			
			float dampenMod = effect.dampen ? (1.0f-percent) : 1.0f;
			// Squish and stretch add to the captured scale: the axis swings between the captured
			// value minus squishAmount and plus stretchAmount, with the signs swapped for negative
			// or out directions.
			scale[axis] = initialAxisVal + (PingPongLerp(effect.squishAmount, effect.stretchAmount, percent, effect.numSquishAndStretches) * dampenMod * direction);
			t.localScale = scale;
			break;
			
		case ScaleEffectType.Lerp:
			// Lerp is multiplicative: the axis runs from lerpScale times the captured scale to the
			// captured scale, so a lerpScale of 0 starts at zero size.
			if (effect.dampen)
				scale[axis] = MathS.SmoothStep(effect.lerpScale*initialAxisVal, initialAxisVal, percent);
			else
				scale[axis] = MathS.LerpUnclamped(effect.lerpScale*initialAxisVal, initialAxisVal, percent);
			
			t.localScale = scale;
            
			break;
		}
	}
}
