/*
 * Runs the pre-race countdown on its own object: StartCountdown cancels any running countdown,
 * shows the object and starts DoCountdown, which shows each step through spinningText with a tick
 * sound, then Go! with a quieter sound, and hides the object. finishedCountdown turns true once
 * the go sound starts or when StopCountdown cancels.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Countdown : MonoBehaviour
{
	public TextMesh textMesh;

	public spinningText spTxt;

	public playerScript playerScript;

	public AudioClip countSnd;

	public AudioClip goSnd;

	public AudioSource _audio;

	public bool finishedCountdown;

	public virtual void Awake()
	{
		textMesh = (TextMesh) GetComponent(typeof(TextMesh));
		spTxt = GetComponent<spinningText>();
	}

	/// <summary>
	/// The full version reaches finishedCountdown after 6.3 seconds (3 of wait, three 1-second
	/// steps, 0.3 into Go!), the quick one after 2.3.
	/// </summary>
	public virtual IEnumerator DoCountdown(bool quickCountdown)
	{
		finishedCountdown = false;
		textMesh.text = string.Empty;
		if (quickCountdown) {
			yield return new WaitForSeconds(1f);
			spTxt.StartAnimation("Ready");
			yield return new WaitForSeconds(0.3f);
			_audio.PlayOneShot(countSnd);
			yield return new WaitForSeconds(0.7f);
		} else {
			yield return new WaitForSeconds(3f);
			spTxt.StartAnimation("3");
			yield return new WaitForSeconds(0.3f);
			_audio.PlayOneShot(countSnd);
			yield return new WaitForSeconds(0.7f);
			spTxt.StartAnimation("2");
			yield return new WaitForSeconds(0.3f);
			_audio.PlayOneShot(countSnd);
			yield return new WaitForSeconds(0.7f);
			spTxt.StartAnimation("1");
			yield return new WaitForSeconds(0.3f);
			_audio.PlayOneShot(countSnd);
			yield return new WaitForSeconds(0.7f);
		}
		spTxt.StartAnimation("Go!");
		yield return new WaitForSeconds(0.3f);
		_audio.volume = 0.7f;
		_audio.PlayOneShot(goSnd);
		finishedCountdown = true;
		yield return new WaitForSeconds(goSnd.length);
		_audio.volume = 1;
		gameObject.SetActive(false);
	}

	public virtual void StopCountdown()
	{
		// Stopping by name only works because StartCountdown starts DoCountdown by name.
		StopCoroutine("DoCountdown");
		finishedCountdown = true;
		gameObject.SetActive(false);
	}

	public virtual void StartCountdown(bool quickCountdown)
	{
		StopCountdown();
		gameObject.SetActive(true);
		StartCoroutine("DoCountdown", quickCountdown);
	}

	public virtual void PauseAudio()
	{
		_audio.Pause();
	}

	public virtual void ResumeAudio()
	{
		_audio.Play();
	}

	public virtual void Main()
	{
	}
}
