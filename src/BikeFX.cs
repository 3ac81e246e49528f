/*
 * Holds inspector-set references to three particle emitters: normal exhaust, wheelie exhaust and
 * overheat effect.
 */
using System;
using UnityEngine;

[Serializable]
public class BikeFX : MonoBehaviour
{
    public ParticleEmitter exhaustNormal;

    public ParticleEmitter exhaustWheelie;

    public ParticleEmitter overheatEffect;

    public BikeFX()
    {
    }

    public virtual void Main()
    {
    }
}
