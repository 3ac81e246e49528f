/*
 * Pulses the object's local scale back and forth between its Awake scale and scaleTo at speed
 * units per second; nothing is rotated. OnEnable restarts the pulse from the original scale.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class RotateScript : MonoBehaviour
{
	public float speed = 1f;
	
	public Vector3 scaleTo = Vector3.zero;
	
	private Transform _transform;
	
	private Vector3 startScale;
	
	private int dir;
	
	public virtual void  Awake()
	{
		_transform = transform;
		startScale = _transform.localScale;
	}
	
	public virtual void  Update()
	{
		if ((dir == 0))
		{
			_transform.localScale = Vector3.MoveTowards(_transform.localScale, scaleTo, Time.deltaTime * speed);
			// Only x is compared, so the turn happens when x reaches the target. The whole vector
			// is then snapped to that target.
			if ((!(transform.localScale.x > scaleTo.x)))
			{
				dir = 1;
				transform.localScale = scaleTo;
			}
		}
		else
		{
			_transform.localScale = Vector3.MoveTowards(_transform.localScale, startScale, Time.deltaTime * speed);
			if ((!(transform.localScale.x < startScale.x)))
			{
				transform.localScale = startScale;
				dir = 0;
			}
		}
	}
	
	public virtual void  OnEnable()
	{
		_transform.localScale = startScale;
		dir = 0;
	}
	public RotateScript() {
		this.speed = 1;
		this.scaleTo = Vector3.zero;
	}
}
