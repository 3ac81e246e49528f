/*
 * Forwards finger up and down events to targetObject under the configured message names; a target
 * with no matching method is silently skipped.
 */
using UnityEngine;

[System.Serializable]
public class SendMessage : MonoBehaviour
{
	public GameObject targetObject;
	public string fingerUpMessage;
	public string fingerDownMessage;
	
	public virtual void OnFingerUp()
	{
		targetObject.SendMessage(fingerUpMessage, null, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnFingerDown()
	{
		targetObject.SendMessage(fingerDownMessage, null, SendMessageOptions.DontRequireReceiver);
	}
}
