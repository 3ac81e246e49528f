/*
 * Runs one pooled traffic vehicle whose z position is relative to the player. Update moves it by
 * the gap between the player's speed and its own, so a slower car drifts toward +z, where it is
 * scored as passed and later dropped. Awake caches components and shared references from
 * GlobalState, and Restart resets per-spawn state before each reuse. Each frame Update tracks
 * overlap with the player, rolls and carries out lane changes with blinkers, and plays sounds.
 * GoRagdoll, SlamCar, FixedUpdate and DeactivateCar handle crashes and removal. The code pairs
 * each increment of globalState.playerLanesOccupied with a decrement, and it claims and releases
 * trafficDir.frontCars entries.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class carBehavior : MonoBehaviour
{
	[HideInInspector]
	public Transform _transform;

	private AudioSource _audio;

	[HideInInspector]
	public Renderer _renderer;

	private Collider _collider;

	private Rigidbody _rigidbody;

	/// <summary>
	/// Holds the rigidbody's isKinematic value from Awake, so Restart can restore it after
	/// GoRagdoll turned physics on.
	/// </summary>
	private bool defaultKinematic;

	[HideInInspector]
	public GameObject _gameObject;

	[HideInInspector]
	public bool isAlive = true;

	[HideInInspector]
	public bool useAudio = true;

	public AudioSource passBySoundSource;

	public GlobalState globalState;

	public int points = 1;

	public GameObject leftIndicator;

	public GameObject rightIndicator;

	public float turnSignalWarningTime = 1f;

	public float turnSignalSpeed = 3f;

	/// <summary>
	/// Current forward speed. Update shifts z by (playerSpeed - speed) * deltaTime, so with player
	/// 30, car 20 and dt 0.1 the car moves +1 in z.
	/// </summary>
	public float speed;

	public float spawnOffset;

	/// <summary>
	/// The lane x the car keeps to. It is also the start point of the lane-change interpolation.
	/// </summary>
	public float myLanePosition;

	/// <summary>
	/// Index into lanePositions and playerLanesOccupied. The lane logic treats 0 and 2 as edge
	/// lanes and 1 as the middle lane.
	/// </summary>
	public int myLaneIndex;

	/// <summary>
	/// Cruising speed. Restart copies it into speed and targetSpeed, a finished lane change takes
	/// targetSpeed into it, and drive-by mode rewrites it every frame.
	/// </summary>
	public float mySpeed;

	/// <summary>
	/// Scales the per-frame blend of speed toward targetSpeed. With 8 and dt 0.02, speed closes 16%
	/// of the remaining gap each frame.
	/// </summary>
	public float accelRate = 8f;

	/// <summary>
	/// Random swerve offset added to x while the car holds its lane. It is zeroed whenever the car
	/// strays past twice driverInaccuracy.
	/// </summary>
	private float offset;

	[HideInInspector]
	public float spawnTime;

	/// <summary>
	/// Half-width of the random swerve target. Restart raises it for drunk cars when the jumping
	/// character is Krypton, and otherwise restores the value cached in Awake.
	/// </summary>
	public float driverInaccuracy = 0.1f;

	public float swerveRate = 0.1f;

	public playerScript playerObject;

	public trafficDirector trafficDir;

	/// <summary>
	/// Layers the lane-free capsule test hits. playerLayer is added only while the player's horn is
	/// active.
	/// </summary>
	public LayerMask layerMask = 1;

	public LayerMask playerLayer = 1024;

	/// <summary>
	/// Once the car's rear edge z passes this value, Update deactivates the car.
	/// </summary>
	public float destroyZ = 30f;

	/// <summary>
	/// Car width along x, used to judge whether a jump cleared the car. DrMocha uses 90% of it.
	/// </summary>
	public float carWidthRange = 3f;

	public float slalomValue = 5f;

	[HideInInspector]
	public bool slalomActive;

	public CarName carName;

	public bool isDrunk;

	public bool playedDrunkFX;

	public ParticleSystem drunkFX;

	public AudioClip[] drunkSound;

	/// <summary>
	/// Extra distance ahead of playerFrontPos within which lane changes are switched off. Restart
	/// sets it to 0, and it becomes 20 while a gift is offered.
	/// </summary>
	private float playerAwarenessDist;

	/// <summary>
	/// Limits lane-change decisions to one roll every 0.5 seconds.
	/// </summary>
	private float nextThinkTime;

	/// <summary>
	/// Filled from the Inspector value in Awake, so Restart can undo the zeroing that Update
	/// applies near the player.
	/// </summary>
	private float baseLaneChangeChance = 0.1f;

	private float baseTurnSignalWarningTime = 1f;

	public float laneChangeChance = 0.1f;

	/// <summary>
	/// Time at which sideways motion begins, which is one turn-signal warning after
	/// StartLaneChange.
	/// </summary>
	private float laneChangeStartTime;

	/// <summary>
	/// Lane-change progress from myLanePosition (0) to targetLanePos (1). Reaching 1 completes the
	/// change.
	/// </summary>
	private float laneChangeT;

	/// <summary>
	/// Rate of change of laneChangeT, used only by MoveTowardsLaneChangeTarget for lane-splitting
	/// motorcycles.
	/// </summary>
	private float laneChangeVel;

	public float laneChangeDuration = 1.5f;

	public MotorcycleControl motoControl;

	public float laneCheckFrontOffset = 3f;

	private AnimationState leanLeft;

	private AnimationState leanRight;

	/// <summary>
	/// -1 means no lane change is pending or running.
	/// </summary>
	private int targetLane = -1;

	private float targetLanePos;

	private float targetSpeed;

	private float lastDistanceFromTarget;

	private AudioClip[] giftSounds;

	private bool givesGifts;

	private bool isOfferingGift;

	private bool giftPickedUp;

	private BikeSettings bikeSettings;

	private int curWindowGiftProbability;

	private difficultyProgression diffProgression;

	private bool playedPassBySound;

	private turnAndLean tal;

	private GameObject activeGiftL;

	private GameObject activeGiftR;

	private int gameMode;

	public bool usesCarColors = true;

	public Color[] carColors = new Color[7]
	{
		new Color(1f, 1f, 1f),
		new Color(0.1f, 0.1f, 0.1f),
		new Color(1f, 0.2f, 0.2f),
		new Color(0.2f, 1f, 0.2f),
		new Color(0.2f, 0.2f, 1f),
		new Color(1f, 1f, 0f),
		new Color(0.5f, 0.5f, 0.5f)
	};

	private Color currentColor = new Color(1f, 1f, 1f);

	public GameObject carHeadlights;

	public AudioClip[] passBy;

	private bool gaveScore;

	/// <summary>
	/// True while the car's z span overlaps the player's. While true, the car counts once in
	/// playerLanesOccupied[myLaneIndex].
	/// </summary>
	private bool nearPlayer;

	private Collider[] myColliders;

	private Vector2 curCarWidthRange;

	private float renderBoundsExtents;

	private Transform giftObjectL;

	private Transform giftObjectR;

	private int giftPick;

	/// <summary>
	/// Set by ClearCar and by the enemy motorcycle chase. Update then deactivates the car once z
	/// drops below -disableDistance.
	/// </summary>
	private bool checkToDisable;

	private float disableDistance = 30f;

	[HideInInspector]
	public bool inDriveBy;

	/// <summary>
	/// The player-to-bus gap at Restart. SetDriveBySpeed divides the current gap by it to get the
	/// fraction left.
	/// </summary>
	private float driveByStartDistance;

	/// <summary>
	/// Once set, the bus holds difficulty speed until busHoldTime and then eases off.
	/// </summary>
	private bool backOffBus;

	private float busHoldTime;

	private bool shownTrickWarning;

	private Vector3 slamVelocity;

	private Vector3 slamRotationVel;

	private bool slamCar;

	private SlamDirection carSide;

	public Renderer bottomGeo;

	public Renderer shadowObj;

	private float cachedDriverInaccuracy;

	private float cachedSwerveRate;

	private float tunnelColorLerp;

	/// <summary>
	/// -1 disables the timer. GoRagdoll sets it to now + 3 so Update removes the wreck three
	/// seconds later.
	/// </summary>
	private float deactivateTime = -1f;

	/// <summary>
	/// True for a 0.1 s window in GoRagdoll, during which FixedUpdate adds random torque.
	/// </summary>
	private bool crashForce;

	public ScenarioPrefabSettings scenarioPrefabSettings;

	private bool showingExclamation;

	public int collisionNum;

	/// <summary>
	/// Resets a pooled car for a new spawn. It reads the current position and the player's z, so it
	/// has to run after the car is placed.
	/// </summary>
	public virtual void Restart()
	{
		// A bus spawned while ScaryHarry is the character enters drive-by mode, and its speed is
		// set from the closing gap.
		if (carName == CarName.Bus && trafficDir.curCharacter == CurrentCharacter.ScaryHarry)
		{
			inDriveBy = true;
			driveByStartDistance = playerObject._transform.position.z - _transform.position.z;
			SetDriveBySpeed();
		}
		else
		{
			inDriveBy = false;
		}
		if (isDrunk && playerObject.jumpingCharacterType == JumpingCharacterType.Krypton)
		{
			driverInaccuracy = 1f;
			swerveRate = 0.4f;
		}
		else
		{
			driverInaccuracy = cachedDriverInaccuracy;
			swerveRate = cachedSwerveRate;
		}
		if (bottomGeo != null)
		{
			bottomGeo.enabled = false;
		}
		if (shadowObj != null)
		{
			shadowObj.enabled = true;
		}
		slamCar = false;
		playedPassBySound = false;
		// Starts at cruising speed with no pending speed change.
		speed = (targetSpeed = mySpeed);
		myLanePosition = _transform.position.x;
		playerAwarenessDist = 0f;
		spawnTime = GlobalState.time;
		laneChangeChance = baseLaneChangeChance;
		turnSignalWarningTime = baseTurnSignalWarningTime;
		laneChangeStartTime = 0f;
		targetLane = -1;
		isAlive = true;
		nearPlayer = false;
		gaveScore = false;
		giftPickedUp = false;
		isOfferingGift = false;
		checkToDisable = false;
		backOffBus = false;
		shownTrickWarning = false;
		playedDrunkFX = false;
		// Every collider starts as a trigger. Only GoRagdoll makes the main collider solid.
		foreach (Collider collider in myColliders)
		{
			collider.isTrigger = true;
		}
		tal.enabled = true;
		_rigidbody.detectCollisions = true;
		_rigidbody.isKinematic = defaultKinematic;
		_rigidbody.interpolation = RigidbodyInterpolation.None;
		_collider.enabled = true;
		tal.Restart();
		// In survival level 1 with a braking-free wheelie, the lane-change chance doubles and
		// gifts are skipped for this spawn.
		if (playerObject.wheelie && !playerObject.hasBrakes && diffProgression.survivalLevelSet == 1)
		{
			laneChangeChance *= 2f;
		}
		else if (givesGifts && !playerObject.witchIsActive)
		{
			curWindowGiftProbability = diffProgression.curWindowGiftProbability;
			SetActiveGifts();
		}
		TurnOffBlinkers();
		// Lean clips play additively on layer 10 and clamp at their last frame, so LeanLogic can
		// steer the pose just by setting weights.
		if (motoControl.hasLeanAnims)
		{
			leanLeft = motoControl.riderAnimations["LeanLeft"];
			leanRight = motoControl.riderAnimations["LeanRight"];
			leanLeft.blendMode = AnimationBlendMode.Additive;
			leanRight.blendMode = AnimationBlendMode.Additive;
			leanLeft.wrapMode = WrapMode.ClampForever;
			leanRight.wrapMode = WrapMode.ClampForever;
			leanLeft.weight = 1f;
			leanRight.weight = 1f;
			leanLeft.layer = 10;
			leanRight.layer = 10;
		}
		else
		{
			leanLeft = (leanRight = null);
		}
		deactivateTime = -1f;
	}

	public virtual void OnEnable()
	{
		// Re-rolls the paint color and sets headlights for the current time of day each time the
		// pooled car is enabled.
		ApplyCarColor(true);
		TimeOfDay timeOfDay = GlobalState.GetInstance().timeOfDay;
		if (carHeadlights != null)
		{
			carHeadlights.SetActive(timeOfDay.AreLightsOn());
		}
	}

	/// <summary>
	/// When initial is true, a random palette color is picked. When false, currentColor is reused
	/// and only the time-of-day tint is reapplied. For example, (1, 0.2, 0.2) tinted by (0.5, 0.5,
	/// 0.5) gives (0.5, 0.1, 0.1).
	/// </summary>
	public virtual void ApplyCarColor(bool initial)
	{
		TimeOfDay timeOfDay = GlobalState.GetInstance().timeOfDay;
		Color carMultColor = timeOfDay.GetCarMultColor(tunnelColorLerp);
		if (_renderer && usesCarColors && carColors.Length > 0)
		{
			if (initial)
			{
				currentColor = carColors[UnityEngine.Random.Range(0, carColors.Length)];
			}
			Color color = currentColor;
			color.r *= carMultColor.r;
			color.g *= carMultColor.g;
			color.b *= carMultColor.b;
			_renderer.material.color = color;
		}
		else
		{
			// Without a palette, the tint itself becomes the material color.
			_renderer.material.color = carMultColor;
		}
	}

	public virtual void TurnOffBlinkers()
	{
		if (leftIndicator)
		{
			leftIndicator.SetActive(false);
		}
		if (rightIndicator)
		{
			rightIndicator.SetActive(false);
		}
	}

	/// <summary>
	/// Releases the lane occupancy slot so a disabled car does not keep a lane counted as beside
	/// the player.
	/// </summary>
	public virtual void OnDisable()
	{
		if (nearPlayer)
		{
			nearPlayer = false;
			globalState.playerLanesOccupied[myLaneIndex]--;
		}
		if (drunkFX)
		{
			drunkFX.Stop();
			drunkFX.Clear();
		}
	}

	/// <summary>
	/// Scores a picked-up gift and clears both gift references, so DeactivateCar no longer detaches
	/// or hides it.
	/// </summary>
	public virtual void GiftPickedUp(Vector3 giftPosition, int points)
	{
		giftPickedUp = true;
		playerObject.AddScore(points, giftPosition, new Vector3(0f, 1f, 0f), BonusType.Gift);
		// giftPick 0 is the gift index that counts as a burger for PocketMike.
		if (bikeSettings.character == CurrentCharacter.PocketMike && giftPick == 0)
		{
			playerObject.burgerAmount += 1;
			playerObject.CheckBurgerAchievement();
		}
		if (bikeSettings.character == CurrentCharacter.Kim)
		{
			playerObject.roseAmount += 1;
			playerObject.CheckRoseAchievement();
		}
		activeGiftL = null;
		activeGiftR = null;
	}

	/// <summary>
	/// Rolls the gift chance for this window and mounts a free gift on the side facing the player.
	/// The early returns skip the gift sound but leave isOfferingGift set.
	/// </summary>
	public virtual void SetActiveGifts()
	{
		if (globalState.LessRandomRoll(RandomCategory.Gifts, curWindowGiftProbability) && giftSounds != null && giftSounds.Length != 0)
		{
			isOfferingGift = true;
			// Keeps this car from changing lanes within 20 units ahead of the player while it
			// carries a gift.
			playerAwarenessDist = 20f;
			float x = playerObject._transform.position.x;
			giftPick = UnityEngine.Random.Range(0, trafficDir.curGifts.Length);
			GiftType giftType = trafficDir.curGifts[giftPick];
			// When the player is at a greater x, the gift goes on GiftL, otherwise on GiftR.
			if (x > _transform.position.x)
			{
				if (giftObjectL != null)
				{
					activeGiftL = giftType.GetFreeGift(GiftSide.Left);
					if (activeGiftL == null)
					{
						return;
					}
					activeGiftL.SetActive(true);
					GiftPickup giftPickup = activeGiftL.GetComponentInChildren(typeof(GiftPickup)) as GiftPickup;
					if (giftPickup == null)
					{
						return;
					}
					giftPickup.SetCarBehavior(this);
					Transform giftTransform = activeGiftL.transform;
					giftTransform.parent = giftObjectL;
					giftTransform.localPosition = Vector3.zero;
					giftTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
					giftTransform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			else if (giftObjectR != null)
			{
				activeGiftR = giftType.GetFreeGift(GiftSide.Right);
				if (activeGiftR == null)
				{
					return;
				}
				activeGiftR.SetActive(true);
				GiftPickup giftPickup = activeGiftR.GetComponentInChildren(typeof(GiftPickup)) as GiftPickup;
				if (giftPickup == null)
				{
					return;
				}
				giftPickup.SetCarBehavior(this);
				Transform giftTransform = activeGiftR.transform;
				giftTransform.parent = giftObjectR;
				giftTransform.localPosition = Vector3.zero;
				giftTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				giftTransform.localScale = new Vector3(1f, 1f, 1f);
			}
			int soundIndex = UnityEngine.Random.Range(0, giftSounds.Length);
			passBySoundSource.PlayOneShot(giftSounds[soundIndex]);
		}
	}

	/// <summary>
	/// Coroutine that turns the car into a physics wreck once. The isAlive guard makes later calls
	/// do nothing.
	/// </summary>
	public virtual IEnumerator GoRagdoll(float xPush)
	{
		if (isAlive)
		{
			isAlive = false;
			_rigidbody.isKinematic = false;
			_rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
			_collider.enabled = true;
			_collider.isTrigger = false;
			// Physics.gravity is global, so this changes gravity for every rigidbody in the scene.
			Physics.gravity = new Vector3(0f, -14f, 0f);
			deactivateTime = GlobalState.time + 3f;
			_rigidbody.velocity = new Vector3(xPush, 2f, 1f);
			_rigidbody.angularVelocity = Vector3.zero;
			// Waits 0.1 s, then enables crashForce for another 0.1 s, which gives FixedUpdate a
			// short spin window.
			yield return new WaitForSeconds(0.1f);
			crashForce = true;
			yield return new WaitForSeconds(0.1f);
			crashForce = false;
		}
	}

	/// <summary>
	/// While the car is dead, a constant +z acceleration carries the wreck backward past the
	/// player.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (!isAlive)
		{
			if (crashForce)
			{
				_rigidbody.AddTorque(0f, UnityEngine.Random.Range(-100, -200), UnityEngine.Random.Range(100, 200));
			}
			_rigidbody.AddForce(new Vector3(0f, 0f, 25f), ForceMode.Acceleration);
		}
	}

	/// <summary>
	/// Unparents and hides any mounted gift, then hides the car and parks it far away so no bounds
	/// or capsule test finds it.
	/// </summary>
	public virtual void DeactivateCar()
	{
		if (activeGiftL != null)
		{
			activeGiftL.transform.parent = null;
			activeGiftL.SetActive(false);
			activeGiftL = null;
		}
		if (activeGiftR != null)
		{
			activeGiftR.transform.parent = null;
			activeGiftR.SetActive(false);
			activeGiftR = null;
		}
		_gameObject.SetActive(false);
		transform.position = new Vector3(1000f, 1000f, 1000f);
	}

	/// <summary>
	/// Throws the car sideways: Left gives +x velocity and Right gives -x, both scaled by
	/// velPercent. Update then flies it until |x| reaches 15. Collisions and turnAndLean stay off
	/// until Restart.
	/// </summary>
	public virtual void SlamCar(SlamDirection side, float velPercent)
	{
		switch (side)
		{
		case SlamDirection.Left:
			slamVelocity = new Vector3(UnityEngine.Random.Range(25f, 35f), 15f, UnityEngine.Random.Range(-5, -7)) * velPercent;
			break;
		case SlamDirection.Right:
			slamVelocity = new Vector3(UnityEngine.Random.Range(-25f, -35f), 15f, UnityEngine.Random.Range(-5, -7)) * velPercent;
			break;
		}
		slamRotationVel = new Vector3(UnityEngine.Random.Range(10f, 300f), UnityEngine.Random.Range(10f, 300f), UnityEngine.Random.Range(10f, 300f));
		carSide = side;
		slamCar = true;
		tal.enabled = false;
		_rigidbody.detectCollisions = false;
		_collider.enabled = false;
		bottomGeo.enabled = true;
		shadowObj.enabled = false;
		GarletecUtils.PlayRandomSound(playerObject.audioSource, bikeSettings.slamHitSounds, false);
		passBySoundSource.Stop();
	}

	/// <summary>
	/// Paces a drive-by bus. With difficulty speed 40, start gap 20 and current gap 10, gapLeft is
	/// 0.5, so the speed is 35 and the trick warning shows. At 0.1 or less, the bus holds 40 for 2
	/// s and then eases toward 30 by deltaTime per frame.
	/// </summary>
	public virtual float SetDriveBySpeed()
	{
		float result;
		float curDifficultySpeed = globalState.diffProg.GetCurDifficultySpeed();
		float gapLeft = Mathf.Clamp01((playerObject._transform.position.z - _transform.position.z) / driveByStartDistance);
		if (backOffBus && busHoldTime >= GlobalState.time)
		{
			result = curDifficultySpeed;
		}
		else if (backOffBus)
		{
			result = curDifficultySpeed - 10f;
			result = Mathf.MoveTowards(mySpeed, result, GlobalState.deltaTime);
		}
		else
		{
			result = curDifficultySpeed - 10f * gapLeft;
		}
		mySpeed = result;
		if (gapLeft <= 0.1f && !backOffBus)
		{
			backOffBus = true;
			busHoldTime = GlobalState.time + 2f;
		}
		else if (!shownTrickWarning && gapLeft <= 0.5f)
		{
			shownTrickWarning = true;
			trafficDir.warningIcon.ShowTrickForBusLane();
		}
		return mySpeed;
	}

	/// <summary>
	/// The parameter hides the mySpeed field. The target becomes the player speed plus that offset,
	/// and the car is dropped once it is 30 units past -z.
	/// </summary>
	public virtual void ClearCar(float mySpeed)
	{
		targetSpeed = playerObject.playerSpeed + mySpeed;
		checkToDisable = true;
	}

	/// <summary>
	/// Adds 1 or 2 modulo 3, so the result is always one of the other two lanes. From lane 0 it
	/// gives 1 or 2.
	/// </summary>
	public virtual int GetNewLane(int curLane)
	{
		return (curLane + UnityEngine.Random.Range(1, 3)) % 3;
	}

	public virtual void PartTraffic()
	{
		// Only the target changes. Update blends speed toward it over the following frames.
		targetSpeed *= 2f;
	}

	/// <summary>
	/// Update calls this once, when the car is fully behind the player's rear. gaveScore stops it
	/// from repeating.
	/// </summary>
	public virtual void OnPlayerPassedCar()
	{
		if (isOfferingGift && !giftPickedUp)
		{
			playerObject.ResetGiftBonus();
		}
		if (playerObject.inJump && playerObject.jumpingCharacterType != JumpingCharacterType.Krypton)
		{
			float widthScale = ((playerObject.jumpingCharacterType != JumpingCharacterType.DrMocha) ? 1f : 0.9f);
			float playerX = playerObject._transform.position.x;
			// x holds the right edge and y the left edge. For a car at x 2 with width 3, the range
			// is (0.5, 3.5), and for DrMocha it is (0.65, 3.35).
			curCarWidthRange = new Vector2(_transform.position.x + carWidthRange * widthScale / 2f, _transform.position.x - carWidthRange * widthScale / 2f);
			if (playerX < curCarWidthRange.x && playerX > curCarWidthRange.y)
			{
				float jumpDistance = playerObject.distanceTraveled - playerObject.jumpStartDistance;
				float jumpBonus = jumpDistance;
				if (playerObject.jumpingCharacterType == JumpingCharacterType.DrMocha)
				{
					// DrMocha earns half the jump distance, capped at 100.
					jumpBonus = Mathf.Clamp(0.5f * jumpDistance, 0f, 100f);
				}
				float score = points + jumpBonus;
				string text = "Car ";
				switch (carName)
				{
				case CarName.Semi:
					playerObject.JumpedSemi();
					text = "Truck ";
					break;
				}
				playerObject.AddScoreEx((int)score, playerObject.jumpBonusPosition, new Vector3(0f, 1f, 0f), BonusType.Jump, text);
			}
		}
		else
		{
			if (playerObject.wheelie && !slalomActive && playerObject.giveWheelieBonus)
			{
				playerObject.AddScore(points, _renderer.bounds.center - new Vector3(0f, 0f, _renderer.bounds.extents.z), new Vector3(0f, 1f, 0f), BonusType.Wheelie);
			}
			else
			{
				playerObject.AddScore(points, _renderer.bounds.center - new Vector3(0f, 0f, _renderer.bounds.extents.z), new Vector3(0f, 1f, 0f), BonusType.Car);
			}
			if (playerObject._transform.position.x > _transform.position.x)
			{
				if (gameMode == (int)GameMode.Story && slalomActive)
				{
					playerObject.CheckSlalomObject(CarPassSide.Left, _renderer.bounds.center - new Vector3(0f, 0f, _renderer.bounds.extents.z), slalomValue);
				}
				// The pass counts as an edge-lane pass only if the car is in lane 0 and is not
				// actually moving to another lane. A change still in its signal delay counts as
				// staying in lane.
				bool inEdgeLane = myLaneIndex == 0;
				if (inEdgeLane)
				{
					bool changingLane = GlobalState.time >= laneChangeStartTime;
					if (changingLane)
					{
						changingLane = targetLane != -1;
					}
					inEdgeLane = !changingLane;
				}
				playerObject.PassedCar(this, CarPassSide.Left, inEdgeLane);
			}
			else
			{
				if (gameMode == (int)GameMode.Story && slalomActive)
				{
					playerObject.CheckSlalomObject(CarPassSide.Right, _renderer.bounds.center - new Vector3(0f, 0f, _renderer.bounds.extents.z), slalomValue);
				}
				bool inEdgeLane = myLaneIndex == 2;
				if (inEdgeLane)
				{
					bool changingLane = GlobalState.time >= laneChangeStartTime;
					if (changingLane)
					{
						changingLane = targetLane != -1;
					}
					inEdgeLane = !changingLane;
				}
				playerObject.PassedCar(this, CarPassSide.Right, inEdgeLane);
			}
		}
		gaveScore = true;
	}

	/// <summary>
	/// Records the target and starts the signal delay. The car claims frontCars[targetLane] if the
	/// slot is empty or holds a car that spawned earlier. Enemy motorcycles never claim it.
	/// </summary>
	public virtual void StartLaneChange(int _targetLane, float _targetLanePos)
	{
		targetLane = _targetLane;
		targetLanePos = _targetLanePos;
		targetSpeed = trafficDir.laneSpeeds[targetLane];
		myLanePosition = _transform.position.x;
		laneChangeStartTime = GlobalState.time + turnSignalWarningTime;
		laneChangeT = 0f;
		carBehavior frontCar;
		if (carName != CarName.EnemyMoto)
		{
			frontCar = globalState.trafficDir.frontCars[targetLane];
			if (frontCar == null || frontCar.spawnTime < spawnTime)
			{
				globalState.trafficDir.frontCars[targetLane] = this;
			}
		}
	}

	public virtual void Update()
	{
		if (globalState.IsFrozen())
		{
			return;
		}
		// This runs before the isAlive check so dead wrecks are still removed on time.
		if (deactivateTime > 0f && deactivateTime < GlobalState.time)
		{
			DeactivateCar();
		}
		if (!isAlive)
		{
			return;
		}
		if (slamCar)
		{
			_transform.position += slamVelocity * GlobalState.deltaTime;
			_transform.localRotation *= Quaternion.Euler(slamRotationVel * GlobalState.deltaTime);
			switch (carSide)
			{
			case SlamDirection.Left:
				if (_transform.position.x >= 15f)
				{
					DeactivateCar();
					slamCar = false;
				}
				break;
			case SlamDirection.Right:
				if (_transform.position.x <= -15f)
				{
					DeactivateCar();
					slamCar = false;
				}
				break;
			}
		}
		else
		{
			if (checkToDisable && transform.position.z < -disableDistance)
			{
				checkToDisable = false;
				DeactivateCar();
			}
			Vector3 position = _transform.position;
			position.z = _transform.position.z + GlobalState.deltaTime * (playerObject.playerSpeed - speed);
			_transform.position = position;
			float minZ = _collider.bounds.min.z;
			float maxZ = _collider.bounds.max.z;
			// Once the car's front comes within playerAwarenessDist of the player's front, or a
			// trick zone is active, lane changes stay off until Restart.
			if (maxZ > playerObject.playerFrontPos - playerAwarenessDist || trafficDir.trickZoneActive)
			{
				laneChangeChance = 0f;
			}
			// Enemy motorcycles are never counted in playerLanesOccupied, so they are left out
			// here.
			if (!nearPlayer)
			{
				if (maxZ > playerObject.playerFrontPos && minZ < playerObject.playerRearPos && carName != CarName.EnemyMoto)
				{
					laneChangeChance = 0f;
					nearPlayer = true;
					globalState.playerLanesOccupied[myLaneIndex]++;
				}
			}
			else if (minZ > playerObject.playerRearPos || maxZ < playerObject.playerFrontPos)
			{
				nearPlayer = false;
				globalState.playerLanesOccupied[myLaneIndex]--;
			}
			if (minZ > playerObject.playerRearPos && !gaveScore && playerObject.isAlive)
			{
				OnPlayerPassedCar();
			}
			float rearEdgeZ = _transform.position.z - _renderer.bounds.extents.z;
			switch (carName)
			{
			case CarName.Bus:
				// When the bus's rear edge passes 10, or the player gets the pose bonus, the trick
				// zone ends. busHoldTime is set in the past so SetDriveBySpeed starts easing off
				// at once.
				if (rearEdgeZ > 10f || playerObject.bikeState.gotPoseBonus)
				{
					if (trafficDir.trickZoneActive)
					{
						trafficDir.DeactivateTrickForBusLane();
						backOffBus = true;
						busHoldTime = GlobalState.time - 1f;
					}
				}
				break;
			default:
				// Drunk effects play once, when the rear edge first rises above -15.
				if (isDrunk && !playedDrunkFX && transform.position.z - _renderer.bounds.extents.z > -15f)
				{
					drunkFX.Play();
					GarletecUtils.PlayRandomSound(passBySoundSource, drunkSound, true);
					playedDrunkFX = true;
				}
				else if (carName == CarName.EnemyMoto)
				{
					if (maxZ > playerObject.playerRearPos - 20f)
					{
						// Chase speed when the car is within 20 of the player's rear. With
						// playerSpeed 30 and wheelieSpeed 50 it is clamp(35, 0, 45) = 35. It only
						// ever raises targetSpeed.
						float chaseSpeed = Mathf.Clamp(playerObject.playerSpeed + 5f, 0f, playerObject.wheelieSpeed - 5f);
						if (globalState.trafficDir.IsHeavyTraffic())
						{
							chaseSpeed = Mathf.Clamp(playerObject.speed + 10f, 0f, playerObject.wheelieSpeed - 10f);
						}
						else if (chaseSpeed < playerObject.speed)
						{
							chaseSpeed = playerObject.speed - 2f;
						}
						if (targetSpeed < chaseSpeed)
						{
							targetSpeed = chaseSpeed;
						}
						checkToDisable = true;
						disableDistance = 40f;
					}
					if (targetLane == -1)
					{
						float lanePos = trafficDir.lanePositions[myLaneIndex];
						if (!CheckLaneFree(lanePos, laneCheckFrontOffset))
						{
							// A blocked edge lane moves to the middle. A blocked middle lane picks
							// a random side and falls back to the other side if the first is not
							// free within a front offset of 2. The second StartLaneChange
							// overwrites the first.
							int fallbackLane = -1;
							int newLane;
							if (myLaneIndex == 0 || myLaneIndex == 2)
							{
								newLane = 1;
							}
							else
							{
								int roll = UnityEngine.Random.Range(0, 2);
								newLane = ((roll == 0) ? 2 : 0);
								fallbackLane = ((newLane == 0) ? 2 : 0);
							}
							Debug.Log($"Try Lane Change target={newLane} current={myLaneIndex} targetLane={targetLane}");
							float newLanePos = trafficDir.lanePositions[newLane];
							StartLaneChange(newLane, newLanePos);
							if (fallbackLane != -1 && !CheckLaneFree(newLanePos, 2f))
							{
								newLanePos = trafficDir.lanePositions[fallbackLane];
								StartLaneChange(fallbackLane, newLanePos);
							}
						}
					}
				}
				break;
			}
			if (_transform.position.z - _renderer.bounds.extents.z <= destroyZ)
			{
				if (passBy.Length > 0 && !playedPassBySound && useAudio)
				{
					int soundIndex = UnityEngine.Random.Range(0, passBy.Length);
					// The sound plays once, the first frame the car is inside the hearing range.
					// The range is longer while the player is doing a wheelie.
					bool inHearingRange;
					if (playerObject.wheelie)
					{
						inHearingRange = _transform.position.z > -15f;
					}
					else
					{
						inHearingRange = _transform.position.z > -12f;
					}
					if (inHearingRange)
					{
						passBySoundSource.PlayOneShot(passBy[soundIndex]);
						playedPassBySound = true;
					}
				}
				if (inDriveBy)
				{
					speed = SetDriveBySpeed();
				}
				else if (speed != targetSpeed)
				{
					speed = MathS.LerpUnclamped(speed, targetSpeed, GlobalState.deltaTime * accelRate);
				}
				if (targetLane != -1)
				{
					if (!isDrunk)
					{
						// Counts blink phases since the signal began. With turnSignalSpeed 3 and
						// 0.4 s elapsed, round(1.2) = 1, so the lamp is lit.
						int blinkPhase = Mathf.RoundToInt((GlobalState.time - (laneChangeStartTime - turnSignalWarningTime)) * turnSignalSpeed) % 2;
						if (leftIndicator && targetLane < myLaneIndex)
						{
							leftIndicator.SetActive(blinkPhase == 1);
						}
						else if (rightIndicator && targetLane > myLaneIndex)
						{
							rightIndicator.SetActive(blinkPhase == 1);
						}
					}
				}
				else
				{
					if (leftIndicator)
					{
						leftIndicator.SetActive(false);
					}
					if (rightIndicator)
					{
						rightIndicator.SetActive(false);
					}
					if (GlobalState.time >= nextThinkTime)
					{
						// The car changes lanes when the roll is at or below laneChangeChance, so
						// 0.1 gives roughly a 10% chance per 0.5 s think.
						if (!(UnityEngine.Random.Range(0.001f, 1f) > laneChangeChance))
						{
							int chosenLane;
							if (isDrunk)
							{
								chosenLane = GetNewLane(myLaneIndex);
								laneChangeDuration = UnityEngine.Random.Range(1f, 2.5f);
							}
							else if (myLaneIndex == 0 || myLaneIndex == 2)
							{
								chosenLane = 1;
							}
							else if (UnityEngine.Random.Range(0, 2) == 0)
							{
								chosenLane = 2;
							}
							else
							{
								chosenLane = 0;
							}
							chosenLane = MathS.Clamp(chosenLane, 0, 2);
							float chosenLanePos = trafficDir.lanePositions[chosenLane];
							bool laneFree = CheckLaneFree(chosenLanePos, laneCheckFrontOffset);
							// A drunk car jumping two lanes also needs the middle lane free.
							if (isDrunk && laneFree && Mathf.Abs(chosenLane - myLaneIndex) > 1)
							{
								laneFree = CheckLaneFree(trafficDir.lanePositions[1], laneCheckFrontOffset);
							}
							if (laneFree)
							{
								StartLaneChange(chosenLane, chosenLanePos);
							}
						}
						nextThinkTime = GlobalState.time + 0.5f;
					}
				}
				if (GlobalState.time >= laneChangeStartTime && targetLane != -1)
				{
					// The target lane is checked every frame while the change runs. Lane splitters
					// slow down and hold halfway between lanes. Other cars cancel, release their
					// front-car claim and return to their own lane, and the return skips the rest
					// of the frame.
					if (!CheckLaneFree(targetLanePos, laneCheckFrontOffset))
					{
						if (motoControl.canLaneSplit)
						{
							targetSpeed = Mathf.Min(playerObject.speed, targetSpeed);
							MoveTowardsLaneChangeTarget(0.5f);
						}
						else
						{
							if (globalState.trafficDir.frontCars[targetLane] == this)
							{
								globalState.trafficDir.frontCars[targetLane] = null;
							}
							targetLane = -1;
							targetSpeed = mySpeed;
							myLanePosition = trafficDir.lanePositions[myLaneIndex];
							return;
						}
					}
					else if (motoControl.canLaneSplit)
					{
						MoveTowardsLaneChangeTarget(1f);
					}
					else
					{
						// With a duration of 1.5 s, laneChangeT reaches 1 after about 1.5 s of
						// frames, eased by SmoothStep.
						laneChangeT += GlobalState.deltaTime / laneChangeDuration;
						position = _transform.position;
						position.x = MathS.SmoothStep(myLanePosition, targetLanePos, laneChangeT);
						_transform.position = position;
					}
					// Moves the occupancy count to the new lane before the index changes, so the
					// counts stay balanced.
					if (laneChangeT >= 1f)
					{
						if (nearPlayer)
						{
							globalState.playerLanesOccupied[myLaneIndex]--;
							globalState.playerLanesOccupied[targetLane]++;
						}
						if (globalState.trafficDir.frontCars[myLaneIndex] == this)
						{
							globalState.trafficDir.frontCars[myLaneIndex] = null;
						}
						myLanePosition = targetLanePos;
						myLaneIndex = targetLane;
						mySpeed = targetSpeed;
						targetLane = -1;
						laneChangeVel = 0f;
					}
					nextThinkTime = GlobalState.time + 0.5f;
				}
				else
				{
					// If the car strays more than 2 × driverInaccuracy (0.2 for 0.1), x is pulled
					// toward the nearer band edge. Otherwise it swerves randomly around the lane.
					float laneOffset = myLanePosition - _transform.position.x;
					if (Mathf.Abs(laneOffset) > driverInaccuracy * 2f)
					{
						float edgePos = ((!(_transform.position.x <= myLanePosition)) ? (myLanePosition + driverInaccuracy * 2f) : (myLanePosition - driverInaccuracy * 2f));
						position = _transform.position;
						position.x = MathS.LerpUnclamped(_transform.position.x, edgePos, GlobalState.deltaTime * 2f);
						_transform.position = position;
						offset = 0f;
					}
					else
					{
						float t = MathS.Clamp01(GlobalState.deltaTime * swerveRate);
						float swerveTarget = UnityEngine.Random.Range(-driverInaccuracy + laneOffset, driverInaccuracy + laneOffset);
						offset = MathS.LerpUnclamped(offset, swerveTarget, t);
						position = _transform.position;
						position.x = _transform.position.x + offset;
						_transform.position = position;
					}
				}
				if (carName == CarName.EnemyMoto)
				{
					bool besidePlayer = maxZ > playerObject.playerFrontPos && minZ < playerObject.playerRearPos;
					playerObject.PlayerNearTarget(gameObject, besidePlayer);
				}
				if (motoControl.hasLeanAnims)
				{
					LeanLogic();
				}
			}
			else
			{
				DeactivateCar();
			}
		}
	}

	/// <summary>
	/// Drives laneChangeT toward targetT with limited acceleration. Inside the stopping distance
	/// v²/(2a), the car creeps at min velocity. Overshoot snaps to the target. A targetT of 0.5
	/// leaves the motorcycle halfway between lanes.
	/// </summary>
	public virtual void MoveTowardsLaneChangeTarget(float targetT)
	{
		float maxVel = motoControl.laneChangeMaxVel;
		float remaining = targetT - laneChangeT;
		float stoppingDistance = laneChangeVel * laneChangeVel / (2f * motoControl.laneChangeAccel);
		float desiredVel = Mathf.Clamp(remaining * 100f, -maxVel, maxVel);
		if (Mathf.Abs(remaining) < stoppingDistance)
		{
			desiredVel = ((targetT <= laneChangeT) ? -motoControl.laneChangeMinVel : motoControl.laneChangeMinVel);
		}
		laneChangeVel = Mathf.MoveTowards(laneChangeVel, desiredVel, motoControl.laneChangeAccel * GlobalState.deltaTime);
		laneChangeT += laneChangeVel * GlobalState.deltaTime;
		if ((laneChangeT > targetT && remaining > 0f) || (laneChangeT < targetT && remaining < 0f))
		{
			laneChangeT = targetT;
		}
		Vector3 position = _transform.position;
		position.x = MathS.Lerp(myLanePosition, targetLanePos, laneChangeT);
		_transform.position = position;
	}

	/// <summary>
	/// Coroutine. showingExclamation blocks overlapping runs. The mark is parented to the camera,
	/// follows the car's rear-center for 1.5 s and is then destroyed.
	/// </summary>
	public virtual IEnumerator ShowExclamation()
	{
		if (!showingExclamation)
		{
			showingExclamation = true;
			yield return new WaitForSeconds(0.1f);
			Vector3 exclamationPos = _renderer.bounds.center - new Vector3(0f, 0f, _renderer.bounds.extents.z);
			GameObject exclamationMark = Loader.Instantiate(globalState.exclamationMark, exclamationPos, Quaternion.identity) as GameObject;
			Transform exclamationTransform = exclamationMark.transform;
			exclamationTransform.parent = globalState.cameraObject.transform;
			exclamationTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
			float destroyTime = GlobalState.time + 1.5f;
			while (GlobalState.time < destroyTime)
			{
				exclamationTransform.position = _renderer.bounds.center - new Vector3(0f, 0f, _renderer.bounds.extents.z);
				yield return null;
			}
			UnityEngine.Object.Destroy(exclamationMark);
			showingExclamation = false;
		}
	}

	/// <summary>
	/// Sweeps a 0.4-radius capsule at height 1 along the lane, from frontOffset before the car's
	/// min z to 3 past its max z, or 15 past it while the horn sounds.
	/// </summary>
	public virtual bool CheckLaneFree(float lanePos, float frontOffset)
	{
		float radius = 0.4f;
		Vector3 capsuleStart;
		Vector3 capsuleEnd;
		if (playerObject.IsHornActive())
		{
			capsuleStart = new Vector3(lanePos, 1f, _renderer.bounds.min.z - frontOffset);
			capsuleEnd = new Vector3(lanePos, 1f, _renderer.bounds.max.z + 15f);
		}
		else
		{
			capsuleStart = new Vector3(lanePos, 1f, _renderer.bounds.min.z - frontOffset);
			capsuleEnd = new Vector3(lanePos, 1f, _renderer.bounds.max.z + 3f);
		}
		int originalLayer = _gameObject.layer;
		// For the test the car is moved to layer 2 and then restored, so its own colliders count
		// only if layer 2 is in the mask.
		_gameObject.layer = 2;
		bool result;
		if (playerObject.IsHornActive())
		{
			result = !Physics.CheckCapsule(capsuleStart, capsuleEnd, radius, layerMask.value | playerLayer.value);
		}
		else
		{
			result = !Physics.CheckCapsule(capsuleStart, capsuleEnd, radius, (int)layerMask);
		}
		_gameObject.layer = originalLayer;
		return result;
	}

	public virtual void OnCollisionEnter(Collision other)
	{
		if (!_rigidbody)
		{
			return;
		}
		// Only the second contact pushes the wreck along +z, scaled by the player's speed, and
		// adds random torque.
		collisionNum++;
		if (collisionNum == 2)
		{
			playerScript playerScript = (playerScript)playerObject.GetComponent(typeof(playerScript));
			_rigidbody.AddForce(new Vector3(0f, 0f, playerScript.playerSpeed * 50f));
			_rigidbody.AddTorque(new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10)));
		}
	}

	/// <summary>
	/// Caches components and shared references. If the root has no renderer, it falls back to the
	/// "Renderer" child. It also keeps the Inspector values that Restart restores.
	/// </summary>
	public virtual void Awake()
	{
		_transform = transform;
		if (this.renderer != null)
		{
			_renderer = this.renderer;
		}
		else
		{
			Transform rendererTransform = transform.Find("Renderer");
			_renderer = rendererTransform.renderer;
		}
		_collider = this.collider;
		_rigidbody = this.rigidbody;
		defaultKinematic = _rigidbody.isKinematic;
		_gameObject = gameObject;
		globalState = GlobalState.GetInstance();
		_transform.parent = globalState.transform;
		tal = (turnAndLean)GetComponent(typeof(turnAndLean));
		diffProgression = globalState.diffProg;
		playerObject = globalState.playerObject;
		trafficDir = globalState.trafficDir;
		cachedDriverInaccuracy = driverInaccuracy;
		cachedSwerveRate = swerveRate;
		baseLaneChangeChance = laneChangeChance;
		baseTurnSignalWarningTime = turnSignalWarningTime;
		// Includes inactive children, so Restart can reset every collider to a trigger.
		Component[] componentsInChildren = GetComponentsInChildren(typeof(Collider), true);
		myColliders = new Collider[componentsInChildren.Length];
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			myColliders[i] = componentsInChildren[i] as Collider;
		}
		TurnOffBlinkers();
		// A "HornSound" child's AudioSource replaces passBySoundSource when one exists.
		Transform hornSound = transform.Find("HornSound");
		useAudio = true;
		if (hornSound != null)
		{
			passBySoundSource = hornSound.GetComponent(typeof(AudioSource)) as AudioSource;
		}
		bikeSettings = BikeSettings.GetBikeSettings();
		SetupGifts();
	}

	/// <summary>
	/// Gifts are enabled only when the bike settings allow them and both GiftL and GiftR children
	/// exist.
	/// </summary>
	public virtual void SetupGifts()
	{
		givesGifts = bikeSettings.storyModeSettings.receivesGifts;
		if (givesGifts)
		{
			giftObjectL = transform.Find("GiftL");
			giftObjectR = transform.Find("GiftR");
			if (giftObjectL == null || giftObjectR == null)
			{
				if (givesGifts)
				{
					givesGifts = false;
				}
			}
			else if (givesGifts)
			{
				giftSounds = bikeSettings.storyModeSettings.giftSounds;
			}
		}
	}

	/// <summary>
	/// localEulerAngles.z runs from 0 to 360, so values above 180 are left leans. With a max of 30,
	/// z 345 gives -15 and a left weight of 0.5. z 10 gives a right weight of 0.33.
	/// </summary>
	public virtual void LeanLogic()
	{
		float leanAngle = _transform.localEulerAngles.z;
		if (leanAngle > 180f)
		{
			leanAngle = MathS.Max(leanAngle - 360f, -motoControl.leanAnimMaxAngle);
			leanRight.weight = 0f;
			leanLeft.weight = -leanAngle / motoControl.leanAnimMaxAngle;
		}
		else
		{
			leanAngle = MathS.Min(leanAngle, motoControl.leanAnimMaxAngle);
			leanRight.weight = leanAngle / motoControl.leanAnimMaxAngle;
			leanLeft.weight = 0f;
		}
	}
}
