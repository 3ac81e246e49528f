/*
 * Plays the shared wiggle coroutine on this object's transform each time it is enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class WiggleOnEnable : MonoBehaviour
{
    public virtual void OnEnable() => StartCoroutine(GarletecUtils.Wiggle(transform));
}
