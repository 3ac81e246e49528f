/*
 * Adds procedural motion to a transform. Awake can apply a random one-time offset to local
 * rotation and position, then records the resulting scale and rotation. Each frame moves it by a
 * world velocity and adds spin. It can also apply a sine stretch or a sine wobble around the
 * recorded rotation, and finally pin the world X angle.
 */
using UnityEngine;

public class TransformFX : MonoBehaviour
{
    public bool randomizePosition;
    public Vector3 positionRange = new Vector3(0,0,0);
    public bool randomizeRotation;
    public Vector3 rotationRange = new Vector3(0,0,360);
    public Vector3 velocity;
    public Vector3 spin;
    public bool wobble;
    public Vector3 wobbleAmount = new Vector3(0,0,20);
    public float wobbleSpeed = 1;
    public bool uniformStretch;
    public float uniformStretchAmount = 0;
    public float uniformStretchSpeed;
    public bool lockEulerX;
    
    Transform _transform;
    Vector3 initialScale;
    Vector3 initialRot;
    float initialEulerX;
    
    public void Awake()
    {
        _transform = transform;
        
        if(randomizeRotation)
        {
            // Each axis is drawn from minus to plus its range, so a range of 360 spans a full turn
            // either way.
            Vector3 rot = new Vector3(Random.Range(-rotationRange.x, rotationRange.x), Random.Range(-rotationRange.y, rotationRange.y), Random.Range(-rotationRange.z, rotationRange.z));
            _transform.localEulerAngles += rot;
        }
        
        if(randomizePosition)
        {
            Vector3 pos = new Vector3(Random.Range(-positionRange.x, positionRange.x), Random.Range(-positionRange.y, positionRange.y), Random.Range(-positionRange.z, positionRange.z));
            _transform.localPosition += pos;
        }
        
        initialScale = _transform.localScale;
        // Captured after the random offset, so wobble swings around the randomized rotation.
        initialRot = _transform.localEulerAngles;
        initialEulerX = initialRot.x;
    }
    
    public void Update()
    {
        _transform.position += velocity * Time.deltaTime;
        _transform.localEulerAngles += spin * Time.deltaTime;
        
        if(uniformStretch)
        {
            // Speed 1 gives a two-second period. An amount of 0.1 then scales the object between
            // 0.9 and 1.1 of its initial size.
            float stretch = 1 + Mathf.Sin(Time.timeSinceLevelLoad * uniformStretchSpeed * Mathf.PI) * uniformStretchAmount;
            _transform.localScale = new Vector3(initialScale.x * stretch, initialScale.y * stretch, initialScale.z * stretch);
        }
        
        if(wobble)
        {
            float wobbleLerp = Mathf.Sin(Time.timeSinceLevelLoad * wobbleSpeed * Mathf.PI);
            // Overwrites the rotation outright, so spin added above has no lasting effect while
            // wobble is on.
            _transform.localEulerAngles = new Vector3(initialRot.x + wobbleAmount.x * wobbleLerp, initialRot.y + wobbleAmount.y * wobbleLerp, initialRot.z + wobbleAmount.z * wobbleLerp);
        }
        
        if(lockEulerX)
        {
            // Runs last so the pinned world X angle wins over spin and wobble.
            _transform.eulerAngles = new Vector3(initialEulerX, _transform.eulerAngles.y, _transform.eulerAngles.z);
        }
    }
}
