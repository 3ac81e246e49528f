/*
 * Runs a road object such as a cone. Until hit, it slides toward the player along Z at the
 * player's speed. It also reports slalom passes and cone positions, and resets the cone bonus once
 * it is behind the player without a hit. The first trigger hit turns it into a solid rigidbody
 * that is knocked into the air with random force, spin and impact sound. After that, FixedUpdate
 * bounces it along the ground and deactivates it once a set time has passed since the hit. Restart
 * undoes the hit so the object can be reused from a pool.
 */
using UnityEngine;

// could be cones, signs, bridge tool
[System.Serializable]
public class ObjectPhysics : MonoBehaviour
{
	bool allowPhysics = false;
	
	Transform _transform;
	Rigidbody _rigidbody;
	Collider _collider;
	
	public AudioClip[] impactSnd;
	
	public float deactivateOnPosZ = 15.0f;
	public float coneCheckZ = 0;
	
	AudioSource audioSource;
	
	playerScript plyr;
	float timeToStart = 0;
	float deactivateTime = 0;
	public float deactivateSecondsAfterCollision = 5.0f;

	bool onGround = false;
	
	// this is a weird one... 2 sequential cones could have 2 sound effects, so we only 
	// want 1 applied to the whole group
	bool canPlayImpact = true;
	
	bool didCollide = false;
	int startLayer;
	
	int soundIndex;
	float pitch;
	
	public ConeHandler coneHandler;
	public ConeType coneType;
	
	float groundCenter;
	
	bool checkConePosition = false;
	bool passedCone = false;
	
	float playerPosZ;
	
	public ConeOrientation curConeOrientation;
	
	[HideInInspector]
	public float slalomValue;
	
	public virtual void OnTriggerEnter()
	{
		// Guard: after the first hit the collider is no longer a trigger, and didCollide stays set
		// until Restart.
		if (didCollide)
			return; // can only collide once
		
		// A hit cancels any slalom bonus and stops both slalom and cone position checks for this
		// object.
		plyr.ResetSlalomBonus();
		
		allowSlalom = false;
		
		// not allowed to cone check
		checkConePosition = false;
		
		didCollide = true;
		_collider.isTrigger = false;
		gameObject.layer = 13;
		// The rigidbody exists only after a hit, and Restart destroys it again.
		_rigidbody = gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
		_rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		
		// A sideways push of 3 to 8 units, in a random direction, with an upward push of 8 to 10
		// and a push of 2 to 3 toward negative Z.
		var velX = Random.Range(3f, 8f);
		
		var chance = Random.Range(0, 100);
		if (chance > 50)
			velX *= -1;
		
		
		_rigidbody.AddForce(new Vector3(velX, Random.Range(8f, 10f), Random.Range(-2f, -3f)), ForceMode.Impulse);
		
		_rigidbody.AddTorque(new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5)), ForceMode.Impulse);
		
		if (impactSnd.Length > 0)
		{
			soundIndex = UnityEngine.Random.Range(0, impactSnd.Length);
			pitch = UnityEngine.Random.Range(1.0f, 1.5f);
			audio.pitch = pitch;
			audio.PlayOneShot(impactSnd[soundIndex]);
		}
		
		allowPhysics = true;
		// FixedUpdate waits half a second before checking for ground, so the launch isn't counted
		// as landing straight away.
		timeToStart = GlobalState.time + 0.5f;
		deactivateTime = GlobalState.time + deactivateSecondsAfterCollision;
		
	}
	
	bool allowSlalom = false;
	
	public virtual void AllowSlalom ()
    {
        allowSlalom = true;
    }
    
    public virtual void DeactivateSlalom()
    {
        allowSlalom = false;
    }
	
	public virtual void Start ()
	{
		GameObject cHndlr = GameObject.FindWithTag("ConeHandler");
		if (cHndlr != null)
		{
			coneHandler = cHndlr.GetComponent(typeof(ConeHandler)) as ConeHandler;
			CheckConeType();						
		}
	}
	
	public virtual void CheckConeType ()
	{
		coneType = transform.gameObject.GetComponent(typeof(ConeType)) as ConeType;
		
		if (coneType == null)
			return;
		
		// Only Red or Orange cone types turn on the cone position check that Update reports to the
		// ConeHandler.
		if (coneType != null && coneType.curConeType == GameConeType.Red || coneType.curConeType == GameConeType.Orange)
			checkConePosition = true;
	}
	
    public virtual void Restart()
	{
		CheckConeType();
		// Restores the layer saved in Awake and the trigger collider, so the object can be hit
		// once more.
		gameObject.layer = startLayer;
		didCollide = false;				
		_collider.isTrigger = true;
		
		if (_rigidbody)
			Destroy(_rigidbody);
		allowPhysics = false;
		timeToStart = 0;
		deactivateTime = 0;
		canPlayImpact = true;
		onGround = false;
		passedCone = false;
	}
	
    public virtual void Awake()
    {
		_transform = transform;
		_collider = collider;
		
		startLayer = gameObject.layer;				
		
		plyr = GlobalState.GetInstance().playerObject;
		
		// The position is zeroed before reading the collider bounds, so groundCenter comes from
		// the object at the origin.
		_transform.position = Vector3.zero;

        // Takes the largest part of the bounds center plus 0.15. With a center of (0, 0.4, 0), a
        // bounds center at or below 0.55 counts as on the ground.
        groundCenter = Mathf.Max(Mathf.Max(collider.bounds.center.y, collider.bounds.center.x), collider.bounds.center.z) + 0.15f;
	}

    public virtual void FixedUpdate()
    {
        if (!allowPhysics)
            return;

        if (GlobalState.time < timeToStart)
            return;
		
		
		// The object is deactivated here, but this physics step still runs to its end.
		if (GlobalState.time >= deactivateTime)
		{
			gameObject.SetActive(false);
		}
		
		soundIndex = UnityEngine.Random.Range(0, impactSnd.Length);
			
		if (_collider.bounds.center.y <= groundCenter)
		{
			// On the first touch of the ground: one impact sound per airborne spell, then a bounce
			// of 80% of the vertical speed and a push and spin scaled by player speed.
			if (onGround == false)
			{
				if (canPlayImpact)
				{
					if (impactSnd.Length > 0)
					{
						pitch = UnityEngine.Random.Range(1.0f, 1.5f);
						audio.pitch = pitch;
						audio.PlayOneShot(impactSnd[soundIndex]);
					}
					
					canPlayImpact = false;
				}
				onGround = true;
				
				_rigidbody.AddForce(new Vector3(0, Mathf.Abs(_rigidbody.velocity.y * 0.8f), plyr.playerSpeed * 0.15f), ForceMode.Impulse);
				_rigidbody.AddTorque(new Vector3(plyr.playerSpeed * 0.15f, plyr.playerSpeed * 0.15f, plyr.playerSpeed * 0.15f), ForceMode.Impulse);
				// Pauses ground checks for 0.25 seconds so the bounce can leave the ground.
				timeToStart = GlobalState.time + 0.25f;
			}
			else
			{
				// While it stays down, it is pushed in the direction the road moves, with 5% of
				// player speed.
				_rigidbody.AddForce(new Vector3(0, 0, plyr.playerSpeed * 0.05f), ForceMode.Impulse);
			}
		}
		else
		{
			onGround = false;
			// Only a bounce higher than 4 lets the next landing play a sound again.
			if (_transform.position.y > 4)
			{
				canPlayImpact = true;
			}
		}
	}
	
    public virtual void Update ()
	{
		playerPosZ = _transform.position.z;

        if (allowSlalom && !passedCone)
        {
            // Once the near edge of the object passes the player's rear, the pass counts once, as
            // Left or Right by the player's x compared with the object's.
            var nearEdgeZ = collider.bounds.min.z;            
            if (nearEdgeZ > plyr.playerRearPos && plyr.isAlive)
            {
                if (plyr._transform.position.x > _transform.position.x)
                {
                    passedCone = true;
                    plyr.CheckSlalomObject(CarPassSide.Left, _transform.position, slalomValue);
                }
                else
                {
                    passedCone = true;
                    plyr.CheckSlalomObject(CarPassSide.Right, _transform.position, slalomValue);
                }
            }
        }
		
		if (checkConePosition)
		{
			if (playerPosZ > coneCheckZ)
			{
				checkConePosition = false;
				if (coneHandler != null)
					coneHandler.CheckAndSortConePositions(_transform.position, curConeOrientation, coneType.curConeType);
			}
		}
		
		// Past z 3 without a hit, the player's cone bonus is reset.
		if (playerPosZ > 3 && !didCollide)
		{
			if (coneHandler != null)
				coneHandler.playerObject.ResetConeBonus();
		}
				
		if (playerPosZ > deactivateOnPosZ)
		{
			gameObject.SetActive(false);
		}

        if (!allowPhysics)
        {
            // Until hit, the object moves along Z at the player's speed, giving the look of the
            // road scrolling past.
            float newZ = _transform.position.z + plyr.playerSpeed * GlobalState.deltaTime;
            Vector3 newV = _transform.position;
            newV.z = newZ;
            _transform.position = newV;
        }
	}
}
