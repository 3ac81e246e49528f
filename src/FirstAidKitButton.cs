/*
 * Sends a tap to the player's first aid kit handler as either use or decline.
 */
using UnityEngine;

[System.Serializable]
public class FirstAidKitButton : MonoBehaviour
{
	public GlobalState glblState;
	public FirstAidBtnType btnType;

    public virtual void OnFingerUp()
    {
		// The two checks are separate; a type matching neither does nothing.
		if (btnType == FirstAidBtnType.USE_FIRST_AID)
        {
            // Using a kit runs as a coroutine on this button, not on the player object.
            StartCoroutine(glblState.playerObject.OnUseFirstAidKit());
        }
		if (btnType == FirstAidBtnType.DECLINE_FIRST_AID)
        {
            glblState.playerObject.OnDeclineFirstAidKit();
        }
	}
    
    public virtual void Main() {}
}
