/*
 * Rotates this needle to match the player's speed and fades both this object's material and the
 * speedo's material in or out over one second. SetMaxSpeed must run before SetSpeedoNeedle,
 * because the angle is speed divided by maxSpeed. The fade calls only set a direction flag and a
 * start time, and Update then moves the shared alpha toward its target each frame.
 */
using UnityEngine;

[System.Serializable]
public class SpeedoNeedle : MonoBehaviour
{
    public GameObject speedo;

    [HideInInspector]
    public float maxSpeed;    
    
    /// <summary>
    /// This is the current alpha of both materials. It is shared by the fade-up and fade-down
    /// passes.
    /// </summary>
    private float percent;
    private bool fadeUp;
    private bool fadeDown;
    private float timeStamp;
    private float curNeedlePercent;

    /// <summary>
    /// Only stops any running fade. The alpha stays wherever it was.
    /// </summary>
    public virtual void Restart()
    {
        fadeUp = false;
        fadeDown = false;
    }

    // Updates the needle to the current speed
    public virtual void SetSpeedoNeedle(float playerSpeed)
    {
        // If maxSpeed is still zero, this gives infinity or NaN.
        curNeedlePercent = playerSpeed / maxSpeed;

        // Maps 0..1 onto -140..140 degrees. For example, half speed gives 0 and full speed gives
        // 140. The value is not clamped, so 1.2 gives 196.
        float z = 280f * curNeedlePercent - 140f;
        // The angles are read first and written back, so the x and y rotation are kept.
        Vector3 eulers = transform.localEulerAngles;
        eulers.z = z;
        transform.localEulerAngles = eulers;
    }

    //# Sets the MaxSpeed for the HUD
    public virtual void SetMaxSpeed(float curMaxSpeed)
    {
        maxSpeed = curMaxSpeed;
    }

    // The calls are made from touch control. This is to turn on and off the speedo when
    // someone enters and exits touch control.
    public virtual void FadeUpSpeedo()
    {
        fadeUp = true;
        fadeDown = false;
        timeStamp = GlobalState.time - percent;
    }

    // The calls are made from touch control. This is to turn on and off the speedo when
    // someone enters and exits touch control.
    public virtual void FadeDownSpeedo()
    {
        fadeDown = true;
        fadeUp = false;
        timeStamp = GlobalState.time - (1f - percent);
    }
    
    public virtual void Update()
    {
        if (fadeUp && (percent < 1f))
        {
            // Elapsed time over a one-second fade, counted from the alpha the fade started at. For
            // example, 0.5 s after FadeUpSpeedo from 0 the alpha is 0.5.
            percent = Mathf.Min((GlobalState.time - timeStamp) / 1f, 1f);
            // fade speedo
            Color speedoColor = speedo.renderer.material.color;
            speedoColor.a = percent;
            speedo.renderer.material.color = speedoColor;
            // fade needle
            Color needleColor = renderer.material.color;
            needleColor.a = percent;
            renderer.material.color = needleColor;
        }
        else if (fadeUp)
        {
            fadeUp = false;
        }

        if (fadeDown && (percent > 0f))
        {
            // Counts down from the alpha the fade-up reached. For example, 0.25 s after a fade-down
            // from 1 gives 0.75.
            percent = 1f - Mathf.Min((GlobalState.time - timeStamp) / 1f, 1f);
            // fade speedo
            Color speedoColor = speedo.renderer.material.color;
            speedoColor.a = percent;
            speedo.renderer.material.color = speedoColor;
            // fade needle
            Color needleColor = renderer.material.color;
            needleColor.a = percent;
            renderer.material.color = needleColor;
        }
        else if (fadeDown)
        {
            fadeDown = false;
        }
    }
}
