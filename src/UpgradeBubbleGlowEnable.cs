/*
 * Each time the object is enabled, pulses its uniform scale with smoothstep easing. The scale
 * grows from 2.3 to 5 over about a sixth of a second, then shrinks back toward 2.3 over about a
 * third of a second.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class UpgradeBubbleGlowEnable : MonoBehaviour
{
    public virtual void OnEnable() => StartCoroutine(Animate());
    public virtual IEnumerator Animate()
    {
        Transform _transform = transform;
        float startScale = 2.3f;
        float endScale = 5f;
        float scale = _transform.localScale.x;
        float t = 0f;
        while (t <= 1f)
        {
            scale = Mathf.SmoothStep(startScale, endScale, t);
            _transform.localScale = GarletecUtils.FloatToVector3(scale);
            // Time-based steps make the grow phase last about 1/6 s regardless of frame rate.
            t += Time.deltaTime * 6f;
            yield return null;
        }
        // The loops stop once t passes 1 without a final assignment, so the last scale is close to
        // 2.3 but not exactly 2.3.
        t = 0f;
        while (t <= 1f)
        {
            scale = Mathf.SmoothStep(endScale, startScale, t);
            _transform.localScale = GarletecUtils.FloatToVector3(scale);
            t += Time.deltaTime * 3f;
            yield return null;
        }
    }
}
