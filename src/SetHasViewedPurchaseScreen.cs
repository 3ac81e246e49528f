using UnityEngine;

[System.Serializable]
public class SetHasViewedPurchaseScreen : MonoBehaviour
{
	public virtual void OnFingerUp()
	{
		PlayerPrefs.SetInt("HasViewedPurchaseScreen", 1);	// Never ask them again
	}
}
