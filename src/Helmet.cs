/*
 * Drives a helmet knocked off the player. While rotateHelmet is set it spins 360 degrees per
 * second of game time and is destroyed once the player dies. Setting startPhysics makes Update
 * wait until the collider centre falls to y 1. FirstCollision then adds a Rigidbody with a random
 * impulse, torque and impact sound, and FixedUpdate handles later bounces. Restart removes the
 * Rigidbody and resets the layer, collider and flags.
 */
using System;
using UnityEngine;

[Serializable]
public class Helmet : MonoBehaviour
{
public AudioClip[] impactSnd;
private Transform _transform;
private Rigidbody _rigidbody;
private Collider _collider;
private bool allowPhysics;
private float timeToStart;
private AudioSource _audio;
private playerScript plyr;
private bool onGround;
private bool canPlayImpact = true;
private int startLayer;
private int soundIndex;
private float pitch;
private Transform cameraTransform;
public bool startPhysics;
public bool rotateHelmet;
public Renderer helmetRenderer;
public virtual void  Start()
{
	rotateHelmet = true;
	plyr = GlobalState.GetInstance().playerObject;
	_collider.enabled = false;
}
public virtual void  ChangeColor(Color color)
{
	if (helmetRenderer != null)
		helmetRenderer.material.color = color;
}
public virtual void  Update()
{
	if (startPhysics)
	{
		if (_collider.bounds.center.y <= 1)
		{
// OUCK!!
			FirstCollision();
			startPhysics = false;
			_collider.enabled = true;
		}
	}
	if (rotateHelmet)
	{
		if (!(plyr.isAlive))
		{
			Destroy(gameObject);
		}
		float angle = _transform.eulerAngles.y + (360 * GlobalState.deltaTime);
		var angles = _transform.eulerAngles;
		angles.y = angle;
		_transform.eulerAngles = angles;
	}
}
/// <summary>
/// Sideways force is 3 to 8 units and points the other way when the 0 to 99 roll exceeds 50, which
/// is 49 of 100 values. Upward force is 8 to 10 and backward force is 2 to 3.
/// </summary>
public virtual void  FirstCollision()
{
	_collider.isTrigger = false;
	gameObject.layer = 13;
	_rigidbody = (Rigidbody)gameObject.AddComponent(typeof(Rigidbody));
	_rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
	float forceX = UnityEngine.Random.Range(3.0f, 8.0f);
	int oneRight = UnityEngine.Random.Range(0, 100);
	if (oneRight > 50)
	{
		forceX *= -1;
	}
	_rigidbody.AddForce(new Vector3(forceX, UnityEngine.Random.Range(8.0f, 10.0f), UnityEngine.Random.Range(-2.0f, -3.0f)), ForceMode.Impulse);
	_rigidbody.AddTorque(new Vector3((float)UnityEngine.Random.Range(-5, 5), (float)UnityEngine.Random.Range(-5, 5), (float)UnityEngine.Random.Range(-5, 5)), ForceMode.Impulse);
	if (impactSnd.Length > 0)
	{
		soundIndex = UnityEngine.Random.Range(0, impactSnd.Length);
		pitch = UnityEngine.Random.Range(1.0f, 1.5f);
		_audio.pitch = pitch;
		_audio.PlayOneShot(impactSnd[soundIndex]);
	}
	allowPhysics = true;
	// FixedUpdate ignores the next 0.5 seconds of game time.
	timeToStart = GlobalState.time + 0.5f;
}
public virtual void  Restart()
{
	gameObject.layer = startLayer;
	if (_rigidbody)
	{
		Destroy(_rigidbody);
	}
	_collider.enabled = false;
	allowPhysics = false;
	timeToStart = 0;
	canPlayImpact = true;
	onGround = false;
	startPhysics = false;
}
public virtual void  Awake()
{
	_audio = audio;
	_transform = transform;
	_collider = collider;
	// startLayer is kept so Restart can undo the layer change made in FirstCollision.
	startLayer = gameObject.layer;
	_transform.position = Vector3.zero;
	cameraTransform = Camera.main.transform;
}
public virtual void  FixedUpdate()
{
	if (!(allowPhysics))
	{
		return;
	}
// We want to avoid the initial collision
	if (!(GlobalState.time >= timeToStart))
	{
		return;
	}
	soundIndex = UnityEngine.Random.Range(0, impactSnd.Length);
	if (_collider.bounds.center.y <= 1)
	{
// OUCK!!
		if (!(onGround))
		{
// First time we hit the ground, play sound.
			if (canPlayImpact && impactSnd.Length > 0)
			{
				pitch = UnityEngine.Random.Range(1.0f, 1.5f);
				_audio.pitch = pitch;
				_audio.PlayOneShot(impactSnd[soundIndex]);
				canPlayImpact = false;
			}
			onGround = true;
			_rigidbody.AddForce(new Vector3(0, MathS.Abs(_rigidbody.velocity.y * 0.8f), plyr.playerSpeed * 0.15f), ForceMode.Impulse);
			_rigidbody.AddTorque(new Vector3(plyr.playerSpeed * 0.15f, plyr.playerSpeed * 0.15f, plyr.playerSpeed * 0.15f), ForceMode.Impulse);
			timeToStart = GlobalState.time + 0.25f;
		}
		else
		{
			_rigidbody.AddForce(new Vector3(0, 0, plyr.playerSpeed * 0.05f), ForceMode.Impulse);
		}
	}
	else
	{
		// Leaving the ground re-arms the bounce for the next contact, but the impact sound is
		// re-armed only after rising above y 4.
		onGround = false;
// Don't want to play the sound immediate after on ground.
		if (_transform.position.y > 4)
		{
			canPlayImpact = true;
		}
	}
}
}
