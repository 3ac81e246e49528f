/*
 * Keeps a per-item integer inventory in memory and saves every change to PlayerPrefs as
 * space-separated key:value pairs. Both numbers in each pair are XORed with a constant, and a
 * separate hash of the whole string is stored so that edited text is thrown away on the next read.
 * On startup the single instance loads that inventory, asks the sync server for a saved copy if
 * none has been received yet, and hooks the Google in-app billing events. Backups post the stored
 * string to the server when the product handler decides enough has changed. Most static entry
 * points reach the object through the instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppStore : MonoBehaviour
{
	/// <summary>
	/// Every stored key and value is XORed with MAGIC, and the stored hash is XORed with MAGIC2.
	/// Both sides of each pair must use the same constant.
	/// </summary>
	private const int MAGIC = 12121212;
	private const int MAGIC2 = 234262235;

	private const string UPDATE_ITEMS_URL = "http://www.game-items.example/sync/updateitems.php";
	private const string GET_ITEMS_URL = "http://www.game-items.example/sync/getitems.php";
	
	private const string ITEMS_PREF = "LocalItems";
	private const string ITEMS_HASH_PREF = "LIH";
	private const string LAST_ITEM_SUBMIT_TIME_PREF = "LastItemSubmitTime";
	private const string LAST_ITEM_SUBMIT_CONTENT_PREF = "LastItemsSubmitted";
	private const string LAST_NUM_TRANSACTIONS_PREF = "LastNumTransactionsSubmitted";
	private const string ITEM_SUBMIT_COUNT_PREF = "ItemSubmitCount";
	private const string NUM_TRANSACTIONS_PREF = "NumTransactions";
	
	private const string ITEMS_WERE_RESTORED_PREF = "ItemsWereRestored";
	
	public ProductHandler myProductHandler;

	public string googlePlayPublicKey;
	
	public bool enableDatabasePatchMode;
	public string patchModeUserId;
	
	/// <summary>
	/// Set by the first AppStore to run Awake. Later copies return early from Awake and never
	/// register billing events.
	/// </summary>
	private static AppStore myInstance;

	public static bool purchasePending;
	private static bool googleBillingSupported;
	private static bool hasRequestedPurchase = false;
	
	private static int _tapPoints = 0;
	public static int tapPoints { get { return _tapPoints; } internal set { _tapPoints = value; } }
	
	private static bool readLocalItems = false;
	private static Dictionary<int, int> localItems = new Dictionary<int, int>();
	/// <summary>
	/// Counts StoreLocalItem calls since the last write. The write adds it to the saved
	/// NUM_TRANSACTIONS_PREF total and resets it.
	/// </summary>
	private static int numPendingTransactions = 0;

	private static bool restoringItems = false;

	/// <summary>
	/// The full list sent to the inventory query. The consumable and restoreable arrays split it
	/// into items that are consumed and items that are re-delivered.
	/// </summary>
	private static string[] androidSkus = new string[] {
		"caferacer", "scooter", "dirtbike", "pocketbike", "fourpack1",
		"coins.5000", "coins.50000", "coins.125000", "coins.300000", "coins.1000000",
		"firstaid.10", "firstaid.25", "firstaid.100"
	};
	
	private static string[] androidConsumableSkus = new string[] {
		"coins.5000", "coins.50000", "coins.125000", "coins.300000", "coins.1000000",
		"firstaid.10", "firstaid.25", "firstaid.100"
	};
	
	private static string[] androidRestoreableSkus = new string[] {
		"caferacer", "scooter", "dirtbike", "pocketbike", "fourpack1"
	};
	
	/// <summary>
	/// Writes localItems in dictionary order. For example, the pair {k:3} becomes
	/// "(k^MAGIC):(3^MAGIC)", and pairs are separated by one space. The hash written next is
	/// checked in ReadLocalItemsFromPlayerPrefs, so any other writer of ITEMS_PREF must store a
	/// matching hash.
	/// </summary>
	static void WriteLocalItemsToPlayerPrefs()
	{
		string itemsString = "";

		bool first = true;
		int i = 0;
		foreach(KeyValuePair<int, int> pair in localItems)
		{
			int key = pair.Key ^ MAGIC;
			int value = pair.Value ^ MAGIC;
			
			itemsString += (first ? "" : " ") + key + ":" + value;
			first = false;
			
			i++;
		}
		
		PlayerPrefs.SetString(ITEMS_PREF, itemsString);
		PlayerPrefs.SetInt(ITEMS_HASH_PREF, StringHash.Of(itemsString) ^ MAGIC2);
		
		// This running total is compared with the count at the last successful backup to give the
		// transaction delta passed to the product handler.
		PlayerPrefs.SetInt(NUM_TRANSACTIONS_PREF, PlayerPrefs.GetInt(NUM_TRANSACTIONS_PREF, 0) + numPendingTransactions);
		numPendingTransactions = 0;
	}
	
	public static bool ServerHasSentItems()
	{
		return PlayerPrefs.HasKey(ITEMS_WERE_RESTORED_PREF);
	}
	
	[ContextMenu("Force Item Backup To Server")]
	public void ForceItemBackupToServer()
	{
		BackupLocalItemsToServer(true);
	}
	
	/// <summary>
	/// An unforced backup waits until a server restore has set ITEMS_WERE_RESTORED_PREF. It is also
	/// skipped in editor patch mode.
	/// </summary>
	IEnumerator DoBackupLocalItemsToServer(bool force)
	{
		if(!force)
		{
			if(!ServerHasSentItems())
				yield break;
			
			if(enableDatabasePatchMode && Application.isEditor)
				yield break;
		}
		
		string itemsString = PlayerPrefs.GetString(ITEMS_PREF, "");
		string prevItemsString = PlayerPrefs.GetString(LAST_ITEM_SUBMIT_CONTENT_PREF, "");

		// An unforced backup needs a non-empty stored string that differs from the last string the
		// server accepted.
		if(force || (itemsString != prevItemsString && itemsString != ""))
		{
			Dictionary<int, int> prevItems = ItemsStringToDict(prevItemsString);
			
			// Tick zero means that with no recorded submission the elapsed time is very large.
			System.DateTime lastTimeSubmitted = new System.DateTime(0);
			if(PlayerPrefs.HasKey(LAST_ITEM_SUBMIT_TIME_PREF))
				lastTimeSubmitted = System.DateTime.Parse(PlayerPrefs.GetString(LAST_ITEM_SUBMIT_TIME_PREF));
			
			int numTransactions = PlayerPrefs.GetInt(NUM_TRANSACTIONS_PREF, 0);
			int lastNumTransactionsSubmitted = PlayerPrefs.GetInt(LAST_NUM_TRANSACTIONS_PREF, 0);

			System.TimeSpan timeSinceSubmitting = System.DateTime.UtcNow.Subtract(lastTimeSubmitted);

			// The handler receives the last submitted items, the current items, the time elapsed
			// and how many transactions happened since the last submission.
			if(force || myProductHandler.ShouldItemsBeBackedUp(prevItems, localItems, timeSinceSubmitting, numTransactions - lastNumTransactionsSubmitted))
			{
				print("Backing up items to server...");
				
				int count = PlayerPrefs.GetInt(ITEM_SUBMIT_COUNT_PREF, 0);

				string uniqueId = SystemInfo.deviceUniqueIdentifier;

				if(enableDatabasePatchMode && Application.isEditor)
				{
					uniqueId = patchModeUserId;
				}
				
				WWWForm form = new WWWForm();
				form.AddField("userId", uniqueId);
				form.AddField("deviceId", uniqueId);
				form.AddField("items", PlayerPrefs.GetString(ITEMS_PREF, ""));
				// The incremented count is saved only on success, so a failed attempt sends the
				// same count again next time.
				form.AddField("count", ++count);
				form.AddField("transactions", numTransactions);
			
				WWW www = new WWW(UPDATE_ITEMS_URL, form);
				
				yield return www;

				// Success needs the exact body "1". Only then are the last-submitted markers
				// updated; otherwise the next call compares against the old values and tries
				// again.
				if(www.error == null && www.text == "1")
				{
					PlayerPrefs.SetString(LAST_ITEM_SUBMIT_TIME_PREF, System.DateTime.UtcNow.ToString());
					PlayerPrefs.SetString(LAST_ITEM_SUBMIT_CONTENT_PREF, itemsString);
					PlayerPrefs.SetInt(ITEM_SUBMIT_COUNT_PREF, count);
					PlayerPrefs.SetInt(LAST_NUM_TRANSACTIONS_PREF, numTransactions);
					print("Items submitted to server");
				}
				else
				{
					print("Failed to back up items:");
					if(www.error != null)
						print(www.error);
					else
						print(www.text);
				}
			}
		}		
	}
	
	/// <summary>
	/// The restoringItems flag stops restores from overlapping. It is cleared on every path that
	/// reaches the end of the method.
	/// </summary>
	IEnumerator DoRestoreLocalItemsFromServer()
	{
		if(restoringItems) yield break;
		
		restoringItems = true;
		
		string uniqueId = SystemInfo.deviceUniqueIdentifier;

		if(enableDatabasePatchMode && Application.isEditor)
		{
			uniqueId = patchModeUserId;
		}
		
		string error = "";

		string url = "http://www.game-items.example/sync/getitems.php?userId=" + uniqueId + "&deviceId=" + uniqueId;
		WWW www = new WWW(url);

		yield return www;
		
		// On a network error nothing is saved, so ITEMS_WERE_RESTORED_PREF stays unset and Awake
		// asks the server again on the next launch.
		if(www.error == null)
		{
			print("URL was " + url + "\n" + www.text);
			
			if(www.text == "")
				error = "Unknown error";
			if(www.text == "BadResponse")
				error = "Error connecting to database";
			else if(www.text == "NotFound")
			{
				error = "No items found";
				// "NotFound" and "BadID" still mark the restore as done, which lets unforced
				// backups run.
				PlayerPrefs.SetInt(ITEMS_WERE_RESTORED_PREF, 1);
			}
			else if(www.text == "BadID")
			{
				error = "Bad id";
				PlayerPrefs.SetInt(ITEMS_WERE_RESTORED_PREF, 1);
			}
			else if(www.text.StartsWith("Result:"))
			{
				// Removes the seven-character "Result:" prefix and stores the rest as it is, with
				// a new hash. The re-read then replaces localItems and registers each entry with
				// the handler.
				string itemsString = www.text.Substring(7);
				PlayerPrefs.SetString(ITEMS_PREF, itemsString);
				PlayerPrefs.SetInt(ITEMS_HASH_PREF, StringHash.Of(itemsString) ^ MAGIC2);
				ReadLocalItemsFromPlayerPrefs();
				DeviceUtils.ShowOKAlertDialog("Items Restored", "Your Lane Splitter items have been restored to this device");
				PlayerPrefs.SetInt(ITEMS_WERE_RESTORED_PREF, 1);
			}
			else
				error = "Unknown error";
		}
		
		if(error != "")
		{
			print("Error retrieving items: " + error);
		}
		
		restoringItems = false;
	}
	
	/// <summary>
	/// Both wrappers run the coroutine on the Awake instance, so they need that instance to exist.
	/// </summary>
	public static void BackupLocalItemsToServer(bool force = false)
	{
		GetInstance().StartCoroutine(GetInstance().DoBackupLocalItemsToServer(force));
	}
	
	public static void RestoreLocalItemsFromServer()
	{
		GetInstance().StartCoroutine(GetInstance().DoRestoreLocalItemsFromServer());
	}
	
	/// <summary>
	/// An empty string splits into a single empty token, which is skipped, so the result is an
	/// empty dictionary. Tokens without exactly one colon are skipped. Convert.ToInt32 throws on
	/// non-numeric text, and Add throws on a repeated key.
	/// </summary>
	static Dictionary<int, int> ItemsStringToDict(string itemsString)
	{
		Dictionary<int, int> items = new Dictionary<int, int>();
		
		string[] items1 = itemsString.Split(' ');
		foreach (string item1 in items1)
		{
			string[] items2 = item1.Split(':');
			
			if(items2.Length != 2)
				continue;
			
			int key = System.Convert.ToInt32(items2[0]) ^ MAGIC;
			int value = System.Convert.ToInt32(items2[1]) ^ MAGIC;
			
			items.Add(key, value);
		}
		
		return items;
	}
	
	/// <summary>
	/// localItems is cleared before any check, so a missing or rejected string leaves the inventory
	/// empty. A hash mismatch also blanks the stored string.
	/// </summary>
	public static void ReadLocalItemsFromPlayerPrefs()
	{
		readLocalItems = true;
		localItems = new Dictionary<int, int>();
		
		if(!PlayerPrefs.HasKey(ITEMS_PREF))
			return;

		string itemsString = PlayerPrefs.GetString(ITEMS_PREF, "");
		int hash = PlayerPrefs.GetInt(ITEMS_HASH_PREF, 0);
		
		// A missing hash pref reads as 0 and is compared like any other value.
		if(hash != (StringHash.Of(itemsString) ^ MAGIC2))
		{
			PlayerPrefs.SetString(ITEMS_PREF, "");
			return;
		}
		
		localItems = ItemsStringToDict(itemsString);
		
		foreach(KeyValuePair<int, int> pair in localItems)
		{
			GetInstance().myProductHandler.RegisterLocalItem(pair.Key, pair.Value);
		}
	}
	
	/// <summary>
	/// Adds amount to any existing entry and clamps the total at zero; for example, 3 plus -5
	/// stores 0. An unknown item is added only for a positive amount, but the call still counts as
	/// a transaction and still writes. The handler is given the change, not the new total.
	/// </summary>
	public static void StoreLocalItem(int itemHash, int amount)
	{
		if(localItems.ContainsKey(itemHash))
		{
			int amt = localItems[itemHash];
			amt += amount;
			if(amt < 0)	amt = 0;
			localItems[itemHash] = amt;
		}
		else if(amount > 0)
		{
			localItems.Add(itemHash, amount);
		}
	
		numPendingTransactions++;
		WriteLocalItemsToPlayerPrefs();
		
		GetInstance().myProductHandler.RegisterLocalItem(itemHash, amount);
	}
	
	public static void StoreLocalItem(string itemId, int amount)
	{
		StoreLocalItem(LocalItemIdToInt(itemId), amount);
	}
	
	/// <summary>
	/// Forces the count to exactly 1. For example, a count of 4 stores -3.
	/// </summary>
	public static void UnlockLocalItem(string itemId)
	{
		int l = GetLocalItem(itemId);
		
		if(l == 1)
			return;
		
		if(l == 0)
		{
			StoreLocalItem(itemId, 1);
		}
		else
		{
			StoreLocalItem(itemId, -l + 1);
		}				
	}

	/// <summary>
	/// Returns false and changes nothing when the balance is below amount.
	/// </summary>
	public static bool ConsumeLocalItem(int itemHash, int amount)
	{
		int tmp = GetLocalItem(itemHash);
		
		if(tmp < amount)
			return false;
		
		StoreLocalItem(itemHash, -amount);

		return true;
	}
	
	public static bool ConsumeLocalItem(string itemId, int amount)
	{
		return ConsumeLocalItem(LocalItemIdToInt(itemId), amount);
	}
	
	public static int GetLocalItem(int itemHash)
	{
		int amt;
		if(localItems.TryGetValue(itemHash, out amt))
		{
			if(amt < 0)
			{
				amt = 0;
				StoreLocalItem(itemHash, -amt);
			}
			return amt;
		}
		
		return 0;
	}
	
	public static int GetLocalItem(string itemId)
	{
		return GetLocalItem(LocalItemIdToInt(itemId));
	}
	
	/// <summary>
	/// Lower-casing makes string ids case-insensitive before hashing.
	/// </summary>
	public static int LocalItemIdToInt(string itemId)
	{
		return StringHash.Of(itemId.ToLower());
	}
	
	/// <summary>
	/// Checks from the top level down and returns the highest level owned. For example, with prefix
	/// "engine" and maxLevel 3 it checks engine3, then engine2, then engine1, and returns 0 if none
	/// is owned.
	/// </summary>
	public static int GetUpgradeLevel(string itemPrefix, int maxLevel)
	{
		for(int i = maxLevel; i > 0; i--)
		{
			if(GetLocalItem(itemPrefix + i) > 0)
				return i;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Either the "LSPU" pref or a positive "DisableAds" count turns ads off.
	/// </summary>
	public static bool AdsAreEnabled()
	{
		if(PlayerPrefs.GetInt("LSPU", 0) == 1)
			return false;

		if(GetLocalItem("DisableAds") > 0)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// In the editor, billing is skipped and PurchaseSucceeded is sent at once. On a device,
	/// purchasePending stays true until PurchaseSucceeded, PurchaseCancelled or NotAuthorized
	/// clears it.
	/// </summary>
	public static void RequestPurchase(string productId)
	{
		AppStore appStore = GetInstance();
		if(appStore == null)
			return;
		
		if(Application.isEditor)
		{
			appStore.SendMessage("PurchaseSucceeded", productId);
			return;
		}
		
		if(!CheckGoogleBillingSupported())
			return;
		
		GoogleIAB.purchaseProduct(productId);
		purchasePending = true;
		hasRequestedPurchase = true;
	}
	
	public static void SpentTapPoints(int amount)
	{
		GetInstance().myProductHandler.SpentTapPoints(amount);
	}
	
	// TapjoyLaneSplitter turns every point into coins as it arrives, so no points are left to spend on an item.
	public static void SpendTapPoints(string itemId)
	{
		SpendTapPointsFailed("You have no " + LaneSplitterPurchases.tapPointCurrencyName + " to spend on " + itemId + ". Use your coins in the store.");
	}
	
	public static void SpendTapPointsFailed(string error)
	{
		DeviceUtils.ShowOKAlertDialog("Error", error);
	}
	
	public static void RestorePurchases()
	{
		QueryPurchases();
	}
	
	public void PurchasesRestored()
	{
		
	}
	
	public static bool HasRequestedPurchase()
	{
		return hasRequestedPurchase;
	}
	
	private static bool CheckGoogleBillingSupported()
	{
		if(!googleBillingSupported)
		{
			DeviceUtils.ShowOKAlertDialog("In App Billing", "Google in app billing is not enabled on your device.");
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// A restoreable SKU is forwarded at once. A consumable SKU is forwarded only after
	/// _ConsumePurchaseSucceeded_Google reports the consume. Any other SKU is ignored.
	/// </summary>
	private void _PurchaseSucceeded_Google( GooglePurchase purchase )
	{		
		for(int i = 0; i < androidRestoreableSkus.Length; i++)
		{
			if(purchase.productId == androidRestoreableSkus[i])
			{
				gameObject.SendMessage("PurchaseSucceeded", purchase.productId);
				return;
			}
		}
		
		for(int i = 0; i < androidConsumableSkus.Length; i++)
		{
			if(purchase.productId == androidConsumableSkus[i])
			{
				GoogleIAB.consumeProduct( purchase.productId );
				return;
			}
		}
	}
	
	private void _PurchaseCancelled_Google( string resultMsg, int response )
	{
		gameObject.SendMessage("PurchaseCancelled", resultMsg);
	}

	private void _ConsumePurchaseSucceeded_Google( GooglePurchase purchase )
	{
		gameObject.SendMessage("PurchaseSucceeded", purchase.productId);
	}
	
	private void _ConsumePurchaseFailed_Google( string resultMsg )
	{
		print("Consume purchase failed " + resultMsg);
	}
	
	/// <summary>
	/// Once billing is confirmed, the products the user already owns are queried.
	/// </summary>
	private void _BillingSupported_Google()
	{
		googleBillingSupported = true;
		QueryPurchases();
	}
	
	private void _BillingNotSupported_Google( string result )
	{		
		googleBillingSupported = false;
	}
	
	/// <summary>
	/// Each owned purchase is checked against both lists. Restoreable items are delivered again,
	/// and consumables still owned are consumed, which leads to their delivery.
	/// </summary>
	private void _QueryInventorySucceeded_Google(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfo)
	{
		for(int i = 0; i < purchases.Count; i++)
		{
			for(int j = 0; j < androidRestoreableSkus.Length; j++)
			{
				if(purchases[i].productId == androidRestoreableSkus[j])
				{
					gameObject.SendMessage("PurchaseSucceeded", purchases[i].productId);
					break;
				}
			}
			
			for(int j = 0; j < androidConsumableSkus.Length; j++)
			{
				if(purchases[i].productId == androidConsumableSkus[j])
				{
					GoogleIAB.consumeProduct(purchases[i].productId);
					break;
				}
			}
		}
	}
				
	private void _QueryInventoryFailed_Google(string resultMsg)
	{
		print("Query inventory failed " + resultMsg);
	}
	
	/// <summary>
	/// SendMessage reaches every component on this GameObject that has this method. Here it only
	/// clears the pending flag.
	/// </summary>
	public void PurchaseSucceeded(string productId)
	{
		purchasePending = false;
		Debug.Log(string.Format("Purchased product id \"{0}\"", productId));
	}
	
	public void PurchaseCancelled(string errorMessage)
	{
		purchasePending = false;
	}
	
	public void NotAuthorized()
	{
		DeviceUtils.ShowOKAlertDialog("Not Authorized", "You are not authorized to make purchases on this device");
		purchasePending = false;
	}
	
	public static void EarnedKiipCurrency(int amount)
	{
		GetInstance().myProductHandler.EarnedKiipCurrency(amount);
	}
	
	/// <summary>
	/// myInstance is set before the restore call because RestoreLocalItemsFromServer starts its
	/// coroutine through GetInstance.
	/// </summary>
	void Awake()
	{
		if(myInstance != null)
			return;
		
		myInstance = this;
		DontDestroyOnLoad(gameObject);
		
		// In editor patch mode the inventory is left empty instead of being read from PlayerPrefs.
		if(enableDatabasePatchMode && Application.isEditor)
		{
			readLocalItems = true;
		}
		else
		{
			ReadLocalItemsFromPlayerPrefs();
		}
		
		if(!ServerHasSentItems())
		{
			print("Checking server for items...");
			RestoreLocalItemsFromServer();
		}
		
		print ("-- Registering IAB events --");
		
		GoogleIABManager.purchaseSucceededEvent += _PurchaseSucceeded_Google;
		GoogleIABManager.purchaseFailedEvent += _PurchaseCancelled_Google;
		GoogleIABManager.queryInventorySucceededEvent += _QueryInventorySucceeded_Google;
		GoogleIABManager.queryInventoryFailedEvent += _QueryInventoryFailed_Google;
		GoogleIABManager.consumePurchaseSucceededEvent += _ConsumePurchaseSucceeded_Google;
		GoogleIABManager.consumePurchaseFailedEvent += _ConsumePurchaseFailed_Google;
		GoogleIABManager.billingSupportedEvent += _BillingSupported_Google;
		GoogleIABManager.billingNotSupportedEvent += _BillingNotSupported_Google;
		GoogleIAB.init(googlePlayPublicKey);
	}

	static void QueryPurchases()
	{
		if(!CheckGoogleBillingSupported())
			return;
		
		GoogleIAB.queryInventory(androidSkus);

	}
	
	static AppStore GetInstance()
	{
		return myInstance;
	}
	
	public static bool ObjectExists()
	{
		return myInstance != null;
	}

	void OnApplicationPause(bool pause)
	{
	}
	
	void OnApplicationQuit()
	{
		//unbind the service when the application is closed
		GoogleIAB.unbindService();
	}
}
