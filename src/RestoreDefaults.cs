/*
 * OnFingerUp broadcasts RestoreOptionsDefaults to the parent and all its children, which reaches
 * sibling OptionArray and OptionToggle components; DontRequireReceiver keeps objects without a
 * handler from raising errors.
 */
using UnityEngine;

[System.Serializable]
public class RestoreDefaults : MonoBehaviour	
{
	public virtual void OnFingerUp()
	{
		transform.parent.gameObject.BroadcastMessage("RestoreOptionsDefaults", null, SendMessageOptions.DontRequireReceiver);
	}
}
