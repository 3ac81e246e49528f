/*
 * Plays musicIntro one second after start. It switches to musicLoop on repeat when the intro nears
 * its end or stops early.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MenuMusic : MonoBehaviour 
{	
	public AudioClip musicIntro;
	public AudioClip musicLoop;
	
	public virtual IEnumerator WaitForRealSeconds(float realSeconds)
	{
		// Real time ignores time scale. Breaking when playback stops keeps the switch from waiting
		// on silence.
		var endTime = Time.realtimeSinceStartup+realSeconds;
		while(Time.realtimeSinceStartup < endTime)
		{
			if(!audio.isPlaying) break;
			yield return null;
		}
	}
	
	public virtual IEnumerator Start()
	{		
		yield return new WaitForSeconds(1);
		audio.clip = musicIntro;
		audio.Play();
		
		// Ending 0.05 seconds early narrows the gap before the loop starts.
		yield return StartCoroutine(WaitForRealSeconds(musicIntro.length - 0.05f));
		
		audio.clip = musicLoop;
		audio.loop = true;
		audio.Play();
	}
}
