/*
 * Tests the jobs that talk to the game's server: backing items up and restoring them on a first
 * run, caching the session config, redeeming coupons, and choosing and opting out of the free
 * hero. Fresh.Start or Fresh.StartSettled begins each test from a new session. The checks wait
 * with Host.RunUntil, then read PlayerPrefs, AppStore items and the last dialog.
 */
using UnityEngine;
using Xunit;

public class ServerJobsTests
{
	[Fact]
	public void ItemsAreBackedUpToTheServerAndRestoredOnAFirstRun()
	{
		Fresh.Start(true);
		// The first start must receive the server's items before local items are changed.
		Assert.True(Host.RunUntil(() => AppStore.ServerHasSentItems()));
		AppStore.StoreLocalItem("TotalCoins", 1234);
		// Forces a backup of the stored 1234 coins; the key appears once it is submitted.
		AppStore.BackupLocalItemsToServer(true);
		Assert.True(Host.RunUntil(() => PlayerPrefs.HasKey("LastItemsSubmitted")));

		// A second fresh start behaves as a first run on a new device, and it restores the coins
		// from the server with an "Items Restored" dialog.
		Fresh.Start(true);
		Assert.True(Host.RunUntil(() => AppStore.GetLocalItem("TotalCoins") == 1234));
		Assert.Equal("Items Restored", EtceteraAndroid.lastDialog.title);
		Assert.True(AppStore.ServerHasSentItems());
	}

	[Fact]
	public void TheSessionConfigIsCached()
	{
		Fresh.Start(true);
		// The config is cached under the "SVRV" key.
		Assert.True(Host.RunUntil(() => PlayerPrefs.HasKey("SVRV")));
		Assert.Equal(AdNetwork.UnityAds, PlayerSession.config.gameOver);
		Assert.Equal("caferacer", PlayerSession.trial.prefab);

		PlayerSession.config = new PlayerSession.ServerConfig();
		// The config is cleared, and then a new session reads the network back with no step taken,
		// so the value comes from the cache.
		new GameObject("SecondSession").AddComponent<PlayerSession>();
		Assert.Equal(AdNetwork.UnityAds, PlayerSession.config.gameOver);
	}

	static RedeemCoupon Redeem(string code)
	{
		RedeemCoupon coupon = new GameObject("Coupon").AddComponent<RedeemCoupon>();
		// The tap opens the keyboard; the code is typed and one step passes.
		coupon.OnFingerUp();
		Host.Keyboard(code);
		Host.Step();
		return coupon;
	}

	[Fact]
	public void AKnownCouponAddsItsCoinsAndAnUnknownOneShowsTheServersError()
	{
		Fresh.StartSettled();
		int coins = AppStore.GetLocalItem("TotalCoins");
		Redeem("WELCOME500");
		// A known code adds 500 to the coins counted before.
		Assert.True(Host.RunUntil(() => AppStore.GetLocalItem("TotalCoins") == coins + 500));
		Assert.Equal("You received 500 coins!", EtceteraAndroid.lastDialog.message);

		Redeem("NOSUCHCODE");
		Assert.True(Host.RunUntil(() => EtceteraAndroid.lastDialog.message.StartsWith("Invalid coupon")));

		// No progress dialog is up after this code, yet the same "Invalid coupon" message is
		// shown.
		Redeem("ABC");
		Assert.False(EtceteraAndroid.progressDialogShowing);
		Assert.StartsWith("Invalid coupon", EtceteraAndroid.lastDialog.message);
	}

	[Fact]
	public void ChoosingTheFreeHeroIsRememberedAndCanBeOptedOutOf()
	{
		Fresh.StartSettled();
		GameObject buttonObj = new GameObject("FreeHero");
		PurchaseItemButton button = buttonObj.AddComponent<PurchaseItemButton>();
		button.itemToPurchase = "CafeRacer";
		button.freePromotion = true;
		button.uiWaypoints = new GameObject("UI").AddComponent<Waypoints>();
		// A free-promotion tap stores the chosen hero as "caferacer", in lower case.
		buttonObj.SendMessage("OnFingerUp");
		Assert.Equal("caferacer", PlayerPrefs.GetString("ChosenHero"));
		Assert.True(LaneSplitterPurchases.HasChosenFreeHero());

		GameObject optOut = new GameObject("OptOut", typeof(TextMesh), typeof(BoxCollider), typeof(StopFreeTrial));
		Assert.Equal("Free offer opt out", optOut.GetComponent<TextMesh>().text);
		optOut.SendMessage("OnFingerUp");
		// Answering Yes opts out and turns the label to "opt in".
		Fresh.Answer("Yes");
		Host.Run(0.1f);
		Assert.False(FAADNetwork.optedIn);
		Assert.Equal("Free offer opt in", optOut.GetComponent<TextMesh>().text);
		// A second tap opens the dialog again.
		optOut.SendMessage("OnFingerUp");
		EtceteraAndroidManager.instance.alertCancelled();   // Back dismisses the dialog: no answer
		Host.Run(0.1f);
		Assert.False(FAADNetwork.optedIn);
	}
}
