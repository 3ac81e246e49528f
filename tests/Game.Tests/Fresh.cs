using UnityEngine;

// A fresh start of the program: an empty world and empty prefs, the game's static state of an earlier test
// set back, then scene 0 as the start builds it, run until the menu level is loaded.
static class Fresh
{
	public static Loader Start(bool withServer = false)
	{
		if (withServer)
			GameServerProcess.Ensure();
		else
			System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Host.Reset();
		LaneSplitterPurchases.purchasedItems.Clear();
		LaneSplitterPurchases.chosenFreeHero = string.Empty;
		AppStore.purchasePending = false;
		SetStatic(typeof(AppStore), "restoringItems", false);
		PlayerSession.config = new PlayerSession.ServerConfig();
		PlayerSession.trial = new PlayerSession.TrialConfig();
		DeviceUtils.dialogShowing = false;
		// The billing answers go to the handlers of this start's AppStore only, as on a device.
		foreach (var f in typeof(GoogleIABManager).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
			if (typeof(System.Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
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
