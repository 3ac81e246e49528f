/*
 * Restarts every particle system under this object each time it is enabled, using the list
 * gathered once in Awake.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class ResetParticlesOnDisable : MonoBehaviour
{
	private ParticleSystem[] particleSystems;
	
	public virtual void  Awake()
	{
		particleSystems = GarletecUtils.GetComponentsRecursively<ParticleSystem>(transform, true);
	}
	
	public virtual void  OnEnable()
	{
		ParticleSystem ps;
		for (int ps_i = 0; ps_i < particleSystems.Length; ps_i++)
		{
			ps = particleSystems[ps_i];
			// Clear drops live particles. Play(false) then restarts just this system, since its
			// children are in the array too.
			ps.Clear();
			ps.Play(false);
		}
	}
	public ResetParticlesOnDisable() {}
}
