/*
 * Tells the stat window to deactivate its UI when a finger lifts.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DeactivateScoreUI : MonoBehaviour
{
	public virtual void OnFingerUp()
	{
		StatWindow.GetInstance().DeactivatingUI();
	}

	public virtual void Main()
	{
	}
}
