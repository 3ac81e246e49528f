/*
 * Scrolls the main texture offset along u, v or both each frame at scrollSpeed, wrapping into the
 * 0 to 1 range.
 */
using System;
using UnityEngine;


[Serializable]
public class AnimatedUv : MonoBehaviour
{
    public float scrollSpeed;

    public bool u;

    public bool v;

    public AnimatedUv() => this.scrollSpeed = 0.5f;

    public virtual void Update()
    {
        // Example: speed 0.5 at 3.2 s gives 1.6 % 1 = 0.6; with neither flag set the offset is
        // never changed.
        float t = Time.timeSinceLevelLoad * this.scrollSpeed % 1;
        if (this.u && this.v)
        {
            this.renderer.material.SetTextureOffset("_MainTex", new Vector2(t, t));
        }
        else if (this.u)
        {
            this.renderer.material.SetTextureOffset("_MainTex", new Vector2(t, 0f));
        }
        else if (this.v)
        {
            this.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, t));
        }
    }

    public virtual void Main()
    {
    }
}
