/// <summary>
/// Wraps the Etcetera Android plugin's progress and alert dialogs and its review prompt behind
/// static calls. Showing an alert sets dialogShowing; the button and cancel handlers registered by
/// Init clear it and store the result, so callers poll IsAlertDialogShowing and then read
/// GetAlertDialogResult. Review outcomes are written to PlayerPrefs.
/// </summary>
public class DeviceUtils
{
    /// <summary>
    /// This is true only when the last alert closed with a "Yes" or "Ok" button, and false when it
    /// was cancelled.
    /// </summary>
    public static bool dialogResult;
    public static bool dialogShowing = false;

    /// <summary>
    /// The activity indicator methods have empty bodies and do nothing.
    /// </summary>
    public static void ShowActivityIndicator(bool allowInteraction)
    {
    }

    public static void ShowActivityIndicator(bool allowInteraction, float screenX, float screenY)
    {
    }

    public static void HideActivityIndicator()
    {
    }

    public static void ShowBusyDialog(string title_notShownOnIOS, string message)
    {
        EtceteraAndroid.showProgressDialog(title_notShownOnIOS, message);
    }

    public static void HideBusyDialog()
    {
        EtceteraAndroid.hideProgressDialog();
    }

    public static void ShowOKAlertDialog(string title, string message)
    {
        // The flag stays set until one of the handlers registered in Init runs, so Init must be
        // called first for the flag to clear.
        dialogShowing = true;
        EtceteraAndroid.showAlert(title, message, "Ok");
    }

    public static void ShowYesNoAlertDialog(string title, string message)
    {
        dialogShowing = true;
        EtceteraAndroid.showAlert(title, message, "Yes", "No");
    }

    public static bool IsAlertDialogShowing()
    {
        return dialogShowing;
    }

    public static bool GetAlertDialogResult()
    {
        return dialogResult;
    }

	public static string GetBundleVersion()
	{
        return CurrentBundleVersion.version;
	}

	public static void Init ()
	{
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;

        EtceteraAndroidManager.askForReviewWillOpenMarketEvent += OnReviewedApp;
        EtceteraAndroidManager.askForReviewDontAskAgainEvent += OnReviewDontAskAgain;
	}

	public static void Shutdown()
	{
        // Only the alert handlers are removed; the review handlers stay subscribed.
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;
	}

    static void alertCancelledEvent()
    {
        dialogResult = false;
        dialogShowing = false;
    }

    static void alertButtonClickedEvent(string text )
    {
		// A "No" press, or any other label, gives false.
		dialogResult = text == "Yes" || text == "Ok";
        dialogShowing = false;
        UnityEngine.Debug.Log("alert button clicked: " + text + " " + dialogResult);

        CheckReviewAppButtons(text);
    }

    public static void ShowReviewNag()
    {
        bool showCancelButton = false;
        EtceteraAndroid.askForReviewNow("If you like Lane Splitter, please rate it.  Thanks!", "5 star reviews help us to support the game and provide free updates.", showCancelButton );
    }

    static void CheckReviewAppButtons(string buttonClicked)
    {
        // Nothing for now.
    }

    static void OnReviewDontAskAgain()
    {
        UnityEngine.Debug.Log("OnReviewDontAskAgain");
        // Both review outcomes set NeverShowNag to 1.
        UnityEngine.PlayerPrefs.SetInt("NeverShowNag", 1);
    }

    static void OnReviewedApp()
    {
        UnityEngine.Debug.Log("OnReviewedApp");
        UnityEngine.PlayerPrefs.SetInt("NeverShowNag", 1);
        // Saves the current version alongside the flag so later code can tell which version was
        // reviewed.
        UnityEngine.PlayerPrefs.SetString("BundleVersionReviewed", GetBundleVersion());
    }
}
