/*
 * Bridges Tapjoy to the game: it requests and caches placements by name, shows them through a
 * coroutine that waits up to a timeout, and turns offer-wall points into game coins. Coins flow
 * from a balance request, to a spend of the whole balance, to crediting AppStore with the amount
 * spent. The gettingBalance and spentPoints flags keep only one request of each kind in flight.
 * Placement requests made before Tapjoy connects are queued in pendingCache and replayed by
 * Update. All state is static, but ShowPlacement and the delayed balance check need a live
 * instance to run coroutines on.
 */
using UnityEngine;
using TapjoyUnity;
using System;
using System.Collections;
using System.Collections.Generic;

public class TapjoyLaneSplitter : MonoBehaviour
{
    /// <summary>
    /// Holds one entry per placement name. CachePlacement replaces an entry once its content has
    /// been shown, so each show uses a fresh request.
    /// </summary>
    private static Dictionary<string, PlacementInfo> placementDict = new Dictionary<string, PlacementInfo>();
    /// <summary>
    /// Placement names asked for while disconnected; as a set, repeated requests for one name are
    /// cached only once.
    /// </summary>
    private static HashSet<string> pendingCache = new HashSet<string>();
    /// <summary>
    /// Points sent to Tapjoy in the current spend request. Zero means no spend is pending, and
    /// SpendCurrency starts no other spend until the response or failure handler resets it.
    /// </summary>
    private static int spentPoints = 0;
    /// <summary>
    /// True while a balance request is outstanding, so repeated calls send only one; both the
    /// response and the failure handler clear it.
    /// </summary>
    private static bool gettingBalance = false;
    /// <summary>
    /// Seconds to wait after an offer view closes before asking for the balance.
    /// </summary>
    private static float checkRewardDelay = 6.0f;

    public static bool showingContent { get; private set; }

    public static bool initialized { get; private set; }

    void OnApplicationPause(bool didPause)
    {
        if(!didPause)
        {
            // On resume, the balance is fetched so points earned while away become coins.
            UpdateBalance();
        }
    }
    
    // singleton stuff
    private const string APP_START = "AppStart";
    private static TapjoyLaneSplitter _instance = null;

    void Awake()
    {
        if (_instance != null)
        {
            UnityEngine.Object.Destroy(this);
            return;
        }
        _instance = this;
    }
    
    /// <summary>
    /// contentWasShown marks a placement as used, which makes CachePlacement request a new one.
    /// </summary>
    class PlacementInfo
    {
        public TJPlacement placement;
        public bool contentWasShown;
    }

    void OnEnable()
    {
        // Placement register
        TJPlacement.OnRequestSuccess        += HandleRequestSuccess;
        TJPlacement.OnRequestFailure        += HandleOnRequestFailure;
        TJPlacement.OnContentReady          += HandleContentReady;
        TJPlacement.OnRewardRequest         += HandleOnRewardRequest;
        TJPlacement.OnPurchaseRequest       += HandleOnPurchaseRequest;
        
        TJPlacement.OnContentShow           += HandleOnContentShow;
        TJPlacement.OnContentDismiss        += HandleOnContentDismiss;
        
        // Tapjoy register
        Tapjoy.OnConnectSuccess             += HandleConnectSuccess;
        Tapjoy.OnConnectFailure             += HandleConnectFailure;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse      += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
        Tapjoy.OnEarnedCurrency             += HandleOnEarnedCurrency;
        Tapjoy.OnViewDidOpen                += HandleOnViewDidOpen;
        Tapjoy.OnViewDidClose               += HandleOnViewDidClose;
        
        // Set once the handlers are attached; it is never cleared on disable.
        initialized = true;
    }

    void OnDisable()
    {
        TJPlacement.OnRequestSuccess        -= HandleRequestSuccess;
        TJPlacement.OnRequestFailure        -= HandleOnRequestFailure;
        TJPlacement.OnContentReady          -= HandleContentReady;
        TJPlacement.OnRewardRequest         -= HandleOnRewardRequest;
        TJPlacement.OnPurchaseRequest       -= HandleOnPurchaseRequest;
        
        TJPlacement.OnContentShow           -= HandleOnContentShow;
        TJPlacement.OnContentDismiss        -= HandleOnContentDismiss;
        
        Tapjoy.OnConnectSuccess             -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure             -= HandleConnectFailure;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse      -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
        Tapjoy.OnEarnedCurrency             -= HandleOnEarnedCurrency;
        Tapjoy.OnViewDidOpen                -= HandleOnViewDidOpen;
        Tapjoy.OnViewDidClose               -= HandleOnViewDidClose;
    }
    
    void Update()
    {
        // Replays queued placement requests once connected. While connected, CachePlacement never
        // adds to pendingCache, so the set is not changed while it is looped over here.
        if (!Tapjoy.IsConnected) {
            return;   
        }
        if (pendingCache.Count == 0) {
            return;
        }
        foreach (string placementName in pendingCache) {
            CachePlacement(placementName);
        }
        pendingCache.Clear();
    }
    

    private static void SpendCurrency(int amount)
    {
        // Spends points only when connected, with no spend pending, a positive amount and no game
        // running; a skipped amount stays in the Tapjoy balance for a later check. For example, a
        // balance of 40 sets spentPoints to 40, and the spend response then credits 40 to
        // AppStore.
        if (Tapjoy.IsConnected && spentPoints == 0 && amount > 0 && !PlayerSession.isPlayingGame) {
            spentPoints = amount;
            Tapjoy.SpendCurrency(amount);
        }
    }
    
    public static void OnOpenStore()
    {
        Debug.Log("OnOpenStore");
        UpdateBalance();
    }
    
    private static void UpdateBalance()
    {
        if (Tapjoy.IsConnected) {
            if (!gettingBalance) {
                Tapjoy.GetCurrencyBalance();
                gettingBalance = true;
            }
        }
    }
    
    // Sometimes we don't get HandleContentDismiss when the user closes the ad, so
    // HandleViewDidClose waits and waits and updates the balance more than once.
    // So we put a delay in HandleViewDidClose to reduce the number of updates.
    
    IEnumerator DoDelayedUpdateBalance()
    {
        // Waits checkRewardDelay seconds, six by default, then sends a single balance request.
        yield return new WaitForSeconds(TapjoyLaneSplitter.checkRewardDelay);
        Debug.Log("Delayed update balance");
        UpdateBalance();
    }
    
    private void DelayedUpdateBalance()
    {
        StartCoroutine(DoDelayedUpdateBalance());
    }
    
    public static void CachePlacement(string placementName)
    {
        if (Tapjoy.IsConnected)
        {
            PlacementInfo cachedInfo;
            placementDict.TryGetValue(placementName, out cachedInfo);
            // Requests content when there is no entry or its content was already shown. An entry
            // still waiting is left alone, so two calls in a row send only one request.
            if (cachedInfo == null || cachedInfo.contentWasShown) {
                // remove the old one if it exists
                if (cachedInfo != null) {
                    placementDict.Remove(placementName);
                }
                TJPlacement placement = TJPlacement.CreatePlacement(placementName);
                PlacementInfo pinfo = new PlacementInfo(); 
                pinfo.placement = placement;
                placementDict.Add(placementName, pinfo);
                placement.RequestContent();
            }
        }
        else
        {
            pendingCache.Add(placementName);
        }
    }

    static IEnumerator WaitForContentWithTimeout(PlacementInfo pinfo, float timeout)
    {
        // Polls once per frame: it shows content as soon as it is ready and marks it shown. It
        // gives up if a game starts or if timeout seconds of real time pass.
        float startTime = Time.realtimeSinceStartup;
        while (true) {
            if (PlayerSession.isPlayingGame) {
                yield break;
            }
            if (pinfo.placement.IsContentReady()) {
                pinfo.placement.ShowContent();
                pinfo.contentWasShown = true;
                yield break;
            }
            if (Time.realtimeSinceStartup - startTime >= timeout) {
                yield break;
            }
            yield return null;
        }
    }
    
    // timeout is NOT a typo -- in C#, "1f" is a float literal version of "1"
    public static bool ShowPlacement(string placementName, float timeout = 1f)
    {
        if (Tapjoy.IsConnected)
        {
            // While connected, CachePlacement always leaves an entry for this name, so the lookup
            // below finds one.
            CachePlacement(placementName);
            PlacementInfo pinfo = placementDict[placementName];
            // StartCoroutine runs the coroutine up to its first yield before returning. If content
            // is already ready, it is shown and true is returned. Otherwise false is returned,
            // even if the content appears later within the timeout. _instance must be set for this
            // call.
            _instance.StartCoroutine(WaitForContentWithTimeout(pinfo, timeout));
            return pinfo.contentWasShown;
        }
        else
        {
            Debug.Log("Tapjoy.Placement failed, not connected. " + placementName);
            return false;
        }
    }
    
    public static void ShowOfferWall()
    {
        Tapjoy.ShowOffers();
    }
    
    private static void HandleConnectSuccess()
    {
        Debug.Log("C#: HandleConnectSuccess");
        UpdateBalance();
        // After connecting, it checks for unspent points and tries the AppStart placement with a
        // one-second wait.
        ShowPlacement(APP_START, 1.0f);
    }
    
    private static void HandleConnectFailure()
    {
        Debug.Log("C#: HandleConnectFailure");
    }
    
    private static void HandleOnRequestFailure(TJPlacement placement, string error)
    {
        // The failed entry counts as used, so the next CachePlacement requests the placement again.
        foreach (PlacementInfo pinfo in placementDict.Values)
            if (pinfo.placement == placement)
                pinfo.contentWasShown = true;
    }

    private static void HandleOnViewDidOpen(int viewType)
    {
        Debug.Log("C#: HandleOnViewDidOpen");
        PlayerSession.ResetInterstitialCooldown();
    }

    private static void HandleOnViewDidClose(int viewType)
    {
        Debug.Log("C#: HandleOnViewDidClose");
        // The check is skipped when no instance exists to run the coroutine.
        if (_instance != null) {
            _instance.DelayedUpdateBalance();
        }
        PlayerSession.ResetInterstitialCooldown();
    }

    private static void HandleOnEarnedCurrency(string currencyName, int amount)
    {
        Debug.Log("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
        // Earned points are spent at once. If a spend is already pending, this amount is left in
        // the balance for a later check.
        SpendCurrency(amount);
    }
    
    private static void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
        gettingBalance = false;
        // A zero balance means there is nothing to convert, so no spend is sent.
        if (balance > 0) {
            SpendCurrency(balance);
        }
    }
    
    private static void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
        gettingBalance = false;
    }

    private static void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
        // Credits the amount this class asked to spend, not the balance reported back.
        AppStore.SpentTapPoints(spentPoints); 
        spentPoints = 0;
    }
    
    private static void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
        // Clears the pending spend so a later balance check can try again; no coins are credited.
        spentPoints = 0;
    }
    
    private static void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        Debug.Log("HandleOnPurchaseRequest. productId " + productId);
    }
    
    private static void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        Debug.Log("HandleOnRewardRequest. itemId " + itemId + " quantity " + quantity);
    }

    private static void HandleRequestSuccess(TJPlacement placement)
    {
        Debug.Log("Tapjoy.RequestSuccess()");
        // Without content (no fill) the entry counts as used too, as after a failed request.
        if (!placement.IsContentAvailable())
            HandleOnRequestFailure(placement, "No content");
    }
    
    private static void HandleContentReady(TJPlacement placement)
    {
        Debug.Log("Tapjoy.ContentReady()");
    }

    private static void HandleOnContentShow(TJPlacement placement)
    {
        Debug.Log("Tapjoy.OnContentShow()");
        // The show and dismiss handlers drive showingContent and let PlayerSession pause and
        // resume around the ad.
        showingContent = true;
        PlayerSession.OnShowInterstitial();
    }
    
    private static void HandleOnContentDismiss(TJPlacement placement)
    {
        Debug.Log("Tapjoy.OnContentDismiss");
        showingContent = false;
        PlayerSession.OnClosedInterstitial();
    }
}
