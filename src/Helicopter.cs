/*
 * Runs a helicopter chase event. StartHelicopter picks the next difficulty, starts chase music,
 * places the helicopter 5 units past its resting z and enters FlyIn. Update then drives FlyIn to
 * Attack to FlyAway while tracking the player's x. During Attack it fires missiles from a pool of
 * 15 prebuilt missile and road-stamp pairs until outTime passes or the player dies, and
 * EndHelicopter starts the exit. Restart deactivates the pool and resets state and difficulty.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-level tuning: seconds between shots and the speed handed to each missile.
/// </summary>
[Serializable]
public class HelicopterDifficulty
{
public float timeBetweenShots;
public float missileSpeed;
}
/// <summary>
/// Pooled pair of a missile and its road stamp, with the stamp's cached collider and the missile's
/// particle effect.
/// </summary>
[Serializable]
public class Missile
{
public GameObject missileObj;
public GameObject roadStamp;
public Collider roadStampCollider;
public ParticleSystem effect;
public Missile(GameObject _missileObj, GameObject _roadStamp, Collider _roadStampCollider, ParticleSystem _effect)
{
	missileObj = _missileObj;
	roadStamp = _roadStamp;
	roadStampCollider = _roadStampCollider;
	effect = _effect;
}
}
[Serializable]
public class Helicopter : MonoBehaviour
{
[HideInInspector()]
public HelicopterState state;
public AudioClip fireMissileSound;
public AudioClip[] fireWhenReady;
public AudioClip[] outOfAmmo;
public AudioClip chaseMusic;
public AudioClip missionAccomplished;
public float bladeSpeed;
public Transform blades;
public float outTime;
public GameObject helicopterObj;
private Vector3 outPos;
public playerScript player;
private float helicopterLerpTime;
private float helicopterOutTime;
private float smoothFactor;
public AudioClip helicopterStartSound;
public AudioClip helicopterEndSound;
private float nextFireTime;
public GameObject missileObj;
public GameObject roadStamp;
private Missile[] missilePool;
public AudioSource audioSource;
[HideInInspector()]
public int nextDifficulty;
private HelicopterDifficulty curDifficulty;
public HelicopterDifficulty[] difficultyLevels;
public Helicopter()
{
	bladeSpeed = 1000;
	outTime = 15.0f;
}
/// <summary>
/// Builds the pool once, instantiating each object far off at (1000,1000,1000) and deactivating it.
/// It then calls Restart, so outPos captures the helicopter's placed position.
/// </summary>
public virtual void  Awake()
{
	player = GlobalState.GetInstance().playerObject;

	missilePool = new Missile[15];
	for (int i = 0; i < missilePool.Length; i++)
	{
		var newMissile = Instantiate(missileObj, new Vector3(1000,1000,1000), Quaternion.identity) as GameObject;
		var newStamp = Instantiate(roadStamp, new Vector3(1000,1000,1000), Quaternion.identity) as GameObject;
		var missileEffect = newMissile.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
		var stampCollider = newStamp.GetComponentInChildren(typeof(Collider)) as Collider;
		newMissile.SetActive(false);
		newStamp.SetActive(false);
		missilePool[i] = new Missile(newMissile, newStamp, stampCollider, missileEffect);

	}
	Restart();
}
public virtual void  OnDestroy()
{
	for (int i = 0; i < missilePool.Length; i++)
	{
		Destroy(missilePool[i].missileObj);
		Destroy(missilePool[i].roadStamp);
	}
}
public virtual void  Restart()
{
	for (int i = 0; i < missilePool.Length; i++)
	{
		if ((missilePool[i].missileObj.activeSelf))
		{
			missilePool[i].missileObj.SetActive(false);
		}
		if ((missilePool[i].roadStamp.activeSelf))
		{
			missilePool[i].roadStamp.SetActive(false);
		}
	}
	nextDifficulty = 0;
	outPos = helicopterObj.transform.position;
	state = HelicopterState.Inactive;
	helicopterObj.SetActive(false);
}
public virtual void  Start()
{
}
/// <summary>
/// A slot counts as free only when both its missile and its stamp are inactive, so null comes back
/// when all 15 are in use.
/// </summary>
public virtual Missile GetMissile()
{
// Returns a missile from the missile pool that is available
	for (int i = 0; i < missilePool.Length; i++)
	{
		if (
			(missilePool[i].missileObj.activeSelf) ||
				(missilePool[i].roadStamp.activeSelf)
		)
		{
			continue;
		}
		return missilePool[i];
	}
	Debug.LogWarning("ran out of missiles in missile pool");
	return null;
}
public virtual void  EndHelicopter()
{
	// The guard keeps the exit sounds and music fade from repeating while already leaving. The
	// voice clip depends on whether the player survived.
	if (state == HelicopterState.FlyAway)
	{
		return;
	}
	audioSource.loop = false;
	audioSource.PlayOneShot(helicopterEndSound);
	Music.GetInstance().FadeOut();
	state = HelicopterState.FlyAway;
	if (!(player.isAlive))
	{
		audioSource.PlayOneShot(missionAccomplished);
	}
	else
	{
		GarletecUtils.PlayRandomSound(audioSource, outOfAmmo, true);
	}
}
public virtual void  Update()
{
	if (state == HelicopterState.Inactive)
	{
		return;
	}
	// Blades spin bladeSpeed degrees per second of game time, so they stop while GlobalState is
	// frozen.
	float bladeAngle = blades.localEulerAngles.z + (bladeSpeed * GlobalState.deltaTime);
	blades.localEulerAngles = new Vector3(blades.localEulerAngles.x, blades.localEulerAngles.y, bladeAngle);
	var curState = state;
	if (curState == HelicopterState.Inactive)
	{
		return;
	}
	else if (curState == HelicopterState.FlyIn)
	{
		float x = MathS.SmoothStep(helicopterObj.transform.position.x, player._transform.position.x, 8 * GlobalState.deltaTime);
		var pos = helicopterObj.transform.position;
		pos.x = x;
		helicopterObj.transform.position = pos;
		// lerpPct rises from 0 to 1 over the 4 seconds before helicopterLerpTime. Two seconds in
		// it is 0.5, and z sits halfway from outPos.z + 5 to outPos.z.
		var lerpPct = (1.0f - Mathf.Clamp01((helicopterLerpTime - GlobalState.time) / 4.0f));
		float z = Mathf.Lerp(outPos.z + 5, outPos.z, lerpPct);
		var lerpPos = helicopterObj.transform.position;
		lerpPos.z = z;
		helicopterObj.transform.position = lerpPos;
		if (lerpPct >= 1.0f)
		{
			GarletecUtils.PlayRandomSound(audioSource, fireWhenReady, true);
			// Arrival switches to Attack and schedules the first shot 2.5 seconds later.
			state = HelicopterState.Attack;
			nextFireTime = GlobalState.time + 2.5f;
		}
	}
	else if (curState == HelicopterState.Attack)
	{
		float x = MathS.SmoothStep(helicopterObj.transform.position.x, player._transform.position.x, 8 * GlobalState.deltaTime);
		var pos = helicopterObj.transform.position;
		pos.x = x;
		helicopterObj.transform.position = pos;
		// Attack ends when the player dies or the clock reaches helicopterOutTime, which is the
		// start time plus outTime (15 by default).
		if ((!(player.isAlive)) || (
			!(GlobalState.time < helicopterOutTime)))
		{
			EndHelicopter();
		}
		else
		{
			if (GlobalState.time >= nextFireTime)
			{
				FireMissile();
				// The next shot is scheduled even when FireMissile found no free missile, so an
				// empty pool only skips a shot.
				nextFireTime = GlobalState.time + curDifficulty.timeBetweenShots;
			}
		}
	}
	else if (curState == HelicopterState.FlyAway)
	{
		float z = helicopterObj.transform.position.z - (smoothFactor * GlobalState.deltaTime);
		var pos = helicopterObj.transform.position;
		pos.z = z;
		helicopterObj.transform.position = pos;
		// Retreat speed grows by 0.3 per frame up to about 15 units per second; the object is
		// hidden once z passes -50.
		if (smoothFactor < 15)
		{
			smoothFactor += 0.3f;
		}
		if (helicopterObj.transform.position.z < -50)
		{
			helicopterObj.SetActive(false);
		}
	}
}
public virtual void  FireMissile()
{
// Left or right side of helicopter
	int sidePos = UnityEngine.Random.Range(0, 2);
	var startPos = helicopterObj.transform.position;
	if (sidePos > 0)
	{
		startPos.x += 1.5f;
	}
	else
	{
		startPos.x -= 1.5f;
	}
	startPos.y += -2.0f;
	var missile = GetMissile();
	if (missile == null)
	{
		return;
	}
	MissileScript missileScript = (MissileScript)missile.missileObj.GetComponent(typeof(MissileScript));
	// The target lands on the road 22 units behind the player's z, at the player's x offset
	// randomly within 2 units and clamped to the sidewall x limits pulled in by 0.3.
	var missileEnd = new Vector3(Mathf.Clamp(player._transform.position.x + UnityEngine.Random.Range(2.0f, -2.0f), (player.sidewallCollisionRightX + 0.3f), (player.sidewallCollisionLeftX - 0.3f)), 0, player._transform.position.z - 22);
	missileScript.target = missileEnd;
	missileScript.speed = curDifficulty.missileSpeed;
	missileScript.curMissile = missile;
	missileScript.transform.forward = (missileEnd - startPos).normalized;
	// The script is configured and restarted before the missile is moved into place and activated.
	missileScript.Restart();
	missile.missileObj.transform.position = startPos;
	missile.missileObj.SetActive(true);
	audioSource.PlayOneShot(fireMissileSound, 0.75f);
}
public virtual System.Collections.IEnumerator StartHelicopter()
{
	// The difficulty index advances once per chase and then stays on the last level: with three
	// levels, chases use 0, 1, 2, 2 and so on.
	curDifficulty = difficultyLevels[ nextDifficulty ];
	nextDifficulty++;
	if (nextDifficulty >= difficultyLevels.Length)
	{
		nextDifficulty = difficultyLevels.Length - 1;
	}
	Music.GetInstance().StartMusic(chaseMusic, false, false, 1f);
	float z = outPos.z + 5;
	var startPos = helicopterObj.transform.position;
	startPos.z = z;
	helicopterObj.transform.position = startPos;
	helicopterObj.SetActive(true);
	audioSource.PlayOneShot(helicopterStartSound);
	state = HelicopterState.FlyIn;

	smoothFactor = 0;
	helicopterLerpTime = GlobalState.time + 4.0f;
	helicopterOutTime = GlobalState.time + outTime;
	// A far-off fire time keeps FlyIn from firing until arrival in Update replaces it.
	nextFireTime = GlobalState.time + 200;
	// Once the start sound has nearly finished, the source loops its own assigned clip.
	yield return new WaitForSeconds(helicopterStartSound.length - 0.1f);
	audioSource.loop = true;
	audioSource.Play();
}
}
