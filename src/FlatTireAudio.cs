/*
 * Plays the nail warning and flat-tire sounds and fades this AudioSource's volume toward a target
 * that StartWarning and EndWarning set. When the bike settings define voice nail warnings, these
 * play through BikeState's voice dialog instead. Restart reruns Start, which rereads the settings
 * and sets the volume to zero.
 */
using UnityEngine;

public class FlatTireAudio : MonoBehaviour
{
	public float volumeRate = 5;
	public AudioClip nailWarningSound;
	public AudioClip flatTireSound;
	public BikeState bikeState;
	AudioSource _audio;
	
	BikeSettings bikeSettings;
	bool warningIsVoice = false;
	
	float curVolume;
	float targetVolume;
	
	void Awake ()
	{
		_audio = audio;
	}
	
	void Start ()
	{
		bikeSettings = BikeSettings.GetBikeSettings();
		if(bikeSettings.voiceNailWarningSound.Length > 0)
		{
			warningIsVoice = true;
		} else {
			warningIsVoice = false;
		}
		
		curVolume = 0;
		targetVolume = 0;
	}
	
	public void Restart()
	{
		Start();
	}
	
	public void PlayWarningSound()
	{
		if(warningIsVoice)
			return;

		_audio.PlayOneShot(nailWarningSound);
	}

	void Update ()
	{
		if (curVolume != targetVolume)
		{
			if (curVolume < targetVolume)
			{
				// Volume moves by volumeRate × 8 per second, which is 40 at the default rate, so a
				// full fade takes 0.025 s. The clamp lands exactly on 0 or 1, so the fade stops
				// there.
				curVolume += volumeRate * (GlobalState.deltaTime * 8);
				curVolume = Mathf.Clamp(curVolume, 0, 1);
				_audio.volume = curVolume;
			}
			else
			{
				curVolume -= volumeRate * (GlobalState.deltaTime * 8);
				curVolume = Mathf.Clamp(curVolume, 0, 1);
				_audio.volume = curVolume;
			}
		}
	}
	
	public void StopAudio()
	{
		_audio.Stop();
	}
	
	public void StartWarning()
	{
		if (_audio != null)
		{
			_audio.Stop();
			
			if(warningIsVoice)
				StartCoroutine(bikeState.PlayVoiceDialog(VocalSampleType.NailWarningVocals));
			else
				_audio.PlayOneShot(flatTireSound);
			
			targetVolume = 1;
		}
	}
	
	public void EndWarning()
	{
		targetVolume = 0;
		
		if(warningIsVoice)
		{
			bikeState.StopVocalAudio();
		}
	}
	
	public void PauseAudio()
	{
		_audio.Pause();
	}
	
	public void ResumeAudio()
	{
		_audio.Play();
	}
}
