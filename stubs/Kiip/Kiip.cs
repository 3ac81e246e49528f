// Stand-in for the Kiip rewards SDK (both generations the game uses): moments are recorded and nothing is shown; the host delivers content and modals.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Kiip
{
	public class Content
	{
		public string momentId;
		public int quantity;
	}

	public static event Action<Content> onContentEvent;
	public static event Action onShowModalEvent;
	public static event Action onDismissModalEvent;
	public static event Action onShowPoptartEvent;
	public static event Action onDismissPoptartEvent;

	// Every moment saved, in order, with its value when one was given.
	public static readonly List<(string momentId, double? value)> savedMoments = new List<(string, double?)>();
	public static bool initialized { get; private set; }
	public static bool sessionActive { get; private set; }

	public static void saveMoment(string momentId) { Save(momentId, null); }
	public static void saveMoment(string momentId, double value) { Save(momentId, value); }
	static void Save(string momentId, double? value)
	{
		savedMoments.Add((momentId, value));
		Debug.Log("Kiip.saveMoment " + momentId + (value.HasValue ? " " + value.Value : ""));
	}

	public static void Initialize(string appKey, string appSecret, bool shouldAutoRotate) { Initialize(appKey, appSecret, shouldAutoRotate, 1); }
	public static void Initialize(string appKey, string appSecret, bool shouldAutoRotate, int testFrequency)
	{
		initialized = sessionActive = true;
		Debug.Log("Kiip.Initialize");
	}

	public static void StartSession() { sessionActive = initialized; }
	public static void EndSession() { sessionActive = false; }

	public static void ShowLatestPromos() { Debug.Log("Kiip.ShowLatestPromos: nothing to show"); }
	public static void ShowLatestAchievement() { Debug.Log("Kiip.ShowLatestAchievement: nothing to show"); }
	public static void ShowLatestLeaderboard() { Debug.Log("Kiip.ShowLatestLeaderboard: nothing to show"); }

	// Separates the fields of the strings the native side sends to the old callback listener.
	public static string GetIntermediaryDataDelimiterKiip() { return "|:|"; }

	// Host side: what the Kiip service would deliver.
	public static void HostContent(string momentId, int quantity) { onContentEvent?.Invoke(new Content { momentId = momentId, quantity = quantity }); }
	public static void HostModal(bool shown) { (shown ? onShowModalEvent : onDismissModalEvent)?.Invoke(); }
	public static void HostPoptart(bool shown) { (shown ? onShowPoptartEvent : onDismissPoptartEvent)?.Invoke(); }
}
