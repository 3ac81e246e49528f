/*
 * On release, an already purchased bike does nothing. A free-promotion button claims the item once
 * as the free hero and moves the UI to waypoint 0 a second later. Any other button asks the app
 * store to buy it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PurchaseItemButton : MonoBehaviour
{
	public string itemToPurchase="";
	public bool freePromotion = false;
	public Waypoints uiWaypoints;
	public virtual IEnumerator OnFingerUp()
	{
		if(LaneSplitterPurchases.IsBikePurchased(itemToPurchase))
			yield break;
		
		if(freePromotion)
		{
			if(LaneSplitterPurchases.HasChosenFreeHero())
				yield break;
			
			LaneSplitterPurchases.ChooseFreeHero(itemToPurchase);
			yield return new WaitForSeconds(1);
			uiWaypoints.MoveToWaypoint(0, false);
		}
		else
			AppStore.RequestPurchase(itemToPurchase);
	}
	
	public virtual void OnUnlocked()
	{
		StartCoroutine(GarletecUtils.Wiggle(transform));	
	}
}
