/*
 * Scales flame and spark particles by power, also in edit mode, and holds the effect's world
 * rotation at identity while it is powered.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public partial class JetpackEffect : MonoBehaviour
{
	public ParticleSystem flameParticles;
	public ParticleSystem sparkParticles;
	public Vector2 flameRateRange;
	public Vector2 flameSizeRange;
	public Vector2 sparkRateRange;
	public float power = 1.0f;

	public void Update ()
	{
		if(power == 0)
		{
			flameParticles.enableEmission = false;
			sparkParticles.enableEmission = false;
		} else
		{
			// Both emitters are switched back on together, keyed only on the flame emitter's
			// state.
			if(!flameParticles.enableEmission)
			{
				flameParticles.enableEmission = true;
				sparkParticles.enableEmission = true;
			}
			// Unclamped, so power above 1 extrapolates past the range: with flameRateRange (10,
			// 20) and power 1.5 the rate is 25.
			flameParticles.emissionRate = MathS.LerpUnclamped(flameRateRange.x, flameRateRange.y, power);
			flameParticles.startSize = MathS.LerpUnclamped(flameSizeRange.x, flameSizeRange.y, power);
			sparkParticles.emissionRate = MathS.LerpUnclamped(sparkRateRange.x, sparkRateRange.y, power);
		}
	}
	
	public void LateUpdate()
	{
		if(power != 0)
			transform.rotation = Quaternion.identity;
	}
}
