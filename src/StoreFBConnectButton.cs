/*
 * On release, starts a Facebook sign-in only when none is connected or in progress, so repeated
 * taps start just one.
 */
using UnityEngine;

[System.Serializable]
public class StoreFBConnectButton : MonoBehaviour 
{
	public virtual void OnFingerUp(Vector2 touchPos)
	{
		if (!FacebookLaneSplitter.IsConnected() && !FacebookLaneSplitter.IsConnecting())
		{
			FacebookLaneSplitter.Connect(true);
		}
	}
}
