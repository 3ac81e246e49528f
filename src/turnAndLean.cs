using UnityEngine;

/// <summary>
/// Turns and leans the object it sits on (the player's bike, a car) by its sideways speed, and raises
/// the front to a target pitch for wheelies. A sharp turn plays a tyre screech unless noScreechSound is
/// set. curAngles holds pitch (x), yaw (y) and lean (z) in degrees; curPitch is the engine sound pitch
/// that BikeState writes, used for the screech. ff makes the next update start fresh, without smoothing
/// and without counting the jump since the last position as speed.
/// </summary>
[System.Serializable]
public class turnAndLean : MonoBehaviour
{
	public Transform model;
	public float yawPerSpeed = 1.5f;
	public float leanPerSpeed = 2.5f;
	public float maxYaw = 20f;
	public float maxLean = 30f;
	public float turnRate = 8f;
	public float pitchRate = 6f;
	public float wheeliePitchRate = 3f;
	public float screechSpeed = 12f;
	public AudioSource screechSource;
	public AudioClip screechSound;
	public AudioClip witchScreechSound;

	[HideInInspector]
	public Vector3 curAngles;
	[HideInInspector]
	public float curPitch = 1f;
	[HideInInspector]
	public bool ff = true;
	[HideInInspector]
	public bool noScreechSound;

	private float targetPitch;
	private bool inWheelie;
	private float lastX;
	private AudioClip curScreechSound;

	public virtual void Awake()
	{
		curScreechSound = screechSound;
	}

	public virtual void Restart()
	{
		curAngles = Vector3.zero;
		targetPitch = 0f;
		inWheelie = false;
		ff = true;
		Apply();
	}

	public virtual void SetTargetPitch(float pitch)
	{
		targetPitch = pitch;
	}

	public virtual void OnWheelie()
	{
		inWheelie = true;
	}

	public virtual void WheelieOff()
	{
		inWheelie = false;
	}

	public virtual void SetWitchScreechSound()
	{
		curScreechSound = witchScreechSound;
	}

	public virtual void SetNormalScreechSound()
	{
		curScreechSound = screechSound;
	}

	public virtual void Update()
	{
		float dt = Time.deltaTime;
		float x = transform.position.x;
		float sideSpeed = (ff || dt <= 0f) ? 0f : (x - lastX) / dt;
		lastX = x;

		float turnLerp = ff ? 1f : MathS.Clamp01(turnRate * dt);
		float pitchLerp = ff ? 1f : MathS.Clamp01((inWheelie ? wheeliePitchRate : pitchRate) * dt);
		curAngles.x = MathS.Lerp(curAngles.x, -targetPitch, pitchLerp);
		curAngles.y = MathS.Lerp(curAngles.y, MathS.Clamp(sideSpeed * yawPerSpeed, -maxYaw, maxYaw), turnLerp);
		curAngles.z = MathS.Lerp(curAngles.z, MathS.Clamp(-sideSpeed * leanPerSpeed, -maxLean, maxLean), turnLerp);
		ff = false;
		Apply();

		if (!noScreechSound && screechSource != null && curScreechSound != null
			&& MathS.Abs(sideSpeed) > screechSpeed && !screechSource.isPlaying)
		{
			screechSource.pitch = curPitch;
			screechSource.PlayOneShot(curScreechSound);
		}
	}

	private void Apply()
	{
		(model != null ? model : transform).localEulerAngles = curAngles;
	}
}
