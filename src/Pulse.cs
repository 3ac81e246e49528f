/*
 * Pulses the object's scale around its Awake-time size, multiplying each axis by offset +
 * sin(t·speed·π)·amplitude/2. With the defaults the factor swings between 0.9875 and 1.0125,
 * completing a cycle every 2/speed seconds.
 */
using UnityEngine;

[System.Serializable]
public class Pulse : MonoBehaviour
{
	public float speed = 3.0f;
	public float amplitude = 0.025f;
	public Transform _transform;
	
	public float startTime;
	
	public Vector3 startScale;
	public float offset = 1.0f;
	
	public virtual void Awake()
	{
		_transform = transform;
		startScale = _transform.localScale;
	}
	
	public virtual void OnEnable()
	{
		startTime = Time.timeSinceLevelLoad;
	}
	
	public virtual void Update()
	{
		var curScale = offset + Mathf.Sin(Time.timeSinceLevelLoad * speed * Mathf.PI) * 0.5f * amplitude;
		var newScale = new Vector3(curScale * startScale.x, 
	                               curScale * startScale.y, 
	                               curScale * startScale.z);
		_transform.localScale = newScale;
	}
}
