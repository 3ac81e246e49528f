// Stand-in for the Google Mobile Ads (Admob) plugin: ads load at once and are recorded when shown; the host closes an interstitial or fails a load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public int width { get; private set; }
		public int height { get; private set; }
		public AdSize(int width, int height) { this.width = width; this.height = height; }
	}

	public class AdRequest
	{
		public List<string> testDevices { get; private set; }

		public class Builder
		{
			readonly List<string> testDevices = new List<string>();
			public Builder AddTestDevice(string deviceId) { testDevices.Add(deviceId); return this; }
			public AdRequest Build() { return new AdRequest { testDevices = new List<string>(testDevices) }; }
		}
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public string adUnitId { get; private set; }
		public AdSize size { get; private set; }
		public AdPosition position { get; private set; }
		public bool isShowing { get; private set; }
		public bool destroyed { get; private set; }

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.size = size;
			this.position = position;
		}

		// A banner shows as soon as it has loaded, until hidden.
		public void LoadAd(AdRequest request)
		{
			if (destroyed) return;
			isShowing = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}
		public void Show() { if (!destroyed) isShowing = true; }
		public void Hide() { isShowing = false; }
		public void Destroy() { destroyed = true; isShowing = false; }

		// Host side: the network answers the last load with an error.
		public void HostFailToLoad(string message) { isShowing = false; AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }); }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		// The interstitial shown last, for the host to close.
		public static InterstitialAd lastShown { get; private set; }
		public static int timesShown { get; private set; }

		public string adUnitId { get; private set; }
		bool loaded, destroyed;
		public bool isShowing { get; private set; }

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			if (destroyed) return;
			loaded = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}
		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded || destroyed) return;
			loaded = false;
			isShowing = true;
			lastShown = this;
			timesShown++;
			Debug.Log("Admob interstitial shown: " + adUnitId);
		}
		public void Destroy() { destroyed = true; loaded = isShowing = false; }

		// Host side: the user closes the shown ad, or the network answers the load with an error.
		public void HostClose()
		{
			if (!isShowing) return;
			isShowing = false;
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
		public void HostFailToLoad(string message) { loaded = false; AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }); }
	}
}
