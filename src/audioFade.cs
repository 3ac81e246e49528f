/*
 * Fades the attached AudioSource volume linearly toward a target with coroutines. VolUp and
 * VolDown set opposite flags, so starting one makes a running fade in the other direction exit on
 * its next frame. Start sets full volume.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class audioFade : MonoBehaviour
{
    public float fadeTime;
    private float percent;
    private bool volumeDown;
    private bool volumeUp;
    private float curVolume;
    public virtual void Start() => this.audio.volume = 1f;
    public virtual IEnumerator VolUp(float amount)
    {
        float startTime = Time.timeSinceLevelLoad;
        volumeUp = true;
        volumeDown = false;
        curVolume = this.audio.volume;
        // If the volume is already at or above the target, returns without changing it.
        if (!(curVolume < amount)) yield break;
        while (this.audio.volume < amount)
        {
            // A newer VolDown has started, so this fade stops at its current level.
            if (volumeDown) yield break;
            // Volume rises by elapsed time over fadeTime, capped at the gap. For example, with
            // fadeTime 2, going from 0.2 to 0.8 takes about 1.2 s.
            percent = MathS.Min((Time.timeSinceLevelLoad - startTime) / fadeTime, amount - curVolume);
            this.audio.volume = curVolume + percent;
            if (!(this.audio.volume < amount))
            {
                break;
            }
            yield return null;
        }
        volumeUp = false;
        // Snaps to the exact target after the loop ends.
        this.audio.volume = amount;
    }
    public virtual IEnumerator VolDown(float amount)
    {
        float startTime = Time.timeSinceLevelLoad;
        volumeDown = true;
        volumeUp = false;
        curVolume = this.audio.volume;
        if (!(curVolume > amount)) yield break;
        while (this.audio.volume > amount)
        {
            // A newer VolUp has started, so this fade stops at its current level.
            if (volumeUp) yield break;
            // Mirror of VolUp, with the drop capped at curVolume minus amount so the volume never
            // goes below the target.
            percent = MathS.Min((Time.timeSinceLevelLoad - startTime) / fadeTime, curVolume - amount);
            this.audio.volume = curVolume - percent;
            if (!(this.audio.volume > amount))
            {
                break;
            }
            yield return null;
        }
        volumeDown = false;
        this.audio.volume = amount;
    }
}
