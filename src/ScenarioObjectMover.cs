/*
 * Moves a scenario object along z relative to the player each unfrozen frame. While a magnet is
 * active it also pulls the object toward the player in x and y, and it deactivates the object once
 * it passes deactivateOnPosZ. Awake finds the tagged player and records the box collider's z size
 * and the starting strength that OnEnable and deactivation restore.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class ScenarioObjectMover : MonoBehaviour
{
	public playerScript plyr;
	
	public bool isCoin;
	
	public float deactivateOnPosZ = 35f;
	
	public float speed = 35f;
	
	public bool canBeMagnetized = false;
	
	private float magStrength = 3.5f;
	
	private float curStrength;
	
	public float magnetismRadius = 10f;
	
	[HideInInspector]
	public float cachedStrength;
	
	private Transform _transform;
	
	private float curDistance;
	
	private float distancePercent;
	
	private bool usingElongatedZ = false;
	
	private float colliderSizeZ;
	
	public virtual void  Awake()
	{
		_transform = transform;
		plyr = (GameObject.FindWithTag("Player").GetComponent(typeof(playerScript)) as playerScript);
		cachedStrength = curStrength;
		if (collider != null)
		{
			colliderSizeZ = ((collider as BoxCollider).size.z);
		}
	}
	
	public virtual void  OnEnable()
	{
		curStrength = cachedStrength;
	}
	
	public virtual void  Update()
	{
		if (plyr.globalState.IsFrozen())
		{
			return;
		}
		if (collider != null)
		{
			// Above a player speed of 61 the box collider is four times its original length in z.
			// At 61 or below it goes back to its original length.
			if (!(usingElongatedZ) && !(plyr.playerSpeed <= 61))
			{
				float desiredScaleZMult = colliderSizeZ * 4f;
				Vector3 size = ((collider as BoxCollider).size);
				(collider as BoxCollider).size = new Vector3(size.x, size.y, desiredScaleZMult);
				usingElongatedZ = true;
			}
			else
			{
				if (usingElongatedZ && !(plyr.playerSpeed > 61))
				{
					Vector3 size = ((collider as BoxCollider).size);
					(collider as BoxCollider).size = new Vector3(size.x, size.y, colliderSizeZ);
					usingElongatedZ = false;
				}
			}
		}
		// Net motion is playerSpeed minus speed. At a player speed of 50 and speed 35, the object
		// moves +15 units per second.
		_transform.position = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z + Time.deltaTime * (plyr.playerSpeed - speed));
		curDistance = Vector3.Distance(_transform.position, plyr._transform.position);
		if (((plyr.isAlive && plyr.globalState.trafficDir.isMagnetized) && (canBeMagnetized && !(curDistance >= magnetismRadius))))
		{
			float magSpeed = 0f;
			if ((plyr.boostState == BoostState.Boosting))
			{
				magSpeed = 20f;
			}
			else
			{
				magSpeed = plyr.playerSpeed / 20f;
			}
			// Strength grows faster the farther away the object is. At distance 5 with radius 10,
			// distancePercent is 5 and strength rises by 17.5 per second. The pull moves only x
			// and y; z keeps the scrolling value.
			distancePercent = Mathf.Clamp01(curDistance / magnetismRadius) * 10f;
			curStrength = curStrength + Time.deltaTime * (magStrength * distancePercent);
			Vector3 targPos = Vector3.MoveTowards(_transform.position, plyr._transform.position, curStrength * Time.deltaTime * magSpeed * 1.5f);
			_transform.position = new Vector3(targPos.x, targPos.y, _transform.position.z);
		}

		if (!(_transform.position.z <= deactivateOnPosZ))
		{
			curStrength = cachedStrength;
			gameObject.SetActive(false);
		}
	}
	public ScenarioObjectMover() {
		this.deactivateOnPosZ = 35f;
		this.speed = 35f;
		this.magStrength = 3.5f;
		this.magnetismRadius = 10f;
	}
}
