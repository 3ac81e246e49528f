/*
 * Runs a chasing cop whose closeness value, distancePercent (0 to 1), sets the tint alpha of the
 * alternating red and blue lights and the siren volume. Each frame Update moves that value toward
 * the player or away, depending on boost, wheelie, jump and brakes. Reaching 1 calls the player's
 * GotBusted, and reaching about 0 records the evade and runs EvadeCop. Road cops follow the
 * player's x inside screen bounds worked out from the cop meter. Bike cops instead hand over to a
 * follower object once past z 10. Restart clears the chase state and runs from both Start and
 * every OnEnable.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CopLights : MonoBehaviour
{
	public Color redLightColor;

	public Color blueLightColor;

	public GameObject blueLight;

	public GameObject redLight;

	public float flashTiming;

	public AudioClip copLoopSound;

	public AudioClip pulloverSound;

	public AudioClip copCrashSound;

	public AudioClip copSkidSound;

	public AudioSource copMotorcycleAudio;

	public AudioClip copEvadeBonusSound;

	public playerScript player;

	public float getawayVar;

	public float catchupVar;

	public bool onBike;

	public BonusText bonusText;

	/// <summary>
	/// Closeness from 0 to 1, where 1 means busted and about 0 means evaded.
	/// </summary>
	[HideInInspector]
	public float distancePercent;

	[HideInInspector]
	public int distanceFromPlayer;

	public GameObject copMeter;

	/// <summary>
	/// Extra pixels added to half the meter's screen width when placing the follow bounds.
	/// </summary>
	public int clampMargin = 20;

	private GameObject copFollowerObject;

	private float lastFlashTime;

	private Renderer redRenderer;

	private Renderer blueRenderer;

	private float lastPercent;

	private Transform _transform;

	private bool busted;

	private bool crashed;

	private bool stopVolume;

	private AudioSource _audio;

	private bool activatedFollower;

	private bool evaded;

	private bool stoppedSiren;

	private bool fadedUpAlpha;

	private BikeSettings bikeSettings;

	private float motorcycleLoopCycle;

	private bool following = true;

	private int screenPixelWidth;

	/// <summary>
	/// World-x follow bounds: Update treats x below maxPosL.x and above maxPosR.x as inside the
	/// window.
	/// </summary>
	private Vector3 maxPosR;

	private Vector3 maxPosL;

	private bool playerIsRicky;

	private bool begunCrash;

	[HideInInspector]
	public int evadedCount;

	[HideInInspector]
	public float fastestEvadeTime;

	private float copStartEvadeTime;

	private bool stopCop;

	public virtual void ResetCopStats()
	{
		evadedCount = 0;
		// A large start value, so the first evade always counts as the fastest.
		fastestEvadeTime = 10000;
	}

	public virtual void Awake()
	{
		_transform = transform;
		_audio = audio;
	}

	public virtual void Start()
	{
		ResetCopStats();
		Restart();
		redRenderer = redLight.GetComponent(typeof(Renderer)) as Renderer;
		blueRenderer = blueLight.GetComponent(typeof(Renderer)) as Renderer;
		// Bike cops look up the follower they hand over to, while road cops compute their bounds
		// and push the first tint and volume.
		if (onBike) {
			copFollowerObject = GameObject.FindWithTag("CopFollowObject");
		} else {
			screenPixelWidth = Screen.width;
			CalculatePixelOffsetAndClampBounds();
			SetCopDistance(distancePercent);
		}
	}

	public virtual void CalculatePixelOffsetAndClampBounds()
	{
		var combinedBounds = copMeter.renderer.bounds;
		var wPtrR = Camera.main.WorldToScreenPoint(new Vector3(copMeter.transform.position.x + combinedBounds.extents.x, copMeter.transform.position.y, copMeter.transform.position.z));
		var wPtrL = Camera.main.WorldToScreenPoint(new Vector3(copMeter.transform.position.x - combinedBounds.extents.x, copMeter.transform.position.y, copMeter.transform.position.z));
		var wPos = Camera.main.WorldToScreenPoint(copMeter.transform.position);
		var wPixelOffset = wPtrL.x - wPtrR.x;
		// If wPtrL.x - wPtrR.x is 100 pixels, this gives 50 + 20 = 70, and the bounds sit at
		// pixels 70 and width - 70.
		var pixelOffset = wPixelOffset / 2 + clampMargin;
		// The camera-to-cop distance is used as screen depth, so both bounds lie at the cop's own
		// depth.
		var distanceToMe = Vector3.Distance(Camera.main.transform.position, transform.position);
		maxPosR = Camera.main.ScreenToWorldPoint(new Vector3(screenPixelWidth - pixelOffset, wPos.y, distanceToMe));
		maxPosL = Camera.main.ScreenToWorldPoint(new Vector3(pixelOffset, wPos.y, distanceToMe));
	}

	public virtual IEnumerator CrashCop()
	{
		// Ignored after a bust or evade. begunCrash halts Update's flashing and chasing, and
		// stopVolume stops SetCopDistance from overriding the volume set here.
		if (evaded || busted) yield break;
		begunCrash = true;
		stopVolume = true;
		if (_audio.volume < 0.5f) _audio.volume = 0.5f;
		_audio.clip = copSkidSound;
		_audio.loop = false;
		_audio.Play();
		yield return new WaitForSeconds(copSkidSound.length);
		crashed = true;
		_audio.clip = copCrashSound;
		_audio.loop = false;
		_audio.Play();
		redLightColor.a = 0;
		blueLightColor.a = 0;
		redRenderer.material.SetColor("_TintColor", redLightColor);
		blueRenderer.material.SetColor("_TintColor", blueLightColor);
		yield return new WaitForSeconds(copCrashSound.length);
		StartCoroutine(EvadeCop());
	}

	public virtual void RestartCop()
	{
		if (distancePercent > 0.5f)
			distancePercent = 0.5f;
	}

	public virtual IEnumerator DisableCopMeter()
	{
		yield return new WaitForSeconds(0.5f);
		if (copMeter.activeInHierarchy)
			copMeter.SetActive(false);
	}

	public virtual IEnumerator EvadeCop()
	{
		// The meter hides after half a second and comes back when the bonus sound ends, just
		// before this cop deactivates itself.
		StartCoroutine(DisableCopMeter());
		evadedCount++;
		bonusText.StartBonus("Evaded the cops!", null, false, 0f);
		stopVolume = true;
		_audio.Stop();
		_audio.volume = 1f;
		_audio.PlayOneShot(copEvadeBonusSound);
		yield return new WaitForSeconds(copEvadeBonusSound.length);
		copMeter.SetActive(true);
		gameObject.SetActive(false);
	}

	public virtual void Restart()
	{
		activatedFollower = false;
		bikeSettings = BikeSettings.GetBikeSettings();
		// With brakes the chase starts at 0.9, leaving less room before a bust.
		if (bikeSettings.hasBrakes)
			distancePercent = 0.9f;
		else
			distancePercent = 0.5f;
		playerIsRicky = bikeSettings.character == CurrentCharacter.Ricky;
		stopCop = false;
		busted = false;
		stopVolume = false;
		crashed = false;
		lastFlashTime = 0f;
		evaded = false;
		stoppedSiren = false;
		fadedUpAlpha = false;
		redLightColor.a = 0;
		blueLightColor.a = 0;
		motorcycleLoopCycle = 0;
		following = true;
		begunCrash = false;
	}

	public virtual void StopCop()
	{
		if (onBike)
			stopCop = true;
	}

	public virtual void OnEnable()
	{
		// Road cops time the evade from here, loop the siren and fade the second motorcycle
		// source, while bike cops play the pullover sound.
		if (!onBike) {
			copStartEvadeTime = GlobalState.time;
			_audio.clip = copLoopSound;
			_audio.loop = true;
			_audio.Play();
			if (copMotorcycleAudio != null) {
				copMotorcycleAudio.volume = 1;
				StartCoroutine(FadeSecondAudioSource());
			}
		} else {
			_audio.clip = pulloverSound;
			_audio.Play();
		}
		Restart();
	}

	public virtual void SetPositionX(float curX)
	{
		var tempVector3Pos = transform.position;
		tempVector3Pos.x = curX;
		transform.position = tempVector3Pos;
	}

	public virtual void Update()
	{
		if (!activatedFollower && onBike && copFollowerObject != null && !stopCop)
		{
			// Past z 10 the bike cop turns on the follower and its direct children and passes on
			// its x. It then deactivates its own parent, which hides this object too.
			if (_transform.position.z > 10) {
				copFollowerObject.SetActive(true);
				foreach(Transform child in copFollowerObject.transform)
				{
					child.gameObject.SetActive(true);
				}
				var copFollow = copFollowerObject.GetComponentInChildren<CopLights>();
				copFollow.SetPositionX(transform.position.x);
				activatedFollower = true;
				transform.parent.gameObject.SetActive(false);
			}
		}
		//Move toward closeness
		if (!fadedUpAlpha) {
			// Alpha rises 0.5 per second until it reaches the closeness, so at 0.5 this takes
			// about a second. After that, SetCopDistance sets alpha directly.
			if (redLightColor.a < distancePercent) {
				redLightColor.a += GlobalState.deltaTime * 0.5f;
				blueLightColor.a += GlobalState.deltaTime * 0.5f;
			} else {
				fadedUpAlpha = true;
			}
		}
		if (crashed || begunCrash) return;
		if ((GlobalState.time - lastFlashTime) > flashTiming) {
			SwitchLightCycle();
		}
		if (player != null) {
			if (distancePercent != lastPercent) {
				SetCopDistance(distancePercent);
			}
			//special smooth stepping within player's focus window, so the cop is constantly riding the viewport window
			if (following && !player.witchFlying) {
				var curX = MathS.SmoothStep(_transform.position.x, player._transform.position.x, 8 * GlobalState.deltaTime);
				var tempVector3Pos = _transform.position;
				tempVector3Pos.x = curX;
				_transform.position =tempVector3Pos;
			}
			// Following stops when the cop leaves the bounds and resumes once the player is back
			// inside them.
			if (_transform.position.x < maxPosL.x && _transform.position.x > maxPosR.x) {
				following = true;
			} else if (following) {
				following = false;	
			}
			if (!following && (player._transform.position.x < maxPosL.x && player._transform.position.x > maxPosR.x)) following = true;
			if (!busted && !evaded) {
				// The step is deltaTime * 0.0018, which at 60 fps is 0.00003. While boosting
				// (times 4) with a getawayVar of 10, closeness drops 0.0012 a frame.
				var localDeltaTime = GlobalState.deltaTime * 180;
				var evaluatedDeltaTime = localDeltaTime * 0.00001f;
				if (player.boostState != BoostState.None) {
					distancePercent = MathS.Clamp01(distancePercent -= getawayVar * evaluatedDeltaTime * 4);	
				} else {
					// Without brakes, wheelies and jumps pull away and plain riding lets the cop
					// close in. With brakes, a wheelie lets the cop close in and anything else
					// pulls away.
					if (!player.hasBrakes) {
						if (player.wheelie || player.inJump || player.boostState != BoostState.None) {
							distancePercent = MathS.Clamp01(distancePercent -= (getawayVar * evaluatedDeltaTime));
						} else {
							distancePercent = MathS.Clamp01(distancePercent += (catchupVar * evaluatedDeltaTime));
						}
					} else {
						if (player.wheelie) {
							//Down
							distancePercent = MathS.Clamp01(distancePercent += (catchupVar * evaluatedDeltaTime));
						} else {
							distancePercent = MathS.Clamp01(distancePercent -= (getawayVar * evaluatedDeltaTime));
						}
					}
				}
				// A closeness of 0.5 gives 250.
				distanceFromPlayer = Mathf.CeilToInt(((1 - distancePercent)*500));

				// Clamp01 caps closeness at 1, so a bust fires on reaching it. The busted and
				// evaded flags then stop further changes.
				if (distancePercent >= 1) {
					busted = true;
					if (player.isAlive) StartCoroutine(player.GotBusted());
				} else {
					if (distancePercent <= 0.0001f) {
						evaded = true;
						if (player.isAlive) {
							if ((GlobalState.time - copStartEvadeTime) < fastestEvadeTime)
								fastestEvadeTime = (GlobalState.time - copStartEvadeTime);
							if (playerIsRicky && (GlobalState.time - copStartEvadeTime) < 15) {
								player.achievementUI.ShowAchievement("EvadeCopIn15Seconds");
							}
							StartCoroutine(EvadeCop());	
						}
					}
				}
			} else {
				// After a bust or evade the siren is stopped once, eight seconds later, with a
				// pullover sound.
				if (!stoppedSiren) {
					StartCoroutine(StopSiren());
					stoppedSiren = true;
				}
			}
		}
	}

	public virtual IEnumerator FadeSecondAudioSource()
	{
		// Volume falls 0.33 per second, so it goes from 1 to silent in about three seconds. The
		// player's death stops it at once.
		while (copMotorcycleAudio.volume > 0) {
			copMotorcycleAudio.volume -= GlobalState.deltaTime * 0.33f;
			if (!player.isAlive) {
				copMotorcycleAudio.Stop();
				yield break;
			}
			yield return null;
		}
	}


	public virtual IEnumerator StopSiren()
	{
		yield return new WaitForSeconds(8f);
		_audio.Stop();
		_audio.PlayOneShot(pulloverSound);
		yield break;
	}

	public virtual void SwitchLightCycle()
	{
		if (!blueLight.activeSelf) {
			blueLight.SetActive(true);
			redLight.SetActive(false);
		} else {
			blueLight.SetActive(false);
			redLight.SetActive(true);
		}
		lastFlashTime = GlobalState.time;
	}

	/// <summary>
	/// The parameter shadows the field. Volume follows closeness with a floor of 0.1 unless
	/// stopVolume is set, and lastPercent lets Update call this only on change.
	/// </summary>
	public virtual void SetCopDistance(float distancePercent)
	{
		if (fadedUpAlpha) {
			redLightColor.a = distancePercent;
			blueLightColor.a = distancePercent;
		}
		redRenderer.material.SetColor("_TintColor", redLightColor);
		blueRenderer.material.SetColor("_TintColor", blueLightColor);
		if (!stopVolume) {
			if (distancePercent < 0.1f) {
				_audio.volume = 0.1f;
			} else {
				_audio.volume = distancePercent;
			}
		}
		lastPercent = distancePercent;
	}

	public virtual void Main()
	{
	}
}
