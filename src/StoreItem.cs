/*
 * Holds the data for one store entry or category header, serialized for editing. It keeps the
 * price, purchase-type flags, and ids that point to requirement items and an upgrade root. The
 * matching object references are not serialized. Copy duplicates the serialized state field by
 * field.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class StoreItem
{
    public bool hidden = false;
    public bool isCategory = false;
    public string categorySubtext;
    public TapjoyStoreItemType tapjoyItemType;
    public bool androidOnly = false;
    public bool fbLikeToUnlock = false;
    public Material itemIcon;
    public string itemName;
    public string itemId;
    public string itemDescription;
    public int itemPrice;
    public string adText;
    public string inAppPrice;
    public int numOfItemsPerBuy = 1;
    public bool unlockable = false;
    public bool inAppPurchase = false;
    public string[] requirementIds = null;
    /// <summary>
    /// Not saved with the object, so it starts null after loading.
    /// </summary>
    [System.NonSerialized]
    internal List<StoreItem> requirementRefs = null;
	public string upgradeRootId = null;
    [System.NonSerialized]
    internal StoreItem upgradeRootRef = null;
	public bool isUpgradeRoot = false;
	public bool isUpgrade = false;
    [System.NonSerialized]
    internal List<StoreItem> upgradeLevels = null;
	[HideInInspector]
    public bool disabled = false;
    [HideInInspector]
    public bool locked = false;
    [HideInInspector]
    public StoreItemPrefab itemPrefab = null;
    [HideInInspector]
    public StoreCategoryPrefab categoryPrefab = null;

    /// <summary>
    /// Private. Only Copy touches it here.
    /// </summary>
    private string inventoryAmount;

	public StoreItem()
	{
		// Repeats the field's default of 1.
		numOfItemsPerBuy = 1;
	}
	
    /// <summary>
    /// The copy is shallow. Array, material and prefab references are shared, and requirementRefs,
    /// upgradeRootRef and upgradeLevels stay null. A null argument throws NullReferenceException.
    /// </summary>
    public static StoreItem Copy(StoreItem other)
    {
        StoreItem item = new StoreItem();

        item.hidden = other.hidden;
        item.isCategory = other.isCategory;
        item.categorySubtext = other.categorySubtext;
        item.tapjoyItemType = other.tapjoyItemType;
        item.androidOnly = other.androidOnly;
		item.fbLikeToUnlock = other.fbLikeToUnlock;
        item.itemIcon = other.itemIcon;
        item.itemName = other.itemName;
        item.itemId = other.itemId;
        item.itemDescription = other.itemDescription;
        item.itemPrice = other.itemPrice;
        item.adText = other.adText;
        item.inAppPrice = other.inAppPrice;
        item.numOfItemsPerBuy = other.numOfItemsPerBuy;
        item.unlockable = other.unlockable;
        item.inAppPurchase = other.inAppPurchase;
        // The same array is shared, so changing an element changes it in both items.
        item.requirementIds = other.requirementIds;
        item.upgradeRootId = other.upgradeRootId;
        item.isUpgradeRoot = other.isUpgradeRoot;
        item.isUpgrade = other.isUpgrade;
        item.disabled = other.disabled;
        item.locked = other.locked;
        // The copy points at the same scene prefab objects as the source.
        item.itemPrefab = other.itemPrefab;
        item.categoryPrefab = other.categoryPrefab;
        item.inventoryAmount = other.inventoryAmount;

        return item;
    }
}
