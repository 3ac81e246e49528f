/*
 * Keeps a shadow plane flat at its starting world height under its parent. It follows the parent's
 * position and yaw but not its pitch or roll, can be recentred in z on the parent's renderer, and
 * can fade with pitch. Awake fixes the height and local offset, and Update reapplies them every
 * frame.
 */
using System;
using UnityEngine;
[Serializable]
public class ShadowPlane : MonoBehaviour
{
	private Vector3 localPos;

	private float ypos;

	private Transform _transform;

	private Renderer _renderer;

	private Transform parentTransform;

	private Renderer parentRenderer;

	public bool setAlpha;

	public float alpha;

	public float alphaWithPitchFactor;

	public bool recenterZ;

	public ShadowPlane()
	{
		alpha = 1f;
	}

	public virtual void Awake()
	{
		_transform = base.transform;
		_renderer = base.renderer;
		parentTransform = _transform.parent;
		parentRenderer = parentTransform.renderer;
		ypos = _transform.position.y;
		if (recenterZ)
		{
			_transform.position = parentTransform.renderer.bounds.center;
		}
		Vector3 position = _transform.position;
		position.y = ypos;
		_transform.position = position;
		localPos = _transform.localPosition;
		if (setAlpha)
		{
			Color color = _renderer.material.color;
			color.a = alpha;
			_renderer.material.color = color;
		}
	}

	public virtual void Update()
	{
		// The saved offset is restored first, then z and y are overridden in world space, so
		// parent tilt does not lift or sink the shadow.
		_transform.localPosition = localPos;
		if (recenterZ)
		{
			float z = parentTransform.renderer.bounds.center.z;
			Vector3 position = _transform.position;
			position.z = z;
			_transform.position = position;
		}
		_transform.eulerAngles = new Vector3(270f, parentTransform.eulerAngles.y, 0f);
		Vector3 position2 = _transform.position;
		position2.y = ypos;
		_transform.position = position2;
		if (setAlpha)
		{
			// DeltaAngle gives pitch in -180..180: alpha 0.6, pitch 330° (that is, -30) and factor
			// 0.6 give 0.6 - 0.2 = 0.4.
			float a = alpha + Mathf.DeltaAngle(0f, parentTransform.eulerAngles.x) / 90f * alphaWithPitchFactor;
			Color color = _renderer.material.color;
			color.a = a;
			_renderer.material.color = color;
		}
	}

	public virtual void Main()
	{
	}
}
