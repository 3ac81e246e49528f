// Stand-in for the Unity Ads SDK: supported, ready after Initialize; Show records the ad and reports Finished to its callback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// The zone of every ad shown, in order ("" for the default zone).
		public static readonly List<string> shown = new List<string>();

		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isInitialized { get; private set; }
		public static string gameId { get; private set; }
		public static bool testMode { get; private set; }

		public static void Initialize(string appId, bool testMode)
		{
			gameId = appId;
			Advertisement.testMode = testMode;
			isInitialized = true;
			Debug.Log("Advertisement.Initialize " + appId);
		}

		public static bool IsReady() { return isInitialized; }
		public static bool IsReady(string zoneId) { return isInitialized; }

		public static void Show() { Show(null, null); }
		public static void Show(string zoneId, ShowOptions options)
		{
			if (!isInitialized)
			{
				options?.resultCallback?.Invoke(ShowResult.Failed);
				return;
			}
			shown.Add(zoneId ?? "");
			Debug.Log("Advertisement.Show " + zoneId);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
