/*
 * Flies a pooled missile toward a target point, spinning it as it goes. Once it is at or below
 * height 1 it explodes: it leaves a road stamp with a trigger collider and sound, shakes the
 * player camera, hides itself, and deactivates after a second. Restart readies it for reuse;
 * curMissile must be set before Restart or Explode runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MissileScript : MonoBehaviour
{
    [HideInInspector]
	public Vector3 target;
    Transform _transform;
	
    public float speed = 0f;
	
	[HideInInspector]
	public Missile curMissile;
	
	bool exploded = false;
	
	public Renderer[] missileRenderers;
	
	GlobalState globalState;
	
	public virtual void Restart()
	{
		exploded = false;
		curMissile.effect.Play();
		for (var i = 0; i < missileRenderers.Length; i++)
			missileRenderers[i].enabled = true;
	}

    public virtual void Start()
    {
        _transform = transform;
        globalState = GlobalState.GetInstance();
    }

	public virtual void Update ()
	{
		if (exploded)
			return;
		
		// Moves speed units per second by the game's own clock, GlobalState.deltaTime, and never
		// overshoots the target.
		_transform.position = Vector3.MoveTowards(_transform.position, target, speed * GlobalState.deltaTime);
		
		// Spin rate grows with speed: at speed 10 the missile turns 150 degrees a second around Z.
		var missileAngle = _transform.localEulerAngles.z + 15 * speed * GlobalState.deltaTime;
        var eulerAngles = _transform.localEulerAngles;
        eulerAngles.z = missileAngle;
		_transform.localEulerAngles = eulerAngles;
		
		if (_transform.position.y <= 1)
			StartCoroutine(Explode());
	}

    public virtual IEnumerator Explode()
    {
        // A coroutine runs up to its first yield straight away, so this flag is set before the
        // next Update and Explode starts only once.
        exploded = true;
		// The stamp is put on the road (y 0) directly below the missile.
		curMissile.roadStamp.transform.position = new Vector3(_transform.position.x, 0,_transform.position.z);
		curMissile.roadStamp.SetActive(true);
		curMissile.roadStamp.audio.Play();
		curMissile.roadStampCollider.isTrigger = true;
		curMissile.effect.Stop(false);
		
        // shake the camera with a small impact
        globalState.playerObject.CameraShake(new Vector3(-0.1f, 0.1f, 0), Vector3.zero, 0.5f);
		
		for (var i = 0; i < missileRenderers.Length; i++)
			missileRenderers[i].enabled = false;
		
		// The wait lets the stamp sound and effect play out before the object is deactivated for
		// reuse.
		yield return new WaitForSeconds(1.0f);
		
		gameObject.SetActive(false);
    }

}
