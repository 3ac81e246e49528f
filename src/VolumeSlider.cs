/*
 * Drives a volume slider lying between two end transforms. A touch is projected into world space,
 * converted to a 0–1 fraction of the distance from leftSide toward rightSide, saved to PlayerPrefs
 * as VolumePercent and applied to AudioListener.volume. RefreshSlider reads the saved value back
 * to place the marker and pick its on or off material. The marker is drawn enlarged while a finger
 * is down.
 */
using System;
using UnityEngine;

[Serializable]
public class VolumeSlider : MonoBehaviour
{
    public Transform leftSide;
    public Transform rightSide;
    public Transform marker;
    public Material markerOnMaterial;
    public Material markerOffMaterial;
    public Vector3 markerScale;
    /// <summary>
    /// Screen Y captured on finger down, so later drags only change the horizontal position.
    /// </summary>
    private float screenY;
    public virtual void Start()
    {
        // Stores the unenlarged scale so OnFingerUp can restore it.
        markerScale = marker.localScale;
        RefreshSlider();
    }
    public virtual void SetVolumePref(float percent)
    {
        PlayerPrefs.SetFloat("VolumePercent", percent);
        AudioListener.volume = percent;
        RefreshSlider();
    }
    public virtual void RestoreOptionsDefaults() => SetVolumePref(1f);
    public virtual void OnFingerDrag(Vector2 touchPos)
    {
        touchPos.y = screenY;
        marker.localScale = markerScale * 1.5f;
        // Casting from leftSide backward onto the camera plane gives the slider's depth in front
        // of the camera, which is used as the z for ScreenToWorldPoint so the touch lands at
        // slider depth.
        Ray ray = new Ray(leftSide.position, -Camera.main.transform.forward);
        Plane plane = new Plane(Camera.main.transform.forward, Camera.main.transform.position);
        float distance;
        plane.Raycast(ray, out distance);
        Vector3 touchWorld = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, distance));
        Vector3 sliderVector = rightSide.position - leftSide.position;
        touchWorld -= leftSide.position;
        // A touch left of leftSide in world x sets volume to zero.
        if (!(touchWorld.x >= 0)) SetVolumePref(0f);
        else
        {
            // Fraction is distance from leftSide over slider length, e.g. a touch halfway along
            // gives 0.5.
            float percent = MathS.Clamp01(touchWorld.magnitude / sliderVector.magnitude);
            // Snaps values within 2.5% of either end to exactly 0 or 1, so both ends can be
            // reached by touch.
            if (!(percent >= 0.025f)) percent = 0f;
            if (!(percent <= 0.975f)) percent = 1f;
            SetVolumePref(percent);
        }
    }
    public virtual void OnFingerDown(Vector2 touchPos)
    {
        screenY = touchPos.y;
        OnFingerDrag(touchPos);
    }
    public virtual void OnFingerUp() => marker.localScale = markerScale;
    public virtual void OnFingerUpButOut() => OnFingerUp();
    public virtual void RefreshSlider()
    {
        Vector3 sliderVector = rightSide.position - leftSide.position;
        float percent = PlayerPrefs.GetFloat("VolumePercent", 1f);
        // Zero volume shows the off material.
        if (!(percent > 0)) marker.renderer.material = markerOffMaterial;
        else marker.renderer.material = markerOnMaterial;
        // Places the marker linearly along the slider, e.g. 0.25 sits a quarter of the way from
        // leftSide.
        marker.position = leftSide.position + sliderVector * percent;
    }
}
