/*
 * Plays a random footstep or jump clip through the object's audio source, which Start caches and
 * both methods need.
 */
using UnityEngine;

[System.Serializable]
public partial class KryptonManSound : MonoBehaviour
{
	public AudioClip[] footstepSounds;
	public AudioClip[] jumpSounds;
	public AudioClip[] landSounds;
	
	AudioSource _audio;
	GlobalState glblState;
	
	public void PlayFootstep()
	{
		// The integer overload excludes its maximum, so r is a valid index.
		int r = Random.Range(0,footstepSounds.Length);
		_audio.PlayOneShot(footstepSounds[r]);
	}
	
	public void PlayJump()
	{
		int r = Random.Range(0,jumpSounds.Length);
		_audio.PlayOneShot(jumpSounds[r]);
	}
	
	public void Start()
	{
		_audio = audio;
		glblState = GlobalState.GetInstance();
	}
}
