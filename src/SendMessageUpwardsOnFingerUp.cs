/*
 * Forwards a finger-up to this object and its ancestors as messageToSend; a missing receiver logs
 * an error.
 */
using System;
using UnityEngine;
[Serializable]
public class SendMessageUpwardsOnFingerUp : MonoBehaviour
{
	public string messageToSend;

	public virtual void OnFingerUp()
	{
		SendMessageUpwards(messageToSend, SendMessageOptions.RequireReceiver);
	}

	public virtual void Main()
	{
	}
}
