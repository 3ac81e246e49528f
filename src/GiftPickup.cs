/*
 * One component handles every collectible kind, chosen by pickupType. Awake caches the player and
 * traffic director where needed and picks the object to hide on collection: the grandparent for
 * gifts, itself for coins, and the parent for the other listed kinds. OnEnable re-arms the trigger
 * and flare state and, for coins, takes the next coin value to set material and points. Update
 * animates only the pumpkin flicker. OnTriggerEnter routes the pickup to the car, player or
 * director, then parks the hidden object far away and deactivates it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GiftPickup : MonoBehaviour
{
	public int pointsValue;
	public PickupType pickupType;
	public Color brightColor;
	public Color darkColor;
	public Material smallCoinMaterial;
	public Material mediumCoinMaterial;
	public Material largeCoinMaterial;
	public CoinValue coinValue;
	private trafficDirector trafficDir;
	private GameObject objectToDisable;
	private Transform _transform;
	private Collider _collider;
	private Renderer _renderer;
	private carBehavior _car;
	private playerScript plyr;
	private float percent;
	private Color curColor;
	private bool change;
	private float timeStamp;
	private float curFlareTime;
	private int dir;
	private float colorFactor;
	private Color origDarkColor;
	private Color origBrightColor;
	
	public GiftPickup ()
	{
	}
	
	public virtual void Awake ()
	{
		// Update overwrites darkColor and brightColor with scaled copies, and the scaling always
		// starts from these originals, so colours don't drift. For example, factor 1.2 on a dark
		// red of 0.5 gives 0.6, and the next cycle scales 0.5 again.
		this.origDarkColor = this.darkColor;
		this.origBrightColor = this.brightColor;
		this._transform = transform;
		// Cached because OnEnable sets isTrigger on it each time the object is reused.
		this._collider = this.collider;
		switch (this.pickupType) {
			case PickupType.Gift:
			{
				// Gifts don't look up the player; they report through the car set by
				// SetCarBehavior.
				this.objectToDisable = this._transform.parent.parent.gameObject;
				return;
			}
			case PickupType.Coin:
			{
				// Coins need the player for AddCoin, the traffic director for the next coin value
				// and effect, and the child renderer to receive the value's material.
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.trafficDir = this.plyr.globalState.trafficDir;
				this._renderer = (Renderer)this.GetComponentInChildren(typeof(Renderer));
				this.objectToDisable = this.gameObject;
				return;
			}
			case PickupType.Pumpkin:
			{
				// Pumpkins only call the player, so no traffic director is fetched.
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.objectToDisable = this._transform.parent.gameObject;
				return;
			}
			case PickupType.BonusScoreMultiplier:
			{
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.trafficDir = this.plyr.globalState.trafficDir;
				this.objectToDisable = this._transform.parent.gameObject;
				return;
			}
			case PickupType.BonusFrenzy:
			{
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.trafficDir = this.plyr.globalState.trafficDir;
				this.objectToDisable = this._transform.parent.gameObject;
				return;
			}
			case PickupType.BonusMagnet:
			{
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.trafficDir = this.plyr.globalState.trafficDir;
				this.objectToDisable = this._transform.parent.gameObject;
				return;
			}
			case PickupType.BonusMegaCoin:
			{
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.trafficDir = this.plyr.globalState.trafficDir;
				this.objectToDisable = this._transform.parent.gameObject;
				return;
			}
			case PickupType.BonusDailyCoin:
			{
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.trafficDir = this.plyr.globalState.trafficDir;
				this.objectToDisable = this._transform.parent.gameObject;
				return;
			}
			case PickupType.RocketPart:
			{
				this.plyr = (playerScript)GameObject.FindWithTag("Player").GetComponent(typeof(playerScript));
				this.trafficDir = this.plyr.globalState.trafficDir;
				this.objectToDisable = this._transform.parent.gameObject;
				return;
			}
			// Any other type caches nothing, so objectToDisable stays null.
			default:
			{
				return;
			}
		}
	}
	
	public virtual void OnDisable ()
	{
		// These kinds return without touching their parent when this component is disabled. Only
		// gifts, coins and unlisted types reach the reset below.
		if (this.pickupType == PickupType.BonusFrenzy || this.pickupType == PickupType.BonusMagnet || this.pickupType == PickupType.BonusMegaCoin || this.pickupType == PickupType.BonusDailyCoin || this.pickupType == PickupType.Pumpkin || this.pickupType == PickupType.RocketPart || this.pickupType == PickupType.BonusScoreMultiplier) {
			return;
		}
		if (this.objectToDisable != null) {
			this.objectToDisable.transform.position = new Vector3(1000, 1000, 1000);
			// For coins the target is this object, which is already being disabled, so only a
			// separate target is deactivated here.
			if (this.objectToDisable != this.gameObject) {
				this.objectToDisable.SetActive(false);
			}
		}
	}
	
	public virtual void OnEnable ()
	{
		// Each reuse starts the pumpkin flare afresh in the dark-to-bright direction with a new
		// duration.
		this._collider.isTrigger = true;
		this.change = true;
		this.percent = 0;
		this.dir = 1;
		if (this.pickupType == PickupType.Coin) {
			// The value is read on every enable, so a reused coin takes whatever size the traffic
			// director offers now. Small, Medium and Large give 1, 2 and 3 points, and any other
			// value leaves the material and points as they were.
			this.coinValue = this.trafficDir.nextCoinValue;
			switch (this.coinValue) {
				case CoinValue.Small:
				{
					this._renderer.material = this.smallCoinMaterial;
					this.pointsValue = 1;
					break;
				}
				case CoinValue.Medium:
				{
					this._renderer.material = this.mediumCoinMaterial;
					this.pointsValue = 2;
					break;
				}
				case CoinValue.Large:
				{
					this._renderer.material = this.largeCoinMaterial;
					this.pointsValue = 3;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Must be called for gifts before a trigger, since the gift case reports through _car.
	/// </summary>
	public virtual void SetCarBehavior (carBehavior cb)
	{
		this._car = cb;
	}
	
	public virtual void Update ()
	{
		switch (this.pickupType) {
			// Each flare phase lasts a random 0.1 to 0.4 s. While dir is 1 the colour goes from
			// dark to bright, and while it is 0 from bright to dark. percent is elapsed time over
			// duration, clamped to 1; for example, 0.1 s into a 0.2 s phase gives 0.5.
			case PickupType.Pumpkin:
			{
				if (this.change) {
					this.curFlareTime = UnityEngine.Random.Range(0.1F, 0.4F);
					this.change = false;
					this.timeStamp = GlobalState.time;
				}
				if (this.dir != 0) {
					this.percent = MathS.Min((GlobalState.time - this.timeStamp) / this.curFlareTime, 1F);
					this.curColor = Color.Lerp(this.darkColor, this.brightColor, this.percent);
					this.renderer.material.color = this.curColor;
				}
				else {
					this.percent = MathS.Min((GlobalState.time - this.timeStamp) / this.curFlareTime, 1F);
					this.curColor = Color.Lerp(this.brightColor, this.darkColor, this.percent);
					this.renderer.material.color = this.curColor;
				}
				// At the end of a phase, change makes the next Update pick a new duration and
				// timestamp. The direction flips, and the colour the next phase heads for is
				// rescaled: dark by 1 to 1.3, bright by 0.8 to 1.
				if (!(this.percent < 1)) {
					this.change = true;
					this.percent = 0;
					if (this.dir != 0) {
						this.colorFactor = UnityEngine.Random.Range(1F, 1.3F);
						this.darkColor = new Color(this.origDarkColor.r * this.colorFactor, this.origDarkColor.g * this.colorFactor, this.origDarkColor.b * this.colorFactor, 1);
						this.dir = 0;
					}
					else {
						this.colorFactor = UnityEngine.Random.Range(0.8F, 1F);
						this.dir = 1;
						this.brightColor = new Color(this.origBrightColor.r * this.colorFactor, this.origBrightColor.g * this.colorFactor, this.origBrightColor.b * this.colorFactor, 1);
					}
				}
				break;
			}
		}
	}
	
	public virtual void OnTriggerEnter ()
	{
		// The collider that entered isn't checked; any trigger contact counts.
		switch (this.pickupType) {
			case PickupType.Gift:
			{
				this._car.GiftPickedUp(this._transform.position, this.pointsValue);
				// The gift's top object is detached from its own parent before being parked and
				// deactivated below.
				this.objectToDisable.transform.parent = null;
				break;
			}
			case PickupType.Coin:
			{
				// Points and effect use the position at collection, before the object is moved
				// below.
				this.plyr.AddCoin(this.pointsValue, this._transform.position);
				this.trafficDir.SpawnCoinEffect(this._transform.position, this.coinValue);
				break;
			}
			case PickupType.Pumpkin:
			{
				// Started on the player so the coroutine keeps running after this object is
				// deactivated.
				this.plyr.StartCoroutine(this.plyr.PickedUpPumpkin());
				break;
			}
			case PickupType.BonusFrenzy:
			{
				this.trafficDir.SetNextScenario(true);
				break;
			}
			case PickupType.BonusMagnet:
			{
				this.trafficDir.StartBonusMagnet();
				break;
			}
			case PickupType.BonusMegaCoin:
			{
				this.plyr.PickedUpMegaCoin(this.pointsValue, this._transform.position);
				break;
			}
			case PickupType.RocketPart:
			{
				this.plyr.PickedUpRocketPart(this._transform.position);
				break;
			}
			case PickupType.BonusScoreMultiplier:
			{
				this.plyr.StartBonusMultiplier();
				break;
			}
			case PickupType.BonusDailyCoin:
			{
				this.plyr.PickedUpDailyBonus(this._transform.position);
				break;
			}
		}
		// Runs for every kind after the switch.
		this.objectToDisable.transform.position = new Vector3(1000, 1000, 1000);
		this.objectToDisable.SetActive(false);
	}
	
	public virtual void Main ()
	{
	}
}
