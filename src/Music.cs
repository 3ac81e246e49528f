/*
 * Plays menu and game music through one AudioSource that other scripts reach with GetInstance,
 * which returns the instance that ran Awake last. StartMusic plays an alternate clip or the clip
 * found at Awake. A locked start blocks later StartMusic calls until that clip stops playing.
 * FadeOut lowers the volume each frame until StopMusic clears the clip.
 */
using UnityEngine;

[System.Serializable]
public class Music : MonoBehaviour
{
    public bool noMusic = false;

	AudioSource _audio;
	
	// Ducking & Fade
	float duckStartTime;
	float duckEndTime;
	float duckDuration;
	
	AudioClip originalClip;
	
	bool lockAudio = false;

	[System.NonSerialized]
	private static Music myInstance; //used for access to this script by outside refs
	
	bool fadeOut;
	
	public virtual void Awake ()
	{
		_audio = audio;
		originalClip = _audio.clip;
		lockAudio = false;
		myInstance = this;
	}
	
	public virtual AudioClip CurrentClip ()
	{
		return _audio.clip;
	}
	
	public virtual void StartMusic(AudioClip alternateClip, bool @lock, bool loop, float volume)
	{ 
		// noMusic blocks every start, and lockAudio blocks starts while a locked clip is still
		// playing.
		if (lockAudio || noMusic) 
			return;
		
		lockAudio = @lock;
		fadeOut = false;
		
		if (alternateClip)
			_audio.clip = alternateClip;
		else
			_audio.clip = originalClip;
	
		_audio.loop = loop;
		_audio.volume = volume;
		_audio.Play();
	}
	
	public virtual void StopMusic () 
	{
		_audio.Stop();
		_audio.clip = null;
		fadeOut = false;
	}
	
	public virtual void Update ()
	{
		// The lock lasts only while the locked clip is playing; a looping clip keeps it locked
		// until it is stopped.
		if (lockAudio && !_audio.isPlaying)
			lockAudio = false;
		
		if (fadeOut)
		{
			// Lowers volume by 1 per second, so a fade from 0.5 takes about half a second before
			// it stops below 0.001.
			_audio.volume = Mathf.MoveTowards(_audio.volume, 0, Time.deltaTime);
			if (_audio.volume < 1.0f/1000)
				StopMusic();
		}
	}
	
	public virtual void FadeOut ()
	{
		fadeOut = true;
	}
	
    public static Music GetInstance()
	{
		return myInstance;
	}
}
