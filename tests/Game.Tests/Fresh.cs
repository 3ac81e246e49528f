using UnityEngine;

// A fresh start of the program: an empty world and empty prefs, the game's static state of an earlier test
// set back, then scene 0 as the start builds it, run until the menu level is loaded (laid out by layOutLevel).
static class Fresh
{
	public static Loader Start(bool withServer = false, System.Action<int> layOutLevel = null)
	{
		if (withServer)
			GameServerProcess.Ensure();
		else
			System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Host.Reset();
		Host.LevelLoaded += layOutLevel;
		LaneSplitterPurchases.purchasedItems.Clear();
		LaneSplitterPurchases.chosenFreeHero = string.Empty;
		AppStore.purchasePending = false;
		SetStatic(typeof(AppStore), "restoringItems", false);
		SetStatic(typeof(PlayerSession), "pendingAlert", null);
		SetStatic(typeof(PlayerSession), "lastInterstitialTime", 0f);
		foreach (System.Reflection.FieldInfo f in typeof(GoogleIABManager).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
			if (typeof(System.Delegate).IsAssignableFrom(f.FieldType))
				f.SetValue(null, null);   // the billing listeners of an earlier start's AppStore
		PlayerSession.config = new PlayerSession.ServerConfig();
		PlayerSession.trial = new PlayerSession.TrialConfig();
		DeviceUtils.dialogShowing = false;
		BikeSettings.currentInstance = null;
		BikeSettings.tempBikeSettings = string.Empty;
		Loader loader = Scene0.Build();
		Host.RunUntil(() => Application.loadedLevel == 1);
		return loader;
	}

	// A fresh start with the game server, once the first-run item restore has been answered.
	public static Loader StartSettled()
	{
		Loader loader = Start(true);
		Host.RunUntil(() => AppStore.ServerHasSentItems());
		if (DeviceUtils.IsAlertDialogShowing())
			Answer("Ok");
		return loader;
	}

	static void SetStatic(System.Type type, string field, object value)
	{
		type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, value);
	}

	// Answers the device dialog on screen, as the native side reports a tap on a button.
	public static void Answer(string button)
	{
		EtceteraAndroidManager.instance.alertButtonClicked(button);
	}
}
