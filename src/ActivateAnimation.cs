/*
 * Plays the "Driving" clip on this object's Animation whenever the object is enabled and stops it
 * when disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class ActivateAnimation : MonoBehaviour
{
    public ActivateAnimation()
    {
    }

    public virtual void OnEnable() => this.animation.Play("Driving");

    public virtual void OnDisable() => this.animation.Stop();

    public virtual void Main()
    {
    }
}
