/*
 * Loads a bottom banner and keeps one full-screen interstitial ready, all through static state
 * shared by every caller. Init marks the class ready and requests the banner; whichever way the
 * banner load ends, its handler requests the interstitial. ShowInterstitial shows that ad only
 * once it has loaded and tells PlayerSession. Closing or failing to load destroys the ad and
 * notifies PlayerSession, and only a close loads the next one. Shutdown destroys both ads and
 * stops further reloads.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Admob
{

    private static readonly string[] testDeviceIds = new string[] {"YOUR_TEST_DEVICE_ID_1", "YOUR_TEST_DEVICE_ID_2"};

    private const string TopBannerId = "YOUR_ADMOB_BANNER_UNIT_ID";
    private const string InterstitialId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    /// <summary>
    /// Set by Init and cleared by Shutdown; the banner show and hide calls and ShowInterstitial do
    /// nothing while it is false.
    /// </summary>
    public static bool initialized { get; private set; }

	private static BannerView bannerView;
	private static InterstitialAd interstitial;

	/// <summary>
	/// Moves from NONE to REQUESTED when a load starts, to SHOWN when the ad is displayed, and back
	/// to NONE when the ad is destroyed.
	/// </summary>
	private enum IntersitialState
	{
		NONE,
		REQUESTED,
		SHOWN
	}

	static IntersitialState intState = IntersitialState.NONE;
    /// <summary>
    /// Follows only ShowBannerAd and HideBannerAd calls, so a banner hidden in RequestAdmobBanner
    /// or a failed banner load leaves it unchanged.
    /// </summary>
    private static bool displayingAd = false;
    /// <summary>
    /// Only Shutdown sets this and nothing clears it, so after Shutdown ShowInterstitial always
    /// returns false, even if Init runs again.
    /// </summary>
    private static bool shuttingDown = false;
    /// <summary>
    /// The frame of the last ShowBannerAd call; AdHider leaves a banner shown within the last frames alone.
    /// </summary>
    public static int lastCycleUpdateFrame { get; private set; }

    public static void Init()
    {
        Debug.Log("Admob.Init()");

        initialized = true;

        RequestAdmobBanner();
    }

    public static bool IsEnabled()
    {
        return initialized;
    }

	public static void Shutdown()
	{
        shuttingDown = true;
        displayingAd = false;
        initialized = false;

		if (bannerView != null)
		{
			bannerView.Destroy();
            bannerView = null;
		}

		if (interstitial != null)
		{
			interstitial.Destroy();
			interstitial = null;
		}
	}

	public static void RequestAdmobBanner()
	{
        Debug.Log("Admob.RequestAdmobBanner()");

        // The banner and its handlers are created once; later calls reuse it and only send a new
        // load request.
        if (bannerView == null)
        {
            bannerView = new BannerView(TopBannerId, AdSize.Banner, AdPosition.Bottom);

            // Register for ad events.
            bannerView.AdFailedToLoad += HandleBannerAdFailedToLoad;
            bannerView.AdLoaded += HandleBannerAdLoaded;
        }

        AdRequest.Builder builder = new AdRequest.Builder();
        foreach(string testId in testDeviceIds)
        {
            builder.AddTestDevice(testId);
        }
        AdRequest request = builder.Build();

		// Load the banner with the request.
		bannerView.LoadAd(request);

        // The banner still loads when another network owns the banner slot; it is just kept
        // hidden.
        if (PlayerSession.config.banner != AdNetwork.Admob)
        {
            bannerView.Hide();
        }
	}

	private static void HandleBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
			Debug.Log("HandleBannerAdFailedToLoad event received with message: "
			           	+ e.Message);
		
		// Both banner outcomes request the interstitial; the null check in RequestInterstitial
		// makes repeated calls do nothing while one exists.
		RequestInterstitial();
	}

	private static void HandleBannerAdLoaded(object sender, System.EventArgs args)
	{
        Debug.Log("HandleBannerAdLoaded event received.");
		
		RequestInterstitial();
	}

    public static void HideBannerAd()
    {
        displayingAd = false;
        if (initialized && bannerView != null)
        {
            bannerView.Hide();
        }
    }
    
    public static void ShowBannerAd()
    {
        lastCycleUpdateFrame = Time.frameCount;
        if (initialized && bannerView != null)
        {
            displayingAd = true;
            bannerView.Show();
        }
    }

    public static bool IsBannerActive()
    {
        return displayingAd;
    }
	
	public static void RequestInterstitial()
	{
		// Only one interstitial is held at a time, so a call while one is loading or showing
		// returns here.
		if (interstitial != null)
		{
			return;
		}

		interstitial = new InterstitialAd(InterstitialId);
        interstitial.AdClosed += HandleAdClosed;
		interstitial.AdFailedToLoad += HandleAdFailedToLoad;
        AdRequest.Builder builder = new AdRequest.Builder();
        foreach(string testId in testDeviceIds)
        {
            builder.AddTestDevice(testId);
        }
        AdRequest request = builder.Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);

            intState = IntersitialState.REQUESTED;
	}

    public static bool ShowInterstitial()
    {
	    bool result = false;

        if (initialized && !shuttingDown)
        {
            if (interstitial != null && intState == IntersitialState.REQUESTED)
            {
                // A requested ad that has not finished loading is left in place and the call
                // returns false, so the caller can try again later.
                if (interstitial.IsLoaded())
                {
                    intState = IntersitialState.SHOWN;
                    interstitial.Show();
                    PlayerSession.OnShowInterstitial();
                    result = true;
                }
            }
            else if (interstitial == null)
            {
                // Starts a load and still returns false, so no ad is shown on this call.
                RequestInterstitial();
            }
        }

        return result;
    }

    private static void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		// A failed load is not retried here; the next load starts when ShowInterstitial finds no
		// ad or a banner event fires.
		DestroyIntersitialAd(false);
	}

	private static void HandleAdClosed(object sender, System.EventArgs e)
	{
        DestroyIntersitialAd(true);
	}

	private static void DestroyIntersitialAd(bool loadNext)
	{
		interstitial.Destroy();
		interstitial = null;
		intState = IntersitialState.NONE;
		// Called on both close and failed load, and before any reload starts.
		PlayerSession.OnClosedInterstitial();

        if (loadNext && !shuttingDown)
        {
            RequestInterstitial();
        }
    }

    public static bool IsInterstitialActive()
    {
        return intState == IntersitialState.SHOWN;   
    }
}
