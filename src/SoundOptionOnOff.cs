/*
 * Handles the OptionOn and OptionOff messages by setting the global listener volume to full or
 * silent.
 */
using UnityEngine;

[System.Serializable]
public class SoundOptionOnOff : MonoBehaviour	
{

	public virtual void OptionOn()
	{
		AudioListener.volume = 1.0f;
	}
	
	public virtual void OptionOff()
	{
		AudioListener.volume = 0.0f;
	}
}
