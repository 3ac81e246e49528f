/*
 * Tests the item store and purchase handling after a fresh program start. Each test starts the
 * game and runs it briefly, then calls AppStore, LaneSplitterPurchases, GoogleIABManager and
 * RestorePurchases directly. It then checks item counts, bike ownership and the saved "LocalItems"
 * pref.
 */
using UnityEngine;
using Xunit;

public class ItemsAndPurchasesTests
{
	/// <summary>
	/// Runs the started program for 0.2 before the test acts; the returned AppStore object is
	/// ignored by every caller.
	/// </summary>
	static GameObject StartWithBilling()
	{
		Fresh.Start();
		Host.Run(0.2f);
		return GameObject.Find("AppStore");
	}

	[Fact]
	public void ItemsAreStoredConsumedUnlockedAndUpgradedInThePrefs()
	{
		StartWithBilling();
		AppStore.StoreLocalItem("TotalCoins", 500);
		// Consuming 600 from 500 must fail, so the later 200 is taken from the full 500, leaving
		// 300.
		Assert.False(AppStore.ConsumeLocalItem("TotalCoins", 600));
		Assert.True(AppStore.ConsumeLocalItem("TotalCoins", 200));
		AppStore.UnlockLocalItem("UpMult1");
		AppStore.UnlockLocalItem("UpMult2");
		// The repeated unlock must not raise the count above 1; the lowercase lookup below shows
		// ids match regardless of case.
		AppStore.UnlockLocalItem("UpMult2");

		AppStore.ReadLocalItemsFromPlayerPrefs();
		Assert.Equal(300, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(1, AppStore.GetLocalItem("upmult2"));
		// With UpMult1 and UpMult2 unlocked, the level of root "UpMult" is expected to be 2.
		Assert.Equal(2, AppStore.GetUpgradeLevel("UpMult", 5));
		// The saved string must not contain the item name as plain text.
		Assert.DoesNotContain("TotalCoins", PlayerPrefs.GetString("LocalItems"));
	}

	[Fact]
	public void ATamperedItemStoreIsDropped()
	{
		StartWithBilling();
		AppStore.StoreLocalItem("TotalCoins", 500);
		string items = PlayerPrefs.GetString("LocalItems");
		// Swaps the last character between "1" and "2", so the stored string differs from what was
		// written by exactly one character.
		PlayerPrefs.SetString("LocalItems", items.Substring(0, items.Length - 1) + (items.EndsWith("1") ? "2" : "1"));

		AppStore.ReadLocalItemsFromPlayerPrefs();
		Assert.Equal(0, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal("", PlayerPrefs.GetString("LocalItems"));
	}

	[Fact]
	public void PaidBikesAreNotOwnedOnAFreshStartUntilTheirItemIsUnlocked()
	{
		StartWithBilling();
		Assert.True(LaneSplitterPurchases.IsBikePurchased("default"));
		// Lowercase "caferacer" unlocks "CafeRacer", so the bike check ignores case too.
		Assert.False(LaneSplitterPurchases.IsBikePurchased("CafeRacer"));
		AppStore.UnlockLocalItem("caferacer");
		Assert.True(LaneSplitterPurchases.IsBikePurchased("CafeRacer"));
	}

	[Fact]
	public void PaidPurchasesGrantCoinsKitsAndBikes()
	{
		StartWithBilling();
		// Each call passes the JSON the billing callback receives, holding only a productId.
		foreach (string product in new[] { "coins.5000", "firstaid.10", "fourpack1" })
			GoogleIABManager.instance.purchaseSucceeded("{\"productId\":\"" + product + "\"}");
		Host.Run(0.2f);

		Assert.Equal(5000, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(10, AppStore.GetLocalItem("FirstAid01"));
		Assert.True(LaneSplitterPurchases.IsBikePurchased("scooter"));
		Assert.True(LaneSplitterPurchases.IsBikePurchased("dirtbike"));
		Assert.False(AppStore.AdsAreEnabled());
	}

	[Fact]
	public void RestorePurchasesAsksTheBillingSideForOwnedBikes()
	{
		StartWithBilling();
		GoogleIABManager.instance.purchaseSucceeded("{\"productId\":\"caferacer\"}");
		Host.Run(0.1f);
		// Clears both the in-memory bike list and the local item, so only the restore can bring
		// ownership back.
		LaneSplitterPurchases.purchasedItems.Clear();
		AppStore.ConsumeLocalItem("caferacer", 1);
		Assert.False(LaneSplitterPurchases.IsBikePurchased("caferacer"));

		new GameObject("Restore").AddComponent<RestorePurchases>().OnFingerUp();
		Host.Run(0.1f);
		Assert.True(LaneSplitterPurchases.IsBikePurchased("caferacer"));
	}
}
