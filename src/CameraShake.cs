/*
 * Serializable data holders for camera effects: shake settings (offset magnitudes, ranges,
 * duration), the timing and current offsets of a running shake, and a zoom's start/end values and
 * timing.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraShakeParams
{
	public float posMagnitude;
	public Vector3 positionRange = new Vector3(0.1f,0.1f);
	public float angleMagnitude;
	public Vector3 angleRange;
	public float duration = 1;
}

[Serializable]
public class CameraShakeState
{
	public CameraShakeParams @params;
	public float startTime;
	public float endTime;
	public Vector3 posOffset;
	public Vector3 angleOffset;
}

[Serializable]
public class CameraZoomState
{
	public float startValue;
	public float endValue;
	public float duration = 1;
	public float startTime;
	public float endTime;
}
