using System;
using UnityEngine;

[Serializable]
public class WiggleOnEnable : MonoBehaviour
{
    public WiggleOnEnable()
    {
    }
    public virtual void OnEnable() => StartCoroutine(GarletecUtils.Wiggle(transform));
}
