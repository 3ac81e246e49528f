/*
 * On finger up, resets the purchase filter of the assigned store item handler, if any.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ResetPurchaseUtilityFilterOnFingerUp : MonoBehaviour {
	public StoreItemHandler storeItemHandler;
	
	public virtual void OnFingerUp () {
		if(storeItemHandler) {
			storeItemHandler.ResetPurchaseUtilityFilter();
		}
	}
}
