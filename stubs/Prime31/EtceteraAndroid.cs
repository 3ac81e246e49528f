// Stand-in for the Prime31 Etcetera Android plugin: a dialog is shown and waits; the host answers it through the manager's receivers, as the native side would.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	public sealed class Dialog
	{
		public string title, message;
		public string[] buttons;
	}

	// The last alert or review dialog shown, for a host to read.
	public static Dialog lastDialog { get; private set; }
	public static bool progressDialogShowing { get; private set; }

	public static void showProgressDialog(string title, string message)
	{
		progressDialogShowing = true;
		Debug.Log("EtceteraAndroid.showProgressDialog: " + title + " - " + message);
	}

	public static void hideProgressDialog()
	{
		progressDialogShowing = false;
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show(title, message, positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Show(title, message, positiveButton, negativeButton);
	}

	// Answered by askForReviewWillOpenMarket, askForReviewDontAskAgain or alertCancelled.
	public static void askForReviewNow(string title, string message, bool showCancelButton)
	{
		Show(title, message);
	}

	static void Show(string title, string message, params string[] buttons)
	{
		lastDialog = new Dialog { title = title, message = message, buttons = buttons };
		Debug.Log("EtceteraAndroid dialog: " + title + " - " + message + " [" + string.Join(", ", buttons) + "]");
	}
}

// The object the native side sends dialog answers to; a host calls the receivers below the same way.
public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
	public static event Action askForReviewWillOpenMarketEvent;
	public static event Action askForReviewDontAskAgainEvent;

	public static EtceteraAndroidManager instance
	{
		get
		{
			EtceteraAndroidManager m = FindObjectOfType<EtceteraAndroidManager>();
			if (m != null) return m;
			var go = new GameObject("EtceteraAndroidManager");
			DontDestroyOnLoad(go);
			return go.AddComponent<EtceteraAndroidManager>();
		}
	}

	public void alertButtonClicked(string button) { alertButtonClickedEvent?.Invoke(button); }
	public void alertCancelled(string empty = "") { alertCancelledEvent?.Invoke(); }
	public void askForReviewWillOpenMarket(string empty = "") { askForReviewWillOpenMarketEvent?.Invoke(); }
	public void askForReviewDontAskAgain(string empty = "") { askForReviewDontAskAgainEvent?.Invoke(); }
}
