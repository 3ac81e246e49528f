/*
 * At start, applies the saved "VolumePercent" preference to the global listener volume, defaulting
 * to full volume (1).
 */
using System;
using UnityEngine;

[Serializable]
public class AudioOnOff : MonoBehaviour
{
    public AudioOnOff()
    {
    }

    public virtual void Start()
    {
        AudioListener.volume = PlayerPrefs.GetFloat("VolumePercent", 1f);
    }

    public virtual void Main()
    {
    }
}
