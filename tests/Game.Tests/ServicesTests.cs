using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesTests
{
	internal static void SetBonusDays(int lastDayPlayed, int daysInRow)
	{
		typeof(DailyBonus).GetField("lastDayPlayed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, lastDayPlayed);
		typeof(DailyBonus).GetField("daysPlayedInRow", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, daysInRow);
	}

	[Fact]
	public void TheDailyBonusIsOnceADayAndItsStreakPicksTheReward()
	{
		Fresh.Start();
		SceneObjects.Make<DailyBonus>("DailyBonus");
		DailyBonusDay[] days = new DailyBonusDay[5];
		for (int i = 0; i < 5; i++)
			days[i] = SceneObjects.Make<DailyBonusDay>("Day" + i, d => d.day = i);
		DailyBonusMenu menu = SceneObjects.Make<DailyBonusMenu>("DailyBonusMenu", m => m.dayObjects = days);
		Host.Step();
		Assert.True(DailyBonus.IsActive());
		Assert.StartsWith("time left: ", menu.timeText.text);
		Assert.True(days[0].todayLabel.activeSelf);
		Assert.Equal(100, DailyBonus.GetBonusForCurrentDay());

		DailyBonus.OnGetBonus();
		menu.RefreshDailyBonusMenu();
		Assert.False(DailyBonus.IsActive());
		Assert.StartsWith("next bonus in: ", menu.timeText.text);
		Assert.True(days[0].check.activeSelf);

		SceneObjects.Make<DailyBonus>("DailyBonusAfterRestart");
		Host.Step();
		Assert.Equal(0, DailyBonus.GetCurrentDayIndex());

		int today = DailyTrial.GetCurrentDay();
		SetBonusDays(today - 1, 3);
		Assert.True(DailyBonus.IsCurrentBonusFirstAid());
		SetBonusDays(today - 1, 2);
		Assert.Equal(200, DailyBonus.GetBonusForCurrentDay());
		SetBonusDays(today - 2, 2);
		Assert.Equal(100, DailyBonus.GetBonusForCurrentDay());
	}

	[Fact]
	public void TheServersDailyTrialOffersItsBikeUntilItsPlaysAreUsed()
	{
		Fresh.StartSettled();
		Assert.True(Host.RunUntil(() => PlayerSession.trial.prefab == "caferacer"));
		SceneObjects.Make<DailyTrial>("DailyTrial", t => t.characters = new[] {
			new DailyTrial.CharacterTrial { name = "Cafe Racer", prefab = "CafeRacer", material = new Material() } });
		GameObject play = new GameObject("Play");
		FreeTrialButton button = SceneObjects.Make<FreeTrialButton>("FreeTrial", b => {
			b.visuals = new GameObject("Visuals").AddComponent<TransitionFX>();
			b.charIconObj = new GameObject("Icon", typeof(MeshRenderer));
			b.waypointFollower = SceneObjects.Make<Waypoints>("UI");
			b.playDelegate = play;
		});
		Host.Step();
		Assert.Equal("try Cafe Racer! ", button.trialText.text);
		Assert.StartsWith("Time Left: ", button.timeRemainingText.text);

		button.OnFingerUp();
		Assert.Equal("CafeRacer", PlayerPrefs.GetString("CurActiveBikePrefab"));
		DailyTrial.OnTrialPlay();
		Assert.True(DailyTrial.IsTrialAllowed("caferacer"));
		DailyTrial.OnTrialPlay();
		Assert.False(DailyTrial.IsTrialAllowed("caferacer"));
	}

	[Fact]
	public void InterstitialsFollowTheConfigsNetworkCooldownAdsOffAndPlay()
	{
		Fresh.StartSettled();
		Assert.True(Host.RunUntil(() => PlayerSession.config.gameOver == AdNetwork.UnityAds));
		SceneObjects.Make<UnityAdsInitializer>("UnityAds");
		Advertisement.shown.Clear();
		PlayerSession.MonetizeEvent(MonetizeEventType.GameOver);
		Host.Step();
		Assert.Empty(Advertisement.shown);

		Host.Run(31f);
		PlayerSession.isPlayingGame = true;
		PlayerSession.MonetizeEvent(MonetizeEventType.GameOver);
		Host.Step();
		Assert.Empty(Advertisement.shown);
		PlayerSession.isPlayingGame = false;
		PlayerSession.MonetizeEvent(MonetizeEventType.GameOver);
		Host.Step();
		Assert.Single(Advertisement.shown);

		Host.Run(31f);
		AppStore.UnlockLocalItem("DisableAds");
		PlayerSession.MonetizeEvent(MonetizeEventType.GameOver);
		Host.Step();
		Assert.Single(Advertisement.shown);
	}

	[Fact]
	public void TheBannerShowsAndHidesAndAFinishedVideoGivesCoins()
	{
		Fresh.StartSettled();
		Assert.True(Host.RunUntil(() => PlayerSession.config.rewardedVideoCoinAmount == 300));
		PlayerSession.ShowBanner();
		Assert.True(Admob.IsBannerActive());
		PlayerSession.HideBanner();
		Assert.False(Admob.IsBannerActive());

		SceneObjects.Make<UnityAdsInitializer>("UnityAds");
		int coins = AppStore.GetLocalItem("TotalCoins");
		RewardedVideoButton video = SceneObjects.Make<RewardedVideoButton>("Video", b => b.visuals = new GameObject("Visuals").AddComponent<TransitionFX>());
		Host.Step();
		Assert.Equal("+300 Coins!", video.coinsText.text);
		video.OnFingerUp();
		Assert.Equal(coins + 300, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal("Coins Awarded", EtceteraAndroid.lastDialog.title);
	}

	[Fact]
	public void TapjoyPointsAndKiipRewardsBecomeCoinsAndMoreAppsOpensTheOfferWall()
	{
		Fresh.Start();
		SceneObjects.Make<TapjoyLaneSplitter>("TapjoyUnity");
		SceneObjects.Make<KiipLaneSplitterEvents>("Kiip");
		TapjoyUnity.Tapjoy.HostConnect(true);
		Host.Run(0.2f);
		TapjoyUnity.Tapjoy.HostEarnCurrency(40);
		Host.Run(0.2f);
		Assert.Equal(40, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal("Congratulations, you received 40 coins!", EtceteraAndroid.lastDialog.message);

		Kiip.HostContent("LaneSplitterCoins", 25);
		Assert.Equal(65, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal("Congratulations, you won 25 coins!", EtceteraAndroid.lastDialog.message);

		int opened = TapjoyUnity.Tapjoy.offerWallOpened;
		new GameObject("MoreApps").AddComponent<MoreApps>().OnFingerUp();
		Assert.Equal(opened + 1, TapjoyUnity.Tapjoy.offerWallOpened);
	}

	[Fact]
	public void GameCenterButtonsHideAndBlankWhileThePlayerIsNotSignedIn()
	{
		Fresh.Start();
		GameCenterObserver observer = SceneObjects.Make<GameCenterObserver>("GameCenter");
		GameObject leaderboardButton = new GameObject("Leaderboards");
		leaderboardButton.transform.parent = observer.transform;
		GameCenterPlayerName playerName = new GameObject("Name", typeof(TextMesh)).AddComponent<GameCenterPlayerName>();
		playerName.GetComponent<TextMesh>().text = "someone";
		new GameObject("Achievements").AddComponent<ShowAchievementsButton>().OnFingerUp();
		Host.Step();
		Assert.False(leaderboardButton.activeSelf);
		Assert.Equal("", playerName.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void LinkButtonsOpenTheirPages()
	{
		Fresh.StartSettled();
		GameObject buttons = new GameObject("Links", typeof(TextMesh));
		buttons.AddComponent<EmailSupport>();
		buttons.AddComponent<WatchTheVideo>();
		buttons.AddComponent<StoreOpenFacebookURLButton>();
		NewsButton news = buttons.AddComponent<NewsButton>();
		Assert.True(Host.RunUntil(() => PlayerPrefs.GetString("GameNews") == "<p>news</p>"));
		buttons.SendMessage("OnFingerUp", Vector2.zero);
		Assert.Equal(1, PlayerPrefs.GetInt("HasReadNews"));
		Assert.Equal(4, Host.OpenedUrls.Count);
		Assert.Contains(Host.OpenedUrls, u => u.StartsWith("mailto:support@"));
		Assert.Contains(Host.OpenedUrls, u => u.EndsWith("ingamenews_iphone_2_0.html"));
	}
}
