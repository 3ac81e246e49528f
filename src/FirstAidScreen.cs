/*
 * Runs the first-aid kit offer: SetKitCount fills in the counts, and Show starts an auto-skip
 * countdown drawn as dots with a tick each second. When time runs out, Update reports the offer as
 * declined to the player object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FirstAidScreen : MonoBehaviour
{
	public TextMesh kitsOwned;

	public TextMesh kitsNeeded;

	public TextMesh countdown;

	public AudioClip countdownSound;

	public AudioSource _audio;

	public float autoSkipTime;

	/// <summary>
	/// A value of -1 means not showing. Update skips the countdown while this or autoSkipTime is
	/// not positive.
	/// </summary>
	private float showTime = -1;

	private int lastTimeLeft = 100;

	public virtual void Awake()
	{
		if (Camera.main != null && !_audio)
			_audio = (AudioSource) Camera.main.GetComponent(typeof(AudioSource));
	}

	public virtual void SetKitCount(int numKitsOwned, int numKitsNeeded)
	{
		kitsOwned.text = string.Format("{0}", numKitsOwned);
		var bottomString = (numKitsNeeded <= 1) ? "kit" : "kits";
		if (numKitsNeeded <= numKitsOwned)
			kitsNeeded.text = string.Format("{0} " + bottomString , numKitsNeeded);
		else
			kitsNeeded.text = string.Format("{0} " + bottomString , numKitsNeeded);
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		showTime = GlobalState.time;
		// Counting from the full value, the first tick comes once a whole second is lost, so 5
		// becomes 4 just after showing.
		lastTimeLeft = (int)autoSkipTime;
	}

	public virtual void Update()
	{
		if (!(showTime <= 0 || autoSkipTime <= 0)) {
			// Whole seconds left, truncated: with autoSkipTime 5, 1.3 seconds in gives 3, shown as
			// three dots.
			var timeLeft = (int) (autoSkipTime - (GlobalState.time - showTime));
			if (timeLeft < lastTimeLeft)
			{
				var countdownString = string.Empty;
				for (var i = 0; i < timeLeft; i++)
				{
					countdownString += ".";
				}
				countdown.text = countdownString;
				if (_audio != null)
					_audio.PlayOneShot(countdownSound);
				lastTimeLeft = timeLeft;
			}
			if (GlobalState.time > (showTime + autoSkipTime)) {
				GlobalState.GetInstance().playerObject.OnDeclineFirstAidKit();
			}
		}
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
		showTime = -1;
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Main()
	{
	}
}
