/*
 * Holds a set of audio clips and an integer chance, serializable by Unity.
 */
using System;
using UnityEngine;

[Serializable]
public class VoiceInfo
{
	
	public AudioClip[] sounds;
	
	public int chance;
	
	public VoiceInfo(AudioClip[] sounds, int chance)
	{
		this.sounds = sounds;
		this.chance = chance;
	}
}
