/*
 * Tests the daily bonus, the server's daily trial bike, interstitial ads, the banner and rewarded
 * video, Tapjoy and Kiip rewards, the Game Center buttons and the link buttons. Components are
 * built with SceneObjects.Make, so their references exist before Awake. SetBonusDays fakes a saved
 * bonus state and starts a new DailyBonus to read it. Most checks read coin totals, PlayerPrefs or
 * the last dialog.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesTests
{
	// The saved days as an earlier session leaves them (the last day a bonus was taken and the days in a row, with
	// their hash), read by the daily bonus that starts next.
	internal static void SetBonusDays(int lastDayPlayed, int daysInRow)
	{
		// For example, day 100 with a 3-day streak is saved as "100.3".
		string days = lastDayPlayed + "." + daysInRow;
		PlayerPrefs.SetString("KBD", days);
		// The check value is StringHash.Of of the same string XORed with a fixed number, so it is
		// recomputed with every string.
		PlayerPrefs.SetInt("KBDH", StringHash.Of(days) ^ 137214292);
		SceneObjects.Make<DailyBonus>("DailyBonus");
		Host.Step();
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
		// A first session is on day index 0, and its bonus is 100.
		Assert.Equal(100, DailyBonus.GetBonusForCurrentDay());

		DailyBonus.OnGetBonus();
		menu.RefreshDailyBonusMenu();
		Assert.False(DailyBonus.IsActive());
		Assert.StartsWith("next bonus in: ", menu.timeText.text);
		Assert.True(days[0].check.activeSelf);

		SceneObjects.Make<DailyBonus>("DailyBonusAfterRestart");
		Host.Step();
		// A restarted bonus on the same day keeps day index 0.
		Assert.Equal(0, DailyBonus.GetCurrentDayIndex());

		int today = DailyTrial.GetCurrentDay();
		// Taken yesterday with a streak of 3 makes today's bonus first aid. A streak of 2 gives
		// 200. Taken two days ago, the streak is broken and the bonus is back to 100.
		SetBonusDays(today - 1, 3);
		Assert.True(DailyBonus.IsCurrentBonusFirstAid());
		SetBonusDays(today - 1, 2);
		Assert.Equal(200, DailyBonus.GetBonusForCurrentDay());
		SetBonusDays(today - 2, 2);
		Assert.Equal(100, DailyBonus.GetBonusForCurrentDay());
	}

	[Fact]
	public void TheServersDailyTrialRidesItsPaidBikeUntilItsPlaysAreUsedThenSellsIt()
	{
		MenuScene.Start(true);
		GameScene.LayOut("CafeRacer", scene: g => {
			// The game over screen's character select button, which play again falls back on.
			GameObject pick = new GameObject("CharacterSelect", typeof(MeshRenderer));
			pick.SetActive(false);
			pick.transform.parent = g.playerObject.endGameUI.transform;
			// The play again button's reselect is set and the same CharacterReselect is kept for
			// the prefab.
			CharacterReselect reselect = GameScene.PlayAgainButton(g).charReselect = pick.AddComponent<CharacterReselect>();
			reselect.charSelectScreenPrefab = MenuScene.charSelectPrefab;
			pick.SetActive(true);
		});
		Assert.True(Host.RunUntil(() => MenuScene.Find<TextMesh>("FreeTrial").text == "try Cafe Racer! "));
		Assert.StartsWith("Time Left: ", MenuScene.Find<TextMesh>("TimeLeft").text);
		MenuScene.Tap("FreeTrial");
		Host.Run(0.5f);
		// A trial allows two plays.
		Assert.Equal("Plays Left : 2", CharSelectScreen.GetInstance().iconSelector.playsRemaining.text);
		MenuScene.Tap("Ride");
		Assert.True(GameScene.Until(() => Application.loadedLevel == 2 && !GlobalState.GetInstance().isPaused, 10f));
		GlobalState game = GlobalState.GetInstance();
		string today = DailyTrial.GetCurrentDay() + ".";
		GameScene.Countdown(game);
		Assert.Equal("CafeRacer", BikeSettings.GetBikeSettings().name);
		// "PTK" holds today's day and the plays used, here "day.1".
		Assert.Equal(today + "1", PlayerPrefs.GetString("PTK"));

		RunEndTests.Crash(game);
		Assert.True(Host.RunUntil(() => game.playerObject.endGameUI.activeSelf, 5f));
		GameScene.Tap(game, game.playerObject.regularPlayAgain.transform);
		Assert.True(Host.RunUntil(() => game.playerObject.isAlive && !game.playerObject.endGameUI.activeSelf, 5f));
		// Playing again counts the second play.
		Assert.Equal(today + "2", PlayerPrefs.GetString("PTK"));

		GameScene.Countdown(game);
		RunEndTests.Crash(game);
		Assert.True(Host.RunUntil(() => game.playerObject.endGameUI.activeSelf, 5f));
		GameScene.Tap(game, game.playerObject.regularPlayAgain.transform);
		Host.Run(0.5f);
		// A third play again does not ride. The character select screen comes up instead.
		Assert.False(game.playerObject.isAlive);
		Assert.NotNull(Object.FindObjectOfType<CharSelectScreen>());
		Host.Key(KeyCode.Escape);   // on the game over screen the back key asks to quit to the menu
		Host.Step();
		Fresh.Answer("Yes");
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 1 && GameObject.Find("PlayText") != null, 10f));
		MenuScene.Tap("PlayText");
		Host.Run(0.5f);
		MenuScene.Tap("NextHero");
		Host.Run(1.5f);
		CharIconSelector carousel = CharSelectScreen.GetInstance().iconSelector;
		Assert.Equal("Cafe Racer", carousel.charName.text);
		// With its plays used, the Cafe Racer shows upgrade now instead of the trial.
		Assert.False(carousel.dailyTrial.activeSelf);
		Assert.True(carousel.upgradeNow.activeSelf);
		MenuScene.Tap("Ride");
		Host.Run(0.5f);
		// Ride on the sold bike moves the menu to waypoint 7 and stays in level 1.
		Assert.Equal(7, CharSelectScreen.GetInstance().uiWaypoints.curWaypoint);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(Host.Errors);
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
		// No ad is shown for the first game over of the session.
		Assert.Empty(Advertisement.shown);

		// After 31 s, a game over while a game is playing still shows no ad; one after play stops
		// shows one.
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
		// Unlocking "DisableAds" stops the next ad, even after another 31 s.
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
		// The button's text comes from the config's 300-coin reward.
		Assert.Equal("+300 Coins!", video.coinsText.text);
		video.OnFingerUp();
		Assert.Equal(coins + 300, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal("Coins Awarded", EtceteraAndroid.lastDialog.title);
	}

	[Fact]
	public void TapjoyPointsAndKiipRewardsBecomeCoinsAndMoreAppsOpensTheOfferWall()
	{
		Fresh.Start();
		// A second instance, as from a reloaded scene, must not double the credit: 40 points give
		// 40 coins.
		SceneObjects.Make<TapjoyLaneSplitter>("TapjoyUnity");
		SceneObjects.Make<TapjoyLaneSplitter>("TapjoyUnityOfAReloadedScene");
		SceneObjects.Make<KiipLaneSplitterEvents>("Kiip");
		TapjoyUnity.Tapjoy.HostConnect(true);
		Host.Run(0.2f);
		TapjoyUnity.Tapjoy.HostEarnCurrency(40);
		Host.Run(0.2f);
		Assert.Equal(40, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal("Congratulations, you received 40 coins!", EtceteraAndroid.lastDialog.message);

		// Kiip's 25 coins bring the total to 65.
		Kiip.HostContent("LaneSplitterCoins", 25);
		Assert.Equal(65, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal("Congratulations, you won 25 coins!", EtceteraAndroid.lastDialog.message);

		int opened = TapjoyUnity.Tapjoy.offerWallOpened;
		new GameObject("MoreApps").AddComponent<MoreApps>().OnFingerUp();
		Assert.Equal(opened + 1, TapjoyUnity.Tapjoy.offerWallOpened);

		// The start placement, which had no content, is asked for again at the next connect: its request fails as
		// the connection drops, the one after has no content again, and the third one is shown.
		TapjoyUnity.Tapjoy.HostConnect(true);
		TapjoyUnity.Tapjoy.HostConnect(false);
		Host.Run(0.2f);
		TapjoyUnity.Tapjoy.HostConnect(true);
		Host.Run(1.2f);
		// Content is on only for this one connect.
		TapjoyUnity.TJPlacement.hostHasContent = true;
		TapjoyUnity.Tapjoy.HostConnect(true);
		TapjoyUnity.TJPlacement.hostHasContent = false;
		Host.Run(0.2f);
		Assert.Contains("Log: Tapjoy placement shown: AppStart", Host.Logs);
		TapjoyUnity.TJPlacement.lastShown.HostDismiss();
		Assert.Empty(Host.Errors);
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
		// While not signed in, the leaderboard child is hidden and the name text is blanked.
		Assert.False(leaderboardButton.activeSelf);
		Assert.Equal("", playerName.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void LinkButtonsOpenTheirPages()
	{
		Fresh.StartSettled();
		// One object carries all four link components, so a single OnFingerUp message reaches each
		// of them.
		GameObject buttons = new GameObject("Links", typeof(TextMesh));
		buttons.AddComponent<EmailSupport>();
		buttons.AddComponent<WatchTheVideo>();
		buttons.AddComponent<StoreOpenFacebookURLButton>();
		NewsButton news = buttons.AddComponent<NewsButton>();
		// The news is fetched before the tap.
		Assert.True(Host.RunUntil(() => PlayerPrefs.GetString("GameNews") == "<p>news</p>"));
		buttons.SendMessage("OnFingerUp", Vector2.zero);
		Assert.Equal(1, PlayerPrefs.GetInt("HasReadNews"));
		// The tap opens four pages and marks the news as read.
		Assert.Equal(4, Host.OpenedUrls.Count);
		Assert.Contains(Host.OpenedUrls, u => u.StartsWith("mailto:support@"));
		Assert.Contains(Host.OpenedUrls, u => u.EndsWith("ingamenews_iphone_2_0.html"));
	}
}
