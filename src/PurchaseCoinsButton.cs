/*
 * OnFingerUp passes the configured productId to AppStore.RequestPurchase.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseCoinsButton : MonoBehaviour	
{
	public string productId = string.Empty;
	
	public virtual void OnFingerUp()
	{	
		AppStore.RequestPurchase(productId);
	}
}
