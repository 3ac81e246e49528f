/*
 * Finger-down and finger-up both play sounds through the attached audio source; finger-up then
 * calls DoButton, which scrolls whichever of the two linked objects is assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class GarageButton : MonoBehaviour
{
	public AudioClip bikeInGear;

	public ScrollTextUi mainMenu;

	public GarageObject garageObject;

	public virtual void DoButton()
	{
		if (mainMenu)
		{
			mainMenu.ScrollUp();
		}
		if (garageObject)
		{
			// The coroutine runs on garageObject, so it stops if that object is disabled or
			// destroyed.
			garageObject.StartCoroutine(garageObject.ScrollUp());
		}
	}

	public virtual void OnFingerDown()
	{
		audio.PlayOneShot(bikeInGear);
	}

	public virtual void OnFingerUp()
	{
		audio.Play();
		DoButton();
	}

	public GarageButton()
	{
	}

	public virtual void Main()
	{
	}
}
