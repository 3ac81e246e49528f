using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheMenuStartsUpCopyingTheHighScoreNaggingForAReviewRefundingMagnetsAndDrivingCars()
	{
		MenuScene.Start();
		PlayerPrefs.SetInt("NumPlays", 12);
		PlayerPrefs.SetInt("High Score", 3000);
		AppStore.StoreLocalItem("Mag01", 2);
		AppStore.StoreLocalItem("UpMag1", 1);
		PlayerPrefs.SetInt("ItemsWereRestored", 1);
		Host.Run(0.5f);

		Assert.Equal(3000, PlayerPrefs.GetInt("CharHighScore_default"));
		Assert.StartsWith("If you like Lane Splitter", EtceteraAndroid.lastDialog.title);
		Assert.True(PlayerPrefs.HasKey("NextNagReminderDay"));
		Assert.Equal(50f, GameObject.Find("CarCamera").GetComponent<Camera>().fieldOfView);
		Assert.Equal("Menu960x640.jpg", MenuScene.Find<JPGImage>("Card").GetImageName());
		Assert.Contains(Object.FindObjectsOfType<moveCar>(), c => c.transform.position.z < 100);
		Assert.Equal(3600, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(0, AppStore.GetLocalItem("Mag01"));

		PlayerPrefs.SetInt("High Score", 4000);
		AppStore.StoreLocalItem("Mag01", 1);
		Loader.LoadLevel(1, false);
		Host.Run(0.5f);
		Assert.Equal(3000, PlayerPrefs.GetInt("CharHighScore_default"));
		Assert.Single(Host.Logs, l => l.Contains("dialog: If you like"));
		Assert.Equal(1, AppStore.GetLocalItem("Mag01"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheMenuShowsTheServersPendingAlert()
	{
		MenuScene.Start(true);
		Assert.True(Host.RunUntil(() => Host.Logs.Any(l => l.Contains("dialog: New bikes"))));
	}

	[Fact]
	public void PlayOpensTheCarouselOfHeroesAndRideStartsTheGameOrShowsTheLockedHeroInTheStore()
	{
		MenuScene.Start(true);
		Assert.True(Host.RunUntil(() => PlayerSession.trial.prefab == "caferacer"));
		PlayerPrefs.SetInt("CharHighScore_default", 1200);
		MenuScene.Tap("PlayText");
		Host.Run(0.5f);
		CharIconSelector carousel = CharSelectScreen.GetInstance().iconSelector;
		Assert.Equal("Jake", carousel.charName.text);
		Assert.Equal("1200", carousel.charHighScoreText.text);
		Assert.False(carousel.upgradeNow.activeSelf);

		MenuScene.Tap("NextHero");
		Host.Run(1.5f);
		Assert.Equal("Cafe Racer", carousel.charName.text);
		Assert.True(carousel.dailyTrial.activeSelf);
		Assert.Equal("Plays Left : 2", carousel.playsRemaining.text);
		MenuScene.Tap("NextHero");
		Host.Run(1.5f);
		Assert.Equal("Scooter", carousel.charName.text);
		Assert.True(carousel.upgradeNow.activeSelf);

		MenuScene.Tap("Ride");
		Host.Run(0.5f);
		Assert.True(MenuScene.Row("scooter").GetComponentInChildren<ItemOpen>().itemIsOpen);
		MenuScene.Tap("PrevHero");
		Host.Run(1.5f);
		MenuScene.Tap("Ride");
		Assert.Equal("CafeRacer", PlayerPrefs.GetString("CurActiveBikePrefab"));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 2));
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode", -1));
		Assert.Empty(Host.Errors);
	}

	static void Open(string itemId)
	{
		MenuScene.Tap(MenuScene.Row(itemId).GetComponentInChildren<ItemOpen>());
		Host.Run(0.6f);
	}

	[Fact]
	public void TheStoreListsItsItemsAndBuyingWithCoinsTakesTheCoinsAndAddsTheItemOrUpgrade()
	{
		MenuScene.Start();
		AppStore.StoreLocalItem("TotalCoins", 2000);
		MenuScene.Tap("StoreText");
		Host.Run(0.5f);
		StoreItemPrefab helmet = MenuScene.Row("Helm01"), multiplier = MenuScene.Row("UpMult");
		Assert.Equal(new[] { "Buy", "500", "0" }, new[] { helmet.buyButtonText.text, helmet.itemPrice.text, helmet.itemAmountText.GetComponent<TextMesh>().text });
		Assert.Equal(new[] { "Upgrade", "1000" }, new[] { multiplier.buyButtonText.text, multiplier.itemPrice.text });
		Assert.Equal(new[] { "Unlock", "20000" }, new[] { MenuScene.Row("scooter").buyButtonText.text, MenuScene.Row("scooter").itemPrice.text });
		Assert.Equal("$0.99", MenuScene.Row("coins.5000").itemPrice.text);
		Assert.Equal("Heroes", MenuScene.Store.parsedItems.First(i => i.itemId == "Heroes").categoryPrefab.categoryText.text);

		Open("Helm01");
		MenuScene.Tap(helmet.storeBuyButton);
		Assert.Equal(1500, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(1, AppStore.GetLocalItem("Helm01"));
		Assert.Equal("1", helmet.itemAmountText.GetComponent<TextMesh>().text);

		Open("UpMult");
		MenuScene.Tap(multiplier.storeBuyButton);
		Assert.Equal(500, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(1, AppStore.GetUpgradeLevel("UpMult", 2));
		Assert.Equal("3000", multiplier.itemPrice.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithoutEnoughCoinsTheStoreOffersCoinsALikeItemStaysLockedAndCoinPacksGoToBilling()
	{
		MenuScene.Start();
		MenuScene.Tap("StoreText");
		Host.Run(0.5f);
		Open("scooter");
		MenuScene.Tap(MenuScene.Row("scooter").storeBuyButton);
		Assert.Equal("Not Enough Coins", EtceteraAndroid.lastDialog.title);
		Fresh.Answer("Yes");
		Host.Run(0.6f);
		Assert.False(MenuScene.Row("scooter").GetComponentInChildren<ItemOpen>().itemIsOpen);
		Assert.False(LaneSplitterPurchases.IsBikePurchased("scooter"));

		Open("coins.5000");
		MenuScene.Tap(MenuScene.Row("coins.5000").storeBuyButton);
		Assert.True(AppStore.purchasePending);
		Host.Run(0.2f);
		Assert.False(AppStore.purchasePending);
		Assert.Equal(0, AppStore.GetLocalItem("TotalCoins"));

		Open("LikeBike");
		ItemOpen like = MenuScene.Row("LikeBike").GetComponentInChildren<ItemOpen>();
		Assert.StartsWith("Like us on Facebook", like.descriptionText.text);
		Assert.True(like.fbConnectButton.activeSelf);
		Assert.False(like.buyButton.activeSelf);
		MenuScene.Tap(like.fbConnectButton);
		Host.Step();
		Assert.True(MenuScene.Store.IsItemLocked(like.itemNumber));
		Assert.True(like.fbConnectButton.activeSelf);
		Assert.Empty(Host.Errors);
	}
}
