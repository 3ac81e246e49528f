/*
 * When a finger lifts, opens a mailto link with a preset subject and body. The body has the
 * device's unique identifier, device model and game version appended.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EmailSupport : MonoBehaviour
{
	public virtual void OnFingerUp()
	{
		UnityEngine.Application.OpenURL(
			"mailto:" + 
			"support@game-support.example" + 
			"?subject=" + 
			"Lane%20Splitter%20Support%20Request" + 
			"&body=" +
			"%5BEnter%20your%20comment%20or%20question%20here%5D%0A%0A%0A%0A" + 
			"%2D%2D%2D%2D%0A" + 
			"Lane%20Splitter%20ID%3A%20" + 
			UnityEngine.SystemInfo.deviceUniqueIdentifier + 
			"%0A" + 
			"Device%20Model%3A%20" + 
			UnityEngine.SystemInfo.deviceModel + 
			"%0A" + 
			"Lane%20Splitter%20Version%3A%20" + 
			LaneSplitterInit.GetVersion()
		);
	}

	public virtual void Main()
	{
	}
}
