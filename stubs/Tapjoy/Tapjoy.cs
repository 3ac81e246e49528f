// Stand-in for the Tapjoy SDK: not connected until the host reports a connect; answers come on a later frame; the offer wall and placements are recorded, not shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		/// <summary>
		/// Balance answers always name this fixed currency, where the SDK reports the currency set
		/// up for the app.
		/// </summary>
		const string CURRENCY = "Coins";
		static int balance;

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action<int> OnViewDidOpen;
		public static event Action<int> OnViewDidClose;

		/// <summary>
		/// Only HostConnect changes this, so nothing in the stub connects to Tapjoy, while the SDK
		/// sets it once its connect call succeeds.
		/// </summary>
		public static bool IsConnected { get; private set; }
		public static int offerWallOpened { get; private set; }
		public static bool offerWallShowing { get; private set; }

		public static void GetCurrencyBalance()
		{
			TapjoyAnswers.Later(() =>
			{
				if (IsConnected) OnGetCurrencyBalanceResponse?.Invoke(CURRENCY, balance);
				else OnGetCurrencyBalanceResponseFailure?.Invoke("Not connected");
			});
		}

		public static void SpendCurrency(int amount)
		{
			TapjoyAnswers.Later(() =>
			{
				if (!IsConnected) OnSpendCurrencyResponseFailure?.Invoke("Not connected");
				else if (amount > balance) OnSpendCurrencyResponseFailure?.Invoke("Balance too low");
				else { balance -= amount; OnSpendCurrencyResponse?.Invoke(CURRENCY, balance); }
			});
		}

		/// <summary>
		/// The offer wall is counted and flagged but never drawn, and it closes only through
		/// HostCloseOfferWall; the SDK shows the wall and closes it on the user's action.
		/// </summary>
		public static void ShowOffers()
		{
			if (!IsConnected) { Debug.Log("Tapjoy.ShowOffers: not connected"); return; }
			offerWallOpened++;
			offerWallShowing = true;
			Debug.Log("Tapjoy.ShowOffers: offer wall opened");
			TapjoyAnswers.Later(() => OnViewDidOpen?.Invoke(0));
		}

		// Host side: what the Tapjoy service would report.
		public static void HostConnect(bool success)
		{
			IsConnected = success;
			if (success) OnConnectSuccess?.Invoke(); else OnConnectFailure?.Invoke();
		}
		public static void HostBalance(int newBalance)
		{
			balance = newBalance;
			OnGetCurrencyBalanceResponse?.Invoke(CURRENCY, balance);
		}
		public static void HostEarnCurrency(int amount)
		{
			balance += amount;
			OnEarnedCurrency?.Invoke(CURRENCY, amount);
		}
		public static void HostCloseOfferWall()
		{
			offerWallShowing = false;
			OnViewDidClose?.Invoke(0);
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;

		// Host side: whether the Tapjoy service has content for the placements requested from now on.
		public static bool hostHasContent;
		public static TJPlacement lastShown { get; private set; }

		public string name { get; private set; }
		bool contentAvailable, contentReady;

		TJPlacement(string name) { this.name = name; }

		public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }

		public void RequestContent()
		{
			bool hasContent = hostHasContent;
			TapjoyAnswers.Later(() =>
			{
				if (!Tapjoy.IsConnected) { OnRequestFailure?.Invoke(this, "Not connected"); return; }
				contentAvailable = hasContent;
				OnRequestSuccess?.Invoke(this);
				if (!hasContent) return;
				contentReady = true;
				OnContentReady?.Invoke(this);
			});
		}

		public bool IsContentAvailable() { return contentAvailable; }
		public bool IsContentReady() { return contentReady; }

		public void ShowContent()
		{
			if (!contentReady) return;
			contentReady = false;
			lastShown = this;
			Debug.Log("Tapjoy placement shown: " + name);
			OnContentShow?.Invoke(this);
		}

		// Host side: the user closes the shown content.
		public void HostDismiss() { OnContentDismiss?.Invoke(this); }
	}

	public class TJActionRequest
	{
	}

	// The native side answers a call on a later frame; this object, kept across loads, delivers the answers.
	class TapjoyAnswers : MonoBehaviour
	{
		readonly List<Action> answers = new List<Action>();

		internal static void Later(Action answer)
		{
			TapjoyAnswers a = FindObjectOfType<TapjoyAnswers>();
			if (a == null)
			{
				var go = new GameObject("TapjoyUnity");
				DontDestroyOnLoad(go);
				a = go.AddComponent<TapjoyAnswers>();
			}
			a.answers.Add(answer);
		}

		void Update()
		{
			var now = answers.ToList();
			answers.Clear();
			foreach (Action answer in now) answer();
		}
	}
}
