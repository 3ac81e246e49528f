using UnityEngine;

[System.Serializable]
public class ColorLerp : MonoBehaviour {
    public Color brightColor;
    public Color darkColor;
    public float cycleTime = 0.5f;
    
    // Private reference to own transform:
    private Transform _transform;

    // Private reference to own box collider:
    private Collider _collider;
    
    private float percent;
    private Color curColor;
    private bool change;
    private float timeStamp;
    private int dir;

    // Colors as set in the inspector
    private Color origDarkColor;
    private Color origBrightColor;
    
    /// <summary>
    /// Awakes the ColorLerp.
    /// </summary>
    public virtual void Awake() {
        origDarkColor = darkColor;
        origBrightColor = brightColor;
        
        // Cache transform
        _transform = transform;

        // Cache box collider
        _collider = collider;
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    public virtual void OnEnable() {
        change = true;
        percent = 0;
        dir = 1;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update() {
        if(change) {
            change = false;
            timeStamp = Time.timeSinceLevelLoad;
        }

        if(dir == 1) {
            percent = MathS.Min((Time.timeSinceLevelLoad - timeStamp) / cycleTime, 1.0f);
            curColor = Color.Lerp(darkColor, brightColor, percent);
            renderer.material.color = curColor;
        } else {
            percent = MathS.Min((Time.timeSinceLevelLoad - timeStamp) / cycleTime, 1.0f);
            curColor = Color.Lerp(brightColor, darkColor, percent);
            renderer.material.color = curColor;
        }
        
        
        if(percent >= 1) {
            change = true;
            percent = 0;
            if(dir == 1)
                dir = 0;
            else
                dir = 1;
        }
    }
}
