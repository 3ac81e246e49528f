/*
 * Flashes a hazard warning texture and text while enabled, and starts and ends the flat tire
 * warning sound as it is enabled and disabled. The flashing is timed from the moment it is
 * enabled, and a warning sound plays on every other flash.
 */
using UnityEngine;

[System.Serializable]
public class NailWarning : MonoBehaviour
{
	float startTime;
	public float flashSpeed;
	public GameObject warningText;
	public FlatTireAudio fltTireAudio;
	
	int audioCount;

	bool wasOn;
	
	public virtual void Awake ()
	{
		
	}
	
	public NailWarning()
	{
		// Default flash rate; the value set on the component replaces it.
		flashSpeed = 6.0f;
	}

    public virtual void Start ()
	{
		gameObject.SetActive(false);
		warningText.SetActive(false);
	}
	
	public virtual void Update ()
	{
		// Elapsed time times flashSpeed, rounded, taken mod 2: at 6, the warning toggles about
		// every 1/6 second.
		int flashVal = Mathf.RoundToInt((Time.timeSinceLevelLoad - startTime) * flashSpeed) % 2;
		if (flashVal != 0)
		{
			guiTexture.enabled = true;
			warningText.SetActive(true);
			// Only the moment the warning turns on counts. audioCount goes 1, 0, 1, so the sound
			// plays on the 1st, 3rd and 5th flashes.
			if (!wasOn)
			{
				audioCount++;
				if (audioCount == 2)
					audioCount = 0;
				if (audioCount == 1)
					fltTireAudio.PlayWarningSound();
			}
		}
		else
		{
			guiTexture.enabled = false;
			warningText.SetActive(false);
		}
		
		wasOn = (flashVal == 1);
	}
	
	public virtual void OnEnable ()
	{
		fltTireAudio.StartWarning();
		startTime = Time.timeSinceLevelLoad;
		guiTexture.enabled = false;
		gameObject.SetActive(true);
		warningText.SetActive(false);
		audioCount = 0;
	}
	
	public virtual void OnDisable ()
	{
		fltTireAudio.EndWarning();
		gameObject.SetActive(false);
		
		// for some reason, warning text is null when stopping the game
		if (warningText)
			warningText.SetActive(false);
	}
}
