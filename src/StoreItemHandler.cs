/*
 * The store list. The scene sets its StoreItem entries (items); BuildItemList turns them into
 * parsedItems, with requirement and upgrade links, and each parsed entry's index is the itemNum /
 * itemNumber that its row's StoreBuyButton and ItemOpen carry. When a ScrollView and the row
 * prefabs are set, Start instantiates one StoreCategoryPrefab or StoreItemPrefab row per shown
 * entry inside the scrolled object and lays them out one under another (upgrade levels get no
 * row: their root's row shows the next level). An unlockable, Facebook-like or upgrade-root item
 * is lockable: it stays locked until owned (a bike per LaneSplitterPurchases.IsBikePurchased,
 * anything else by its AppStore local item; a root until every level is owned). An item whose
 * requirements are not owned is disabled. Coins are the AppStore local item "TotalCoins".
 * Without a ScrollView (the game scene) it only answers item questions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class StoreItemHandler : MonoBehaviour
{
	public StoreItem[] items;
	public ScrollView scrollView;
	public StoreItemPrefab storeItemPrefab;
	public StoreCategoryPrefab storeCategoryPrefab;

	[HideInInspector]
	public bool allowInteraction = true;

	private List<StoreItem> _parsedItems;
	private bool rowsBuilt = false;

	/// <summary>
	/// Built on first use, so other objects' Awake and OnEnable may read it in any order.
	/// </summary>
	public List<StoreItem> parsedItems
	{
		get
		{
			if (_parsedItems == null)
				_parsedItems = BuildItemList(items);
			return _parsedItems;
		}
	}

	public virtual void Start()
	{
		BuildRows();
	}

	/// <summary>
	/// Copies the entries (StoreItem.Copy), links requirementRefs by id and each upgrade root to
	/// its levels (in list order), then drops hidden entries and, off Android, androidOnly ones.
	/// Upgrade levels are kept even when hidden, so the result can be passed in again.
	/// </summary>
	public static List<StoreItem> BuildItemList(IEnumerable<StoreItem> source)
	{
		List<StoreItem> all = new List<StoreItem>();
		foreach (StoreItem s in source)
			all.Add(StoreItem.Copy(s));

		foreach (StoreItem item in all)
		{
			if (item.requirementIds != null && item.requirementIds.Length > 0)
			{
				item.requirementRefs = new List<StoreItem>();
				foreach (string id in item.requirementIds)
				{
					StoreItem req = all.Find(o => SameId(o.itemId, id));
					if (req != null)
						item.requirementRefs.Add(req);
				}
			}
			if (item.isUpgradeRoot)
				item.upgradeLevels = all.FindAll(o => o.isUpgrade && SameId(o.upgradeRootId, item.itemId));
			if (item.isUpgrade)
				item.upgradeRootRef = all.Find(o => o.isUpgradeRoot && SameId(o.itemId, item.upgradeRootId));
		}

		bool android = Application.platform == RuntimePlatform.Android;
		return all.FindAll(o => (!o.hidden || o.isUpgrade) && (!o.androidOnly || android));
	}

	/// <summary>
	/// True when the item is sold for coins, is not yet owned (or has a level left), its
	/// requirements are owned and coins cover the price. Facebook-like items never count: a like
	/// unlocks them.
	/// </summary>
	public static bool CanPurchaseWithCoins(int coins, StoreItem item)
	{
		if (item == null || item.isCategory || item.inAppPurchase || item.isUpgrade || item.fbLikeToUnlock)
			return false;
		if (IsLockable(item) && IsOwned(item))
			return false;
		StoreItem buy = NextPurchase(item);
		return buy != null && RequirementsOwned(item) && coins >= buy.itemPrice;
	}

	/// <summary>
	/// A copy of the entry with that id (hidden entries included), or null.
	/// </summary>
	public StoreItem GetReadOnlyItem(string id)
	{
		StoreItem item = parsedItems.Find(o => SameId(o.itemId, id));
		if (item == null)
			item = System.Array.Find(items, o => SameId(o.itemId, id));
		return item != null ? StoreItem.Copy(item) : null;
	}

	public bool IsFacebookItem(int itemNum) { return parsedItems[itemNum].fbLikeToUnlock; }
	public bool IsItemLocked(int itemNum) { return parsedItems[itemNum].locked; }
	public bool IsItemLockable(int itemNum) { return IsLockable(parsedItems[itemNum]); }

	/// <summary>
	/// Recomputes every entry's locked and disabled state and refreshes the rows. Purchases call
	/// it after granting an item.
	/// </summary>
	public void RefreshUnlockables()
	{
		for (int i = 0; i < parsedItems.Count; i++)
		{
			StoreItem item = parsedItems[i];
			item.disabled = !RequirementsOwned(item);
			item.locked = IsLockable(item) && !IsOwned(item);
			UpdateRow(i);
		}
	}

	/// <summary>
	/// Stacks the rows from local y 0 downward in the scrolled object, each by the height of its
	/// background, so an opening item pushes the rows below it.
	/// </summary>
	public void RealignItems()
	{
		if (!rowsBuilt)
			return;
		float y = 0;
		foreach (StoreItem item in parsedItems)
		{
			Transform row = RowTransform(item);
			if (row == null)
				continue;
			float min, max;
			RowExtent(item, out min, out max);
			Vector3 pos = row.localPosition;
			pos.y += y - min;
			row.localPosition = pos;
			y += max - min;
		}
	}

	public void CloseAllItems()
	{
		foreach (StoreItem item in parsedItems)
		{
			ItemOpen open = GetItemOpen(item);
			if (open && open.itemIsOpen)
				open.CloseItem();
		}
	}

	/// <summary>
	/// Scrolls so that the category whose name (or id) matches is at the top of the view.
	/// </summary>
	public void ScrollToCategory(string categoryName)
	{
		BuildRows();
		ScrollToRow(parsedItems.FindIndex(o => o.isCategory && (SameId(o.itemName, categoryName) || SameId(o.itemId, categoryName))));
	}

	/// <summary>
	/// Scrolls to the item with that id (an upgrade level leads to its root) and opens it, after
	/// closing any other open item.
	/// </summary>
	public void ScrollToItemIdAndExpand(string itemId)
	{
		BuildRows();
		StoreItem item = parsedItems.Find(o => !o.isCategory && SameId(o.itemId, itemId));
		if (item != null && item.isUpgrade)
			item = item.upgradeRootRef;
		if (item == null)
			return;
		ScrollToRow(parsedItems.IndexOf(item));
		ItemOpen open = GetItemOpen(item);
		if (open && !open.itemIsOpen)
			StartCoroutine(ExpandItem(open));
	}

	/// <summary>
	/// Nothing sets a filter on the list; this returns it to its start: open items are closed,
	/// the rows refreshed and the view scrolled to the top.
	/// </summary>
	public void ResetPurchaseUtilityFilter()
	{
		CloseAllItems();
		RefreshUnlockables();
		if (rowsBuilt)
			scrollView.scrollTargetPos.y = scrollView.scrollLimits[1].x;
	}

	/// <summary>
	/// In-app items go to AppStore.RequestPurchase. Otherwise the next purchase (the item, or an
	/// upgrade root's next level) is paid from "TotalCoins": a lockable item or level is
	/// unlocked, anything else adds numOfItemsPerBuy. Missing requirements get an OK dialog; too
	/// few coins get a Yes/No offer that scrolls to the coins category.
	/// </summary>
	public IEnumerator AttemptToPurchaseItem(int itemNum)
	{
		StoreItem item = parsedItems[itemNum];
		StoreItem buy = NextPurchase(item);
		if (item.isCategory || buy == null || (IsLockable(item) && IsOwned(item)))
			yield break;

		if (item.inAppPurchase)
		{
			AppStore.RequestPurchase(item.itemId);
			yield break;
		}

		if (!RequirementsOwned(item))
		{
			DeviceUtils.ShowOKAlertDialog("Item Locked", item.itemName + " requires " + RequirementNames(item) + ".");
			while (DeviceUtils.IsAlertDialogShowing()) yield return null;
			yield break;
		}

		int coins = AppStore.GetLocalItem("TotalCoins");
		if (coins < buy.itemPrice)
		{
			DeviceUtils.ShowYesNoAlertDialog("Not Enough Coins", "You need " + (buy.itemPrice - coins) + " more coins to buy " + item.itemName + ". Get more coins?");
			while (DeviceUtils.IsAlertDialogShowing()) yield return null;
			if (DeviceUtils.GetAlertDialogResult())
			{
				CloseAllItems();
				ScrollToCoins();
			}
			yield break;
		}

		if (!AppStore.ConsumeLocalItem("TotalCoins", buy.itemPrice))
			yield break;
		if (IsLockable(item))
			AppStore.UnlockLocalItem(buy.itemId);
		else
			AppStore.StoreLocalItem(item.itemId, item.numOfItemsPerBuy);
		LaneSplitterPurchases.PurchasedItem(buy.itemId);
		AppStore.BackupLocalItemsToServer(false);
		RefreshUnlockables();
	}

	/// <summary>
	/// One line for the coins and one per owned entry: "name (id): amount".
	/// </summary>
	public string GetInventoryString()
	{
		string s = "TotalCoins: " + AppStore.GetLocalItem("TotalCoins");
		foreach (StoreItem item in parsedItems)
		{
			if (item.isCategory || item.isUpgradeRoot)
				continue;
			int amount = LaneSplitterPurchases.DoesBikeRequirePurchase(item.itemId)
				? (LaneSplitterPurchases.IsBikePurchased(item.itemId) ? 1 : 0)
				: AppStore.GetLocalItem(item.itemId);
			if (amount > 0)
				s += "\n" + item.itemName + " (" + item.itemId + "): " + amount;
		}
		return s;
	}

	/// <summary>
	/// The adText of the first entry that has one and that the player's coins can buy now, or
	/// null when there is none.
	/// </summary>
	public string GetItemAdvertisementText()
	{
		int coins = AppStore.GetLocalItem("TotalCoins");
		StoreItem item = parsedItems.Find(o => !string.IsNullOrEmpty(o.adText) && CanPurchaseWithCoins(coins, o));
		return item != null ? item.adText : null;
	}

	// ---- private helpers ----

	static bool SameId(string a, string b)
	{
		return a != null && b != null && string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
	}

	static bool IsLockable(StoreItem item)
	{
		return item.unlockable || item.fbLikeToUnlock || item.isUpgradeRoot;
	}

	static bool Owns(string itemId)
	{
		if (LaneSplitterPurchases.DoesBikeRequirePurchase(itemId))
			return LaneSplitterPurchases.IsBikePurchased(itemId);
		return AppStore.GetLocalItem(itemId) > 0;
	}

	static int UpgradeLevel(StoreItem root)
	{
		return root.upgradeLevels == null ? 0 : AppStore.GetUpgradeLevel(root.itemId, root.upgradeLevels.Count);
	}

	/// <summary>
	/// An upgrade root is owned once every level is.
	/// </summary>
	static bool IsOwned(StoreItem item)
	{
		if (item.isUpgradeRoot)
			return NextPurchase(item) == null;
		return Owns(item.itemId);
	}

	/// <summary>
	/// What a purchase of this entry buys: its next upgrade level for a root (null when all are
	/// owned), else the entry itself.
	/// </summary>
	static StoreItem NextPurchase(StoreItem item)
	{
		if (!item.isUpgradeRoot)
			return item;
		int level = UpgradeLevel(item);
		return item.upgradeLevels != null && level < item.upgradeLevels.Count ? item.upgradeLevels[level] : null;
	}

	/// <summary>
	/// A requirement on an upgrade root needs its level 1.
	/// </summary>
	static bool RequirementsOwned(StoreItem item)
	{
		if (item.requirementIds == null)
			return true;
		foreach (string id in item.requirementIds)
		{
			StoreItem req = item.requirementRefs != null ? item.requirementRefs.Find(o => SameId(o.itemId, id)) : null;
			bool owned = req != null && req.isUpgradeRoot ? UpgradeLevel(req) > 0 : Owns(id);
			if (!owned)
				return false;
		}
		return true;
	}

	static string RequirementNames(StoreItem item)
	{
		List<string> names = new List<string>();
		foreach (string id in item.requirementIds)
		{
			StoreItem req = item.requirementRefs != null ? item.requirementRefs.Find(o => SameId(o.itemId, id)) : null;
			names.Add(req != null ? req.itemName : id);
		}
		return string.Join(" and ", names.ToArray());
	}

	/// <summary>
	/// Instantiates the rows once, inside the scrolled object and on its layer, then lays them
	/// out and recomputes the scroll limits.
	/// </summary>
	void BuildRows()
	{
		if (rowsBuilt || !scrollView || !storeItemPrefab || !storeCategoryPrefab)
			return;
		rowsBuilt = true;
		Transform content = scrollView.objToScroll.transform;
		for (int i = 0; i < parsedItems.Count; i++)
		{
			StoreItem item = parsedItems[i];
			if (item.isUpgrade)
				continue;
			Component prefab = item.isCategory ? (Component)storeCategoryPrefab : storeItemPrefab;
			Component row = Loader.Instantiate(prefab) as Component;
			Transform t = row.transform;
			t.parent = content;
			t.localPosition = prefab.transform.localPosition;
			t.localRotation = prefab.transform.localRotation;
			t.localScale = prefab.transform.localScale;
			GarletecUtils.SetLayerRecursively(t, content.gameObject.layer);
			if (item.isCategory)
			{
				item.categoryPrefab = (StoreCategoryPrefab)row;
				item.categoryPrefab.SetText(item.itemName, item.categorySubtext);
				continue;
			}
			item.itemPrefab = (StoreItemPrefab)row;
			if (item.itemPrefab.itemIcon && item.itemIcon)
				item.itemPrefab.itemIcon.material = item.itemIcon;
			item.itemPrefab.storeBuyButton.storeItemHandler = this;
			item.itemPrefab.storeBuyButton.itemNum = i;
			ItemOpen open = GetItemOpen(item);
			if (open)
			{
				open.stItemHandler = this;
				open.itemNumber = i;
				open.scroller = scrollView;
				open.description = item.itemDescription;
			}
		}
		RefreshUnlockables();
		RealignItems();
		scrollView.AutoCalculateLimits();
	}

	/// <summary>
	/// Fills an item row: button text, price with or without the coin, name, like icon, upgrade
	/// pips and, for consumables, the owned amount. An open row of an owned item loses its buy
	/// button.
	/// </summary>
	void UpdateRow(int i)
	{
		StoreItem item = parsedItems[i];
		StoreItemPrefab row = item.itemPrefab;
		if (!row)
			return;
		bool lockable = IsLockable(item);
		StoreItem buy = NextPurchase(item);
		string text = item.isUpgradeRoot ? "Upgrade" : (lockable ? "Unlock" : "Buy");
		string price = item.inAppPurchase ? item.inAppPrice : (buy != null ? buy.itemPrice.ToString() : "");
		bool showCoin = !item.inAppPurchase && buy != null;
		if (lockable && !item.locked)
		{
			text = item.isUpgradeRoot ? "Maxed" : "Owned";
			price = "";
			showCoin = false;
		}
		row.SetInfo(text, price, showCoin, item.itemName, item.fbLikeToUnlock && item.locked);
		row.SetUpgradeLevel(item.isUpgradeRoot, item.isUpgradeRoot ? UpgradeLevel(item) : 0);

		bool showAmount = !lockable && !item.inAppPurchase;
		if (row.itemAmount)
			row.itemAmount.SetActive(showAmount);
		if (showAmount && row.itemAmountText)
		{
			row.itemAmountText.storeItem = item.itemId;
			row.itemAmountText.Refresh();
		}

		ItemOpen open = GetItemOpen(item);
		if (open && open.itemIsOpen && lockable && !item.locked)
			open.buyButton.SetActiveRecursively(false);
	}

	ItemOpen GetItemOpen(StoreItem item)
	{
		return item.itemPrefab ? item.itemPrefab.GetComponentInChildren<ItemOpen>() : null;
	}

	Transform RowTransform(StoreItem item)
	{
		if (item.categoryPrefab)
			return item.categoryPrefab.transform;
		if (item.itemPrefab)
			return item.itemPrefab.transform;
		return null;
	}

	/// <summary>
	/// The row background's y extent in the scrolled object's local space.
	/// </summary>
	void RowExtent(StoreItem item, out float min, out float max)
	{
		Renderer bg = item.categoryPrefab ? item.categoryPrefab.background : item.itemPrefab.itemBackground;
		Bounds b = bg.bounds;
		Matrix4x4 toLocal = scrollView.objToScroll.transform.worldToLocalMatrix;
		float minCornerY = toLocal.MultiplyPoint(b.min).y;
		float maxCornerY = toLocal.MultiplyPoint(b.max).y;
		min = Mathf.Min(minCornerY, maxCornerY);
		max = Mathf.Max(minCornerY, maxCornerY);
	}

	/// <summary>
	/// Sets the scroll target so the row's top edge is at the top of the view, within the limits.
	/// </summary>
	void ScrollToRow(int index)
	{
		if (!rowsBuilt || index < 0 || RowTransform(parsedItems[index]) == null)
			return;
		float min, max;
		RowExtent(parsedItems[index], out min, out max);
		scrollView.scrollTargetPos.y = Mathf.Clamp(min, scrollView.scrollLimits[1].x, scrollView.scrollLimits[1].y);
	}

	/// <summary>
	/// Scrolls to the category holding the first "coins." item.
	/// </summary>
	void ScrollToCoins()
	{
		int i = parsedItems.FindIndex(o => o.itemId != null && o.itemId.ToLower().StartsWith("coins."));
		int category = i;
		while (category > 0 && !parsedItems[category].isCategory)
			category--;
		ScrollToRow(category >= 0 && parsedItems[category].isCategory ? category : i);
	}

	/// <summary>
	/// Same steps as ItemOpen.OnFingerUp: close the others, wait one close animation, open.
	/// </summary>
	IEnumerator ExpandItem(ItemOpen open)
	{
		CloseAllItems();
		yield return new WaitForSeconds(open.actionTime + Time.deltaTime);
		open.OpenItem();
	}
}
