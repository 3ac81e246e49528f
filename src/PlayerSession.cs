/*
 * Keeps one persistent object that fetches ad and trial settings from a server, caches them in
 * PlayerPrefs with a checksum, and decides when interstitials may be shown. Static callers such as
 * MonetizeEvent and SaveKiipMoment only queue an action, and only after the cooldown and state
 * checks pass. Update then runs the queued actions for a single network, chosen from the competing
 * ad cycle, and clears the queue. Awake loads the cached settings and sets up ads before Start
 * begins the server session, and resuming the app after the refresh interval fetches the settings
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerSession : MonoBehaviour
{
	/// <summary>
	/// Ad settings from the server; the field initialisers are the values kept until a cached or
	/// fetched config replaces the static instance.
	/// </summary>
	public class ServerConfig
	{
		public AdNetwork startingUp;
		public bool kiip = true;
		public AdNetwork banner = AdNetwork.Admob;
		public AdNetwork loadingMenu = AdNetwork.Admob;
		public AdNetwork gameOver = AdNetwork.Admob;
		public AdNetwork charReselect = AdNetwork.Admob;
		public AdNetwork exitStore = AdNetwork.Tapjoy;
		public float interstitialCooldown = 60f;
		public int rewardedVideoCoinAmount = 250;
		/// <summary>
		/// Update steps through this list by one entry per frame that has queued work: positions
		/// 0–4 pick Admob, Admob, Admob, Kiip, None, and position 5 wraps back to Admob. A None
		/// entry never matches a queued action, so that turn falls back to a random queued network.
		/// </summary>
		public AdNetwork[] competingAdCycle = new AdNetwork[]{AdNetwork.Admob,AdNetwork.Admob,AdNetwork.Admob,AdNetwork.Kiip,AdNetwork.None};
		/// <summary>
		/// Events not listed in the switch resolve to None, so no interstitial is queued for them.
		/// </summary>
		public AdNetwork AdNetworkForEvent (MonetizeEventType ev)
		{
			AdNetwork adNet = AdNetwork.None;
			switch (ev) {
			case MonetizeEventType.StartingUp:
				adNet = startingUp;
				break;
			case MonetizeEventType.LoadingMenu:
				adNet = loadingMenu;
				break;
			case MonetizeEventType.GameOver:
				adNet = gameOver;
				break;
			case MonetizeEventType.CharReselect:
				adNet = charReselect;
				break;
			case MonetizeEventType.ExitStore:
				adNet = exitStore;
				break;
			}
			return adNet;
		}
	}

	public class TrialConfig
	{
		public int startDay;
		public string prefab = string.Empty;
		public int days = 1;
		public int maxPlays = 3;
	}

	public class ServerAlert
	{
		public string title;
		public string msg;
		public string url;
		/// <summary>
		/// When true the dialog offers only OK; otherwise it asks yes or no. Either way the url
		/// opens only if the dialog result is true.
		/// </summary>
		public bool force;
	}

	/// <summary>
	/// alert stays null unless the server sends one, and a null alert leaves nothing pending.
	/// </summary>
	class StartSessionResponse
	{
		public ServerConfig config = new ServerConfig();
		public TrialConfig trial = new TrialConfig();
		public ServerAlert alert;
	}

	/// <summary>
	/// A non-empty error takes precedence over coinAmount.
	/// </summary>
	class CouponResponse {
		public int coinAmount;
		public string error;
	}

	const string LOGIN_URL = "https://www.session-host.example/game/startsession.php";
	const string REDEEM_URL = "https://www.session-host.example/game/redeem.php";
	/// <summary>
	/// Each value string is stored next to an int key that holds the string's StringHash XORed with
	/// SCH_MAGIC.
	/// </summary>
	const string SERVER_CONFIG_PREF = "SVRV";
	const string SERVER_CONFIG_HASH_PREF = "SVRH";
	const string SERVER_TRIAL_PREF = "SVRT";
	const string SERVER_TRIAL_HASH_PREF = "SVRTH";
	const int SCH_MAGIC = 234212237;
	/// <summary>
	/// Seconds that must pass since the last session request before resuming the app requests
	/// again.
	/// </summary>
	const float minVarsRefresh = 1800f;
	/// <summary>
	/// Set from the latest session response and consumed once by ShowPendingAlert.
	/// </summary>
	static ServerAlert pendingAlert = null;
	/// <summary>
	/// ShouldShowInterstitial blocks new requests until this time plus the cooldown has passed.
	/// </summary>
	static float lastInterstitialTime = 0f;
	public static ServerConfig config = new ServerConfig();
	public static TrialConfig trial = new TrialConfig();
	public static bool isPlayingGame = false;
	public static bool hasPendingAlert {
		get {
			return pendingAlert != null;
		}
	}
	/// <summary>
	/// Set by OnShowInterstitial and cleared by OnClosedInterstitial; while it is true nothing new
	/// is queued.
	/// </summary>
	public static bool showingInterstitial { get; private set; }
	/// <summary>
	/// Advanced only on frames that have queued actions.
	/// </summary>
	uint adCyclePos = 0;
	float lastReadVarsTime = 0f;

	class InterstitialAction
	{
		public AdNetwork adNetwork;
		public System.Action action;

		public InterstitialAction(AdNetwork adNetwork, System.Action action)
		{
			this.adNetwork = adNetwork;
			this.action = action;
		}
	}

	/// <summary>
	/// Static queue filled by the request methods during a frame and emptied by Update on the same
	/// frame.
	/// </summary>
	static List<InterstitialAction> interstitialActions = new List<InterstitialAction>();

	private void Awake ()
	{
		// Kept across scene loads so the session coroutine, the queue drain and the pause handler
		// stay alive.
		DontDestroyOnLoad (gameObject);
		// Cached settings load before ad setup and before Start's request, so the first frames use
		// the last known config.
		LoadServerVarsFromPrefs ();
		InitAdNetworks ();
	}

	void Start ()
	{
		StartCoroutine (DoStartSession ());
	}

	private void OnDestroy()
	{
		ShutdownAdNetworks ();
	}

	void Update ()
	{
		if (interstitialActions.Count == 0) {
			return;
		}
		// With the default five-entry cycle, adCyclePos 3 targets Kiip.
		AdNetwork goalNet = config.competingAdCycle[adCyclePos % config.competingAdCycle.Length];
		++adCyclePos;
		// attempt to perform the action for the network we're trying to achieve
		bool actionWasPerformed = false;
		HashSet<AdNetwork> uniqueNets = new HashSet<AdNetwork>();
		foreach (InterstitialAction interAct in interstitialActions) {
			uniqueNets.Add (interAct.adNetwork);
			if (interAct.adNetwork == goalNet) {
				actionWasPerformed = true;
				// Every queued action for the goal network runs, so two Admob requests in one
				// frame both call ShowInterstitial.
				interAct.action ();
			}
		}

		// if we failed to perform the action for the goal cycle network
		// try any random one we can
		if (!actionWasPerformed) {
			AdNetwork[] nets = new AdNetwork[uniqueNets.Count];
			uniqueNets.CopyTo (nets);
			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// Count-1 can come up; the set is non-empty because the queue was.
			AdNetwork randNet = nets[UnityEngine.Random.Range(0,nets.Length)];
			foreach (InterstitialAction interAct in interstitialActions) {
				if (interAct.adNetwork == randNet) {
					interAct.action ();
				}
			}
		}
		// Requests that were not chosen are dropped, not carried over to the next frame.
		interstitialActions.Clear ();
	}

	public static bool IsGameAdSupported ()
	{
		return true;
	}

	static void InitAdNetworks ()
	{
		// MonetizeEvent checks Admob.initialized, so with ads disabled no Admob interstitial is
		// ever queued.
		if (AppStore.AdsAreEnabled ()) {
			Admob.Init ();
		}
	}

	public static void ShutdownAdNetworks ()
	{
		Admob.Shutdown ();
	}
	
	public static IEnumerator ShowPendingAlert ()
	{
		if (pendingAlert == null) {
			yield break;
		}
		// Cleared before showing, so a second caller during the dialog finds nothing to show.
		ServerAlert alert = pendingAlert;
		pendingAlert = null;
		if (alert.force) {
			DeviceUtils.ShowOKAlertDialog (alert.title ?? string.Empty, alert.msg ?? string.Empty);
		} else {
			DeviceUtils.ShowYesNoAlertDialog (alert.title ?? string.Empty, alert.msg ?? string.Empty);
		}
		// Polls every frame until the native dialog closes, then reads its result.
		while (DeviceUtils.IsAlertDialogShowing ()) {
			yield return null;
		}
		if (DeviceUtils.GetAlertDialogResult ()) {
			Application.OpenURL (alert.url);
		}
	}

	static void ProcessGift (int amount, string dialogTitle = "Gift Received")
	{
		// Zero does nothing; a negative amount is stored but shows no dialog.
		if (amount == 0) {
			return;
		}
		AppStore.StoreLocalItem ("TotalCoins", amount);
		if (amount > 0) {
			Debug.Log ("Received " + amount + " coins");
			DeviceUtils.ShowOKAlertDialog (dialogTitle, "You received " + amount + " coins!");
		}
	}
	
	IEnumerator DoStartSession ()
	{
		// Stamped when the request starts, not when it succeeds, so a failed request still waits
		// the full refresh interval before OnApplicationPause retries.
		lastReadVarsTime = Time.realtimeSinceStartup;
		var url = LOGIN_URL + "?userId=" + WWW.EscapeURL (SystemInfo.deviceUniqueIdentifier)
			+ "&ver=" + WWW.EscapeURL (LaneSplitterInit.GetVersion ())
			+ "&pre=" + WWW.EscapeURL (LaneSplitterInit.GetVersionPrefix ());
		WWW www = new WWW (url);
		yield return www;
		if (www.error == null && www.text != null) {
			StartSessionResponse loginResponse = JSON.ToObjectSafe<StartSessionResponse>(www.text);
			if (loginResponse == null) {
				Debug.LogWarning("Invalid JSON: " + www.text);
				yield break;
			}
			// The alert and settings are applied only after a parsable response; network errors
			// and bad JSON keep the cached values.
			pendingAlert = loginResponse.alert;
			SetServerVars(loginResponse.config, loginResponse.trial);
		} else {
			Debug.Log ("server error getting vars " + www.error);
		}
	}

	public static IEnumerator DoRedeemCoupon(string couponCode)
	{
		// Codes shorter than six characters return quietly, with no busy dialog and no request.
		if (couponCode.Length < 6) {
			yield break;
		}
		DeviceUtils.ShowBusyDialog("Redeem Coupon", "Please Wait...");
		var url = REDEEM_URL + "?userId=" + WWW.EscapeURL (SystemInfo.deviceUniqueIdentifier)
			+ "&ver=" + WWW.EscapeURL (LaneSplitterInit.GetVersion ())
			+ "&pre=" + WWW.EscapeURL (LaneSplitterInit.GetVersionPrefix ())
			+ "&coupon=" + WWW.EscapeURL(couponCode);
		WWW www = new WWW (url);
		yield return www;
		DeviceUtils.HideBusyDialog();
		if (www.error == null && www.text != null) {
			CouponResponse couponResponse = JSON.ToObjectSafe<CouponResponse>(www.text);
			if (couponResponse == null) {
				Debug.LogWarning("Invalid JSON: " + www.text);
				yield break;
			}
			if (couponResponse.error != null && couponResponse.error != string.Empty) {
				// This exact error text instead deletes every PlayerPrefs key, including the
				// cached server settings, and asks for a restart.
				if (couponResponse.error == "Account reset successful") {
					PlayerPrefs.DeleteAll();
					DeviceUtils.ShowOKAlertDialog("Reset Account", "Reset successful. Restart Lane Splitter for all changes to take effect.");
				} else {
					DeviceUtils.ShowOKAlertDialog("Redeem Coupon", couponResponse.error);
				}
			} else {
				ProcessGift(couponResponse.coinAmount);
			}
		} else {
			DeviceUtils.ShowOKAlertDialog("Redeem Coupon", "WWW Error: " + www.error);
		}
	}

	public static void ShowBanner()
	{
		// Banners exist only for Admob; any other configured banner network makes ShowBanner and
		// HideBanner do nothing.
		if (config.banner == AdNetwork.Admob) {
			Admob.ShowBannerAd ();
		}
	}

	public static void HideBanner()
	{
		if (config.banner == AdNetwork.Admob) {
			Admob.HideBannerAd ();
		}
	}

	static bool ShouldShowInterstitial(float cooldownSeconds)
	{
		if (isPlayingGame) {
			return false;
		}
		if (showingInterstitial) {
			return false;
		}
		if (!AppStore.AdsAreEnabled ()) {
			return false;
		}
		if (DeviceUtils.IsAlertDialogShowing ()) {
			return false;
		}
		// With lastInterstitialTime at 100 and a cooldown of 60, requests fail until
		// realtimeSinceStartup reaches 160. Because the time starts at 0, the first cooldown
		// counts from app start.
		if (Time.realtimeSinceStartup < lastInterstitialTime + cooldownSeconds) {
			return false;
		}
		return true;
	}
	
	public static void SaveKiipMoment (string momentId, System.Action momentWasSaved)
	{
		if (!config.kiip) {
			return;
		}
		if (!ShouldShowInterstitial (config.interstitialCooldown)) {
			return;
		}
		// The moment is saved later by Update, and only if Kiip wins that frame's selection;
		// momentWasSaved runs only then.
		interstitialActions.Add (new InterstitialAction(AdNetwork.Kiip, () => {
			Kiip.saveMoment(momentId);
			if (momentWasSaved != null)
				momentWasSaved();
		}));
	}

	public static void SaveKiipMoment (string momentId, double val)
	{
		if (!config.kiip) {
			return;
		}
		if (!ShouldShowInterstitial (config.interstitialCooldown)) {
			return;
		}
		interstitialActions.Add (new InterstitialAction(AdNetwork.Kiip, () => {
			Kiip.saveMoment(momentId, val);}));
	}

	public static bool CanShowRewardedVideo()
	{
		const string zoneId = "rewardedVideo";
		return UnityEngine.Advertisements.Advertisement.IsReady (zoneId);
	}

	public static void ShowRewardedVideo()
	{
		const string zoneId = "rewardedVideo";
		if (!UnityEngine.Advertisements.Advertisement.IsReady (zoneId)) {
			return;
		}
		UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions ();
		// Coins are granted only for a Finished result; skipped or failed views give nothing.
		options.resultCallback = (result) => {
			switch (result) {
			case UnityEngine.Advertisements.ShowResult.Finished:
				ProcessGift(config.rewardedVideoCoinAmount, "Coins Awarded");
				break;
			}
		};
		UnityEngine.Advertisements.Advertisement.Show (zoneId, options);
	}

	public static void ViewFreeCoinOffers()
	{
		TapjoyLaneSplitter.ShowOfferWall ();
	}

	public static void CacheMonetizeEvent(MonetizeEventType ev)
	{
		AdNetwork adNet = config.AdNetworkForEvent (ev);
		// Only Tapjoy placements are pre-cached, keyed by the event name, which is the same key
		// MonetizeEvent later shows.
		if (adNet == AdNetwork.Tapjoy) {
			TapjoyLaneSplitter.CachePlacement (ev.ToString());
		}
	}

	public static void MonetizeEvent(MonetizeEventType ev)
	{
		MonetizeEvent (ev, config.interstitialCooldown);
	}
	
	public static void MonetizeEvent(MonetizeEventType ev, float cooldown)
	{
		// Requests are queued rather than shown, so several events raised in one frame compete in
		// Update.
		if (!ShouldShowInterstitial (cooldown)) {
			return;
		}
		System.Action action = null;
		AdNetwork adNet = config.AdNetworkForEvent (ev);
		// A network that is not ready or not handled here, such as Kiip or None, leaves action
		// null and queues nothing.
		switch (adNet) {
		case AdNetwork.Admob:
			if (Admob.initialized) {
				action = () => { Admob.ShowInterstitial();};
			}
			break;
		case AdNetwork.Tapjoy:
			if (TapjoyLaneSplitter.initialized) {
				action = () => { TapjoyLaneSplitter.ShowPlacement(ev.ToString(), 1f);};
			}
			break;
		case AdNetwork.UnityAds:
			if (UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.IsReady()) {
				action = () => { UnityEngine.Advertisements.Advertisement.Show();};
			}
			break;
		}
		if (action != null) {
			interstitialActions.Add (new InterstitialAction(adNet, action));
		}
	}

	public static void OnShowInterstitial()
	{
		showingInterstitial = true;
	}

	public static void OnClosedInterstitial()
	{
		showingInterstitial = false;
		// The cooldown therefore counts from when the ad closes.
		ResetInterstitialCooldown ();
	}

	public static void ResetInterstitialCooldown()
	{
		lastInterstitialTime = Time.realtimeSinceStartup;
	}

	private void LoadServerVarsFromPrefs () {
		string s = PlayerPrefs.GetString (SERVER_CONFIG_PREF);
		int hash = PlayerPrefs.GetInt (SERVER_CONFIG_HASH_PREF) ^ SCH_MAGIC;
		// The value is accepted only when the stored int XOR SCH_MAGIC equals the StringHash of
		// the stored string; otherwise the defaults are kept.
		if (hash == StringHash.Of(s)) {
			ServerConfig sc = JSON.ToObjectSafe<ServerConfig>(s);
			if (sc != null) {
				config = sc;
			} else {
				Debug.LogWarning("Invalid config json in prefs");
			}
		}
		s = PlayerPrefs.GetString (SERVER_TRIAL_PREF);
		hash = PlayerPrefs.GetInt (SERVER_TRIAL_HASH_PREF) ^ SCH_MAGIC;
		if (hash == StringHash.Of(s)) {
			TrialConfig t = JSON.ToObjectSafe<TrialConfig>(s);
			trial = t;
		}
	}
	
	/// <summary>
	/// Writes each value with its hash in the form LoadServerVarsFromPrefs checks. A null config
	/// keeps the current one, while trial is always written. The parameters shadow the statics,
	/// hence the PlayerSession prefix.
	/// </summary>
	private void SetServerVars (ServerConfig config, TrialConfig trial)
	{
		if (config != null) {
			var configString = JSON.ToJSONString (config, false);
			PlayerPrefs.SetString(SERVER_CONFIG_PREF, configString);
			PlayerPrefs.SetInt(SERVER_CONFIG_HASH_PREF, StringHash.Of(configString) ^ SCH_MAGIC);
			PlayerSession.config = config;
		}
		var trialString = JSON.ToJSONString (trial, false);
		PlayerPrefs.SetString(SERVER_TRIAL_PREF, trialString);
		PlayerPrefs.SetInt(SERVER_TRIAL_HASH_PREF, StringHash.Of(trialString) ^ SCH_MAGIC);
		PlayerSession.trial = trial;
		PlayerPrefs.Save();
	}

	private void OnApplicationPause(bool didPause)
	{
		// Refetches only on resume and only after minVarsRefresh: with the last request at 100 s,
		// a resume at 1950 s refetches but a resume at 1800 s does not.
		if (!didPause && Time.realtimeSinceStartup > lastReadVarsTime + minVarsRefresh) {
			StartCoroutine(DoStartSession());
		}
	}
}
