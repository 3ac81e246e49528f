/*
 * Shows how many of a consumable item the player holds and, when tapped, either uses one or offers
 * to buy one with coins. Awake looks up the primary item, the optional secondary item and a coin
 * price string. OnEnable picks which item to show, and Update refreshes its count and hides the
 * button once the player is dead. OnFingerUp uses an owned item directly; otherwise it pauses,
 * asks through device dialogs and calls BuyItem. BuyItem deducts coins, grants one item and
 * records it as the pending item to consume.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class HelmetButton : MonoBehaviour
{
	public string primaryItemId;
	public string secondaryItemId;
	public TextMesh amountAvailableText;
	public int coinInAppAmount = 5000;
	public playerScript player;
	public AudioSource audioSource;
	public AudioClip helmetPurchaseSound;
	
	private Renderer _renderer;
	
	private StoreItem itemToShow;
	private StoreItem primaryItem;
	private StoreItem secondaryItem;
	private string coinInAppPrice;
	
	public void Update()
	{
		if (!player.isAlive)
			gameObject.SetActive(false);
		
		amountAvailableText.text = AppStore.GetLocalItem(itemToShow.itemId).ToString();
	}
	
	public void Awake()
	{
		_renderer = renderer;
		primaryItem = player.storeItemHandler.GetReadOnlyItem(primaryItemId);
		if(secondaryItemId != string.Empty)
			secondaryItem = player.storeItemHandler.GetReadOnlyItem(secondaryItemId);
		
		// The lookup key is built from coinInAppAmount, so the default 5000 reads the store item
		// "coins.5000".
		coinInAppPrice = player.storeItemHandler.GetReadOnlyItem("coins." + coinInAppAmount).inAppPrice;
	}
	
	public void OnEnable()
	{
		itemToShow = primaryItem;
		// The secondary item is shown only when it exists and the player holds none of the
		// primary, so with both at zero the secondary is still shown.
		if(secondaryItem != null && AppStore.GetLocalItem(primaryItemId) == 0)
			itemToShow = secondaryItem;
		
		_renderer.material = itemToShow.itemIcon;
	}
	
	public void CancelHelmetPurchase()
	{
	}
	
	public bool BuyItem()
	{
		if(AppStore.GetLocalItem("TotalCoins") >= itemToShow.itemPrice)
		{
			AppStore.ConsumeLocalItem("TotalCoins", itemToShow.itemPrice);
			
			AppStore.StoreLocalItem(itemToShow.itemId, 1);
			audioSource.PlayOneShot(helmetPurchaseSound);
			
			// An item left pending from an earlier purchase is consumed before the new one
			// replaces it, so only one pending id is kept in the global state.
			if(GlobalState.GetInstance().pendingItemToConsume != string.Empty)
				player.ConsumeItem(GlobalState.GetInstance().pendingItemToConsume);
			
			GlobalState.GetInstance().pendingItemToConsume = itemToShow.itemId;
			
			gameObject.SetActive(false);
			
			return true;	//transaction successful
		} else
			return false;	//not enough coins
	}
	
	public IEnumerator OnFingerUp()
	{
		if(AppStore.GetLocalItem(itemToShow.itemId) == 0)	//no helmets left, offer to buy one
		{
			//asume the game is paused and show the question from a cleaner state
			GlobalState.GetInstance().PausePurchase(false);
			yield return null;
			
			//can they afford it?
			int coins = AppStore.GetLocalItem("TotalCoins");
			// When coins fall short the confirmation is skipped and BuyItem below fails, so the
			// player sees the not-enough-coins dialog instead.
			if(coins >= itemToShow.itemPrice)
			{
				string buyText = "Buy a " + itemToShow.itemName + " for " + itemToShow.itemPrice + " coins?";
				DeviceUtils.ShowYesNoAlertDialog("You are out of " + itemToShow.itemName + "s!", buyText);
				while(DeviceUtils.IsAlertDialogShowing()) yield return null;
				if(!DeviceUtils.GetAlertDialogResult()) yield break;
			}
			
			if(!BuyItem()) //attempt to buy
			{
				DeviceUtils.ShowOKAlertDialog("Lane Splitter", "You do not have enough coins to purchase a " + itemToShow.itemName + ". "+ " Get more coins in the shop!");
				while(DeviceUtils.IsAlertDialogShowing()) yield return null;
				yield break;
			}
		} else	//use a helmet
		{
			player.ConsumeItem(itemToShow.itemId);
			gameObject.SetActive(false);
		}
	}
}
