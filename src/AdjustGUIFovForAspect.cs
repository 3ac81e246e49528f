/*
 * Fits the attached camera to the screen shape once, in Awake, using the ratio from
 * GarletecUtils.GetPortraitAspectRatio. On tall screens, menu and character-select cameras get a
 * shorter viewport centred vertically. On wide screens, character-select cameras get a narrower
 * viewport centred horizontally. Every other case picks a field of view by aspect band and, for
 * the game camera, adds an offset to the parent transform's pose.
 */
using System;
using UnityEngine;


[Serializable]
public class AdjustGUIFovForAspect : MonoBehaviour
{
    public bool gameCamera;

    public bool menuUICamera;

    public bool charSelectUI;

    public virtual void Awake()
    {
        // Awake runs even when the component is disabled, so this check stops a disabled instance
        // from changing the camera; enabling it later does not apply the fit.
        if (!((Behaviour) this).enabled)
        {
            return;
        }
        float portraitAspectRatio = GarletecUtils.GetPortraitAspectRatio();
        float longSide = 0f;
        float shortSide = 0f;
        // The long and short sides are taken the same way whatever the orientation, so the
        // comparisons below hold in portrait and in landscape.
        if ((float) Screen.width > (float) Screen.height)
        {
            longSide = Screen.width;
            shortSide = Screen.height;
        }
        else
        {
            longSide = Screen.height;
            shortSide = Screen.width;
        }
        // The branches are tried in order. A ratio above 1.5 on a menu or character-select camera
        // is handled here before any field-of-view band is checked.
        if (!(portraitAspectRatio <= 1.5f) && (this.charSelectUI || this.menuUICamera))
        {
            // The height becomes 1.5 times the viewport's right edge, and the leftover is split
            // evenly above and below. Example: 640x1136 with a full-width viewport gives height
            // 960 and a difference of 176, so y moves up by 88.
            float newHeight = this.camera.pixelRect.xMax * 1.5f;
            float heightDiff = longSide - newHeight;
            Rect rect = this.camera.pixelRect;
            rect.height = newHeight;
            this.camera.pixelRect = rect;
            rect = this.camera.pixelRect;
            rect.y = rect.y + heightDiff * 0.5f;
            this.camera.pixelRect = rect;
        }
        else if (!(portraitAspectRatio >= 1.5f) && this.charSelectUI)
        {
            // The width becomes the viewport's top edge divided by 1.5. Example: 768x1024 gives a
            // width of about 682.7 and a difference of about 85.3, so x moves right by about 42.7.
            float newWidth = this.camera.pixelRect.yMax / 1.5f;
            float widthDiff = shortSide - newWidth;
            Rect rect = this.camera.pixelRect;
            rect.width = newWidth;
            this.camera.pixelRect = rect;
            rect = this.camera.pixelRect;
            rect.x = rect.x + widthDiff * 0.5f;
            this.camera.pixelRect = rect;
        }
        else if (!(portraitAspectRatio <= 1.77f))
        {
            this.camera.fieldOfView = 67.66f;
            // The offsets are added to the parent's current pose rather than replacing it.
            if (this.gameCamera)
            {
                this.camera.transform.parent.localEulerAngles = this.camera.transform.parent.localEulerAngles + new Vector3(3.9f, 0f, 0f);
            }
        }
        else if (!(portraitAspectRatio <= 1.503f))
        {
            // Screens from just above 1.503 up to 1.77 use a 65.1 field of view; the game camera's
            // parent is also lowered, moved back and tilted 2.45 degrees.
            Debug.Log("aspect = " + portraitAspectRatio);
            this.camera.fieldOfView = 65.1f;
            if (this.gameCamera)
            {
                this.camera.transform.parent.localPosition = this.camera.transform.parent.localPosition + new Vector3(0f, -0.1446f, -0.123f);
                this.camera.transform.parent.localEulerAngles = this.camera.transform.parent.localEulerAngles + new Vector3(2.45f, 0f, 0f);
            }
        }
        else
        {
            this.camera.fieldOfView = 60;
            // Ratios up to 1.503 fall through to the standard 60 field of view.
            if (this.gameCamera)
            {
                this.camera.transform.parent.localEulerAngles = this.camera.transform.parent.localEulerAngles + new Vector3(0f, 0f, 0f);
            }
        }
    }

    public virtual void Main()
    {
    }
}
