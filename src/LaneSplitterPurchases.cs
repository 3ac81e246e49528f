/*
 * Tracks which bikes and items the player owns and applies store results to local inventory.
 * Product names are lowercased and hashed by ProductIdToHash, then compared against fixed hash
 * ids. IsBikePurchased accepts a bike that needs no purchase, was bought directly, is covered by
 * the four-pack, was registered through tap-point registration, or has a local count of at least
 * one. Purchase and reward callbacks write coins, kits and unlocks to AppStore and set
 * doItemBackup, which ShouldItemsBeBackedUp consumes once to force a backup. Start records the
 * instance and reloads the chosen free hero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LaneSplitter's implementation of ProductHandler.
/// This class runs on a singleton instance.
/// WARNING: PURCHASE IDs CANNOT BE MODIFIED. CHANGING THE IDs WILL PREVENT EXISTING PURCHASES FROM WORKING.
/// </summary>
[System.Serializable]
public partial class LaneSplitterPurchases : ProductHandler
{
    public static bool hasPurchasedItemWithRealMoney = false;
		
	static public string tapPointCurrencyName = "Lane Splitter coins";
	static public string tapPointCurrencyShortName = "coins";
	/// <summary>
	/// Filled by PurchaseSucceeded with hashes of bought bikes; IsBikePurchased checks it.
	/// </summary>
	static public HashSet<int> purchasedItems = new HashSet<int>();
	/// <summary>
	/// Replaced with an empty set by StartingTapjoyItemRegistration, then filled by
	/// RegisterTapjoyItem.
	/// </summary>
	static public HashSet<int> tapjoyItems = new HashSet<int>();
	static public LaneSplitterPurchases myInstance;
	static public string chosenFreeHero = String.Empty;
	
	static bool firstTapPointUpdate = true;
	/// <summary>
	/// Set by purchase and reward callbacks; ShouldItemsBeBackedUp clears it after forcing one
	/// backup.
	/// </summary>
	static public bool doItemBackup = false;
	
	//Product IDs
	static int ID_DEFAULT = 1544803905;
	/// <summary>
	/// Each value is compared against ProductIdToHash results, so a product is recognised only when
	/// its lowercased name hashes to one of these.
	/// </summary>
	static int ID_FOURPACK1		= 335551442;
	static int ID_DIRTBIKE		= 259855848;
	static int ID_SCOOTER		= 1923926513;
	static int ID_POCKETBIKE	= 621215351;
	static int ID_SUPERBIKE		= -760290424;
	static int ID_CAFERACER		= 2035421252;
	static int ID_HDBONESCHOPPER = -1141209020;
	static int ID_VROD			= 3628433;
	static int ID_KRYPTON		= -442433067;
	static int ID_DISABLEDSCOOTER = 1627589621;
	static int ID_NAKEDBIKE		= -537051112;
	static int ID_SCARYHARRY	= -760290424;
	static int ID_SEGWAY		= -906153350;
	static int ID_DISABLEADS	= -1618899768;
	
	static public void ChooseFreeHero(string bikeName)
	{
		// A hero is chosen only once; later calls return without changing the saved choice or
		// notifying the server.
		if(HasChosenFreeHero())
			return;
			
		// Saved lowercased under ChosenHero so Start can restore it after a restart.
		chosenFreeHero = bikeName.ToLower();
		PlayerPrefs.SetString("ChosenHero", chosenFreeHero);
		
		// Before Start has set myInstance the choice is saved, but the server is not told.
		if(myInstance)
			myInstance.NotifyServerOfChosenHero(ProductIdToHash(bikeName));
	}

	static public int ProductIdToHash(string productName)
	{
		// Lowercasing first makes the hash case-insensitive: "DirtBike" and "dirtbike" give the
		// same id.
		return StringHash.Of(productName.ToLower());
	}
	
	public void NotifyServerOfChosenHero(int hero)
	{
		StartCoroutine(NotifyServerOfChosenHeroCo(hero));
	}
	
	public IEnumerator NotifyServerOfChosenHeroCo(int hero)
	{
		// Posts the hero hash and the device identifier as form fields; the response is awaited
		// but not read.
		WWWForm form = new WWWForm();
		form.AddField("Hero", hero);
		form.AddField("UserId", SystemInfo.deviceUniqueIdentifier);
		WWW www = new WWW("http://www.lanesplitter-studio.example/LaneSplitter/chosenhero.php", form);
		yield return www;
	}
	
	static public bool HasChosenFreeHero() { return chosenFreeHero != string.Empty; }
	
	static public bool FreeHeroEnabled(string bikeName)
	{
		return FreeHeroEnabled(ProductIdToHash(bikeName));
	}
	
	static public bool FreeHeroEnabled(int hashCode)
	{
		// Returns false for every hash, so no free hero is reported as enabled.
		return false;
	}
	
	static public void RequestUpgrade()
	{
		AppStore.RequestPurchase("upgrade");
	}
	
	static public bool DoesBikeRequirePurchase(string bikeName)
	{
		return DoesBikeRequirePurchase(ProductIdToHash(bikeName));
	}
	
	static public bool DoesBikeRequirePurchase(int hashCode)
	{
		return
			hashCode == ID_FOURPACK1 ||
			hashCode == ID_DIRTBIKE ||
			hashCode == ID_SCOOTER ||
			hashCode == ID_POCKETBIKE ||
			hashCode == ID_CAFERACER ||
			hashCode == ID_HDBONESCHOPPER ||
			hashCode == ID_SCARYHARRY ||
			hashCode == ID_VROD ||
			hashCode == ID_KRYPTON ||
			hashCode == ID_SEGWAY ||
			hashCode == ID_NAKEDBIKE ||
			hashCode == ID_DISABLEDSCOOTER;
	}
	
	static public void PurchasedItem(string itemName)
	{
	}
	
	static public bool BikeIsInFourPack1(int hashCode)
	{
		return
			hashCode == ID_DIRTBIKE ||
			hashCode == ID_SCOOTER ||
			hashCode == ID_POCKETBIKE ||
			hashCode == ID_CAFERACER;
	}
	
	static public bool BikeIsInFourPack1(string bikeName)
	{
		return BikeIsInFourPack1(ProductIdToHash(bikeName));
	}
	
	static public bool IsBikePurchased(string bikeName)
	{
		return IsBikePurchased(ProductIdToHash(bikeName));
	}

	static public bool IsBikePurchased (int hashCode)
	{
		// Checks run in order and stop at the first true one, so the local store is read only for
		// bikes not already owned another way.
		return !DoesBikeRequirePurchase(hashCode) ||
			purchasedItems.Contains(hashCode) ||
			(purchasedItems.Contains(ID_FOURPACK1) && BikeIsInFourPack1(hashCode)) ||
			tapjoyItems.Contains(hashCode) ||
			AppStore.GetLocalItem(hashCode) >= 1;
	}
	
	[ContextMenu("Print Item Hashes")]
	public void PrintHashes()
	{
	}
		
	public void GiveCoinsForRealMoney(string productId, int amount)
	{
		// Sets the backup flag before the backup request so ShouldItemsBeBackedUp forces it; the
		// character screen, if present, then refreshes its unlockables.
		doItemBackup = true;
		AppStore.StoreLocalItem("TotalCoins", amount);
		AppStore.StoreLocalItem("RealMoneyTransactions", 1);
		AppStore.StoreLocalItem(productId, 1);
		AppStore.BackupLocalItemsToServer(false);
		
		if(CharSelectScreen.GetInstance())
			CharSelectScreen.GetInstance().storeItemHandler.RefreshUnlockables();
	}
	
	public void GiveFirstAidKitsForRealMoney(string productId, int amount)
	{
		doItemBackup = true;
		AppStore.StoreLocalItem("FirstAid01", amount);
		AppStore.StoreLocalItem("RealMoneyTransactions", 1);
		AppStore.StoreLocalItem(productId, 1);
		AppStore.BackupLocalItemsToServer(false);
		
		if(CharSelectScreen.GetInstance())
			CharSelectScreen.GetInstance().storeItemHandler.RefreshUnlockables();
	}
	
	public void PurchaseSucceeded(string productId)
	{	
		if(productId.ToLower().StartsWith("coins."))
		{
			// For "coins.5000" the suffix parses to 5000; int.Parse throws on a suffix that is not
			// a number, and zero or negative amounts grant nothing.
			int amount = int.Parse(productId.Substring("coins.".Length));
			if(amount > 0)
				GiveCoinsForRealMoney(productId, amount);
		}

		// The else below pairs only with this check, so a coins product also reaches the bike test
		// and is unlocked only if its hash matches a bike id.
		if(productId.ToLower().StartsWith("firstaid."))
		{
			int amount = int.Parse(productId.Substring("firstaid.".Length));
			if(amount > 0)
				GiveFirstAidKitsForRealMoney(productId, amount);
		}			
		else if(!purchasedItems.Contains(ProductIdToHash(productId))	//make sure we don't get repeat purchases
		        && DoesBikeRequirePurchase(productId))					//make sure it's a bike
		{
			purchasedItems.Add(ProductIdToHash(productId));
	
		
			// The four-pack product unlocks its four bikes by name instead of unlocking its own
			// id.
			if(productId == "fourpack1")		//Unlock all four-pack1 bikes
			{
				AppStore.UnlockLocalItem("scooter");
				AppStore.UnlockLocalItem("caferacer");
				AppStore.UnlockLocalItem("pocketbike");
				AppStore.UnlockLocalItem("dirtbike");
			}
		
			else	//normal bike, just unlock
				AppStore.UnlockLocalItem(productId);
			
			//make sure following purchases don't think someone is an upgrade
			AppStore.UnlockLocalItem("HasBoughtOldItems");
			// Every new bike purchase also unlocks DisableAds.
			AppStore.UnlockLocalItem("DisableAds");
		}
	}
	
	public void PurchaseCancelled(string errorMsg)
	{
	}
	
	public void PurchasesRestored()
	{
		DeviceUtils.ShowOKAlertDialog("Purchases Restored", "Your Lane Splitter purchase(s) have been restored to the device");
		
		if(CharSelectScreen.GetInstance())
			CharSelectScreen.GetInstance().storeItemHandler.RefreshUnlockables();
	}
	
	public override void SpentTapPoints(int amount)
	{
		AppStore.StoreLocalItem("TotalCoins", amount);
		AppStore.StoreLocalItem("CoinsEarnedThroughTapjoy", amount);
		doItemBackup = true;
		AppStore.BackupLocalItemsToServer(false);
		DeviceUtils.ShowOKAlertDialog("Earned Coins", "Congratulations, you received " + amount + " coins!");
	}
	
	public override void EarnedKiipCurrency(int amount)
	{
		AppStore.StoreLocalItem("TotalCoins", amount);
		AppStore.StoreLocalItem("CoinsEarnedThroughKiip", amount);
		// The flag is set only when an instance exists, but the backup request below runs either
		// way.
		if(myInstance)
			doItemBackup = true;
		AppStore.BackupLocalItemsToServer(false);
		DeviceUtils.ShowOKAlertDialog("Earned Coins", "Congratulations, you won " + amount + " coins!");
	}
	
	public override bool ShouldItemsBeBackedUp(Dictionary<int, int> oldItems, Dictionary<int, int> curItems, TimeSpan timeSinceSubmitting, int numTransactionsSinceSubmitting)
	{
		if(doItemBackup)
		{
			doItemBackup = false;
			return true;
		}
		// Without a forced backup this returns true after five minutes or five transactions: 4
		// minutes with 5 transactions returns true.
		return timeSinceSubmitting.TotalMinutes >= 5 || numTransactionsSinceSubmitting >= 5;
	}
		
	public void StartingTapjoyItemRegistration()
	{
		tapjoyItems = new HashSet<int>();
	}
		
	public void RegisterTapjoyItem(string productHash)
	{
		// The id arrives as the hash in decimal text; only hashes of bikes that need purchase are
		// kept.
		int itemHash = int.Parse(productHash);
		if(DoesBikeRequirePurchase(itemHash))
		{
			tapjoyItems.Add(itemHash);
		}
	}
		
	public void FinishedTapjoyItemRegistration()
	{
	}

	public override void RegisterLocalItem(int itemHash, int itemAmount)
	{
		// A positive count of the disable-ads item shuts the ad networks down as items are
		// registered.
		if(itemHash == ID_DISABLEADS && itemAmount > 0)
			PlayerSession.ShutdownAdNetworks();
	}

	public override string GetInventoryString()
	{
		CharSelectScreen csl = CharSelectScreen.GetInstance();
		if(!csl)
			return "<Unable to read items>";
	
		return csl.storeItemHandler.GetInventoryString();
	}

	public void Start()
	{
		// myInstance gates server notification in ChooseFreeHero and the backup flag in
		// EarnedKiipCurrency.
		myInstance = this;
		chosenFreeHero = PlayerPrefs.GetString("ChosenHero", String.Empty);
	}
}
