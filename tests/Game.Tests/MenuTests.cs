/*
 * Drives the menu scene through xUnit facts that start a scene with MenuScene.Start or
 * Fresh.Start, feed input with Tap, Key, Keyboard and Fresh.Answer, and advance time with
 * Host.Run, Step and RunUntil. Each fact then asserts on PlayerPrefs, AppStore items, shown text
 * and Host's logs, drawn strings and opened URLs. Most facts end by asserting Host.Errors is
 * empty, so any error logged along the way fails them. Open, Child and SubmitScore are shared
 * helpers: Open opens a store row, Child builds a named child carrying one component, and
 * SubmitScore posts a score over WWW the way the game does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheMenuStartsUpCopyingTheHighScoreNaggingForAReviewRefundingMagnetsAndDrivingCars()
	{
		Random.seed = 8; // the cars' horns: one at most a car, and the fourth among them
		// The prefs and items below are set after Start but before Host.Run, and the assertions
		// that follow expect the menu to have acted on them, e.g. the High Score of 3000 copied
		// into CharHighScore_default.
		MenuScene.Start();
		PlayerPrefs.SetInt("NumPlays", 12);
		PlayerPrefs.SetInt("High Score", 3000);
		AppStore.StoreLocalItem("Mag01", 2);
		AppStore.StoreLocalItem("UpMag1", 1);
		PlayerPrefs.SetInt("ItemsWereRestored", 1);
		Host.Run(0.5f);

		Assert.Equal(3000, PlayerPrefs.GetInt("CharHighScore_default"));
		// After the half second a dialog asking for a rating has been shown and NextNagReminderDay
		// has been written.
		Assert.EndsWith("please rate it.  Thanks!", EtceteraAndroid.lastDialog.title);
		Assert.True(PlayerPrefs.HasKey("NextNagReminderDay"));
		Assert.Equal(50f, GameObject.Find("CarCamera").GetComponent<Camera>().fieldOfView);
		Assert.Equal("Menu960x640.jpg", MenuScene.Find<JPGImage>("Card").GetImageName());
		Assert.Contains(Object.FindObjectsOfType<moveCar>(), c => c.transform.position.z < 100);
		// TotalCoins 3600 and Mag01 back at 0 are the outcome expected from the magnet items and
		// the ItemsWereRestored flag stored above.
		Assert.Equal(3600, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(0, AppStore.GetLocalItem("Mag01"));

		// A second load of level 1 with a higher score and one more magnet checks that these steps
		// don't repeat: the copied score stays 3000, only one "If you like" dialog is logged over
		// both loads, and Mag01 keeps its new value 1.
		PlayerPrefs.SetInt("High Score", 4000);
		AppStore.StoreLocalItem("Mag01", 1);
		Loader.LoadLevel(1, false);
		Host.Run(0.5f);
		Assert.Equal(3000, PlayerPrefs.GetInt("CharHighScore_default"));
		Assert.Single(Host.Logs, l => l.Contains("dialog: If you like"));
		Assert.Equal(1, AppStore.GetLocalItem("Mag01"));

		// The cars honk now and then, a car once at most, with any of its four horns.
		var heard = new System.Collections.Generic.HashSet<string>();
		// Each horn clip found playing must belong to a car with playedHorn set, and over the 900
		// steps horn4 must have been heard at least once.
		for (int i = 0; i < 900; i++)
		{
			Host.Step();
			foreach (moveCar car in Object.FindObjectsOfType<moveCar>().Where(c => c.audio.isPlaying && c.audio.clip.name.StartsWith("horn")))
			{
				Assert.True(car.playedHorn);
				heard.Add(car.audio.clip.name);
			}
		}
		Assert.Contains("horn4", heard);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheMenuShowsTheServersPendingAlertAndYesOpensItsUrl()
	{
		// RunUntil returns whether its condition held in time, so the assert fails if the "New
		// bikes" alert is never logged; answering Yes must then put its URL into Host.OpenedUrls.
		MenuScene.Start(true);
		Assert.True(Host.RunUntil(() => Host.Logs.Any(l => l.Contains("dialog: New bikes"))));
		Fresh.Answer("Yes");
		Host.Run(0.1f);
		Assert.Contains("http://news.example/new", Host.OpenedUrls);
	}

	[Fact]
	public void PlayOpensTheCarouselOfHeroesAndRideStartsTheGameOrShowsTheLockedHeroInTheStore()
	{
		MenuScene.Start(true);
		// Play is tapped only after the trial prefab is set; later the carousel shows Cafe Racer
		// with its daily trial badge and 2 plays left.
		Assert.True(Host.RunUntil(() => PlayerSession.trial.prefab == "caferacer"));
		// The 1200 set here is what the first hero's high score text must show.
		PlayerPrefs.SetInt("CharHighScore_default", 1200);
		MenuScene.Tap("PlayText");
		Host.Run(0.5f);
		CharIconSelector carousel = CharSelectScreen.GetInstance().iconSelector;
		Assert.Equal(new[] { "Jake", "Jake rides." }, new[] { carousel.charName.text, carousel.charTextDescription.text });
		Assert.Equal("1200", carousel.charHighScoreText.text);
		Assert.False(carousel.upgradeNow.activeSelf);

		// Each NextHero tap is followed by 1.5 s so the carousel has settled before its texts are
		// read.
		MenuScene.Tap("NextHero");
		Host.Run(1.5f);
		Assert.Equal("Cafe Racer", carousel.charName.text);
		Assert.True(carousel.dailyTrial.activeSelf);
		Assert.Equal("Plays Left : 2", carousel.playsRemaining.text);
		MenuScene.Tap("NextHero");
		Host.Run(1.5f);
		Assert.Equal("Scooter", carousel.charName.text);
		Assert.True(carousel.upgradeNow.activeSelf);

		// Ride on the locked Scooter starts no game; it opens the scooter row in the store
		// instead. Going back to Cafe Racer and riding stores CafeRacer as the active prefab,
		// loads level 2 and sets GameMode 0.
		MenuScene.Tap("Ride");
		Host.Run(0.5f);
		Assert.True(MenuScene.Row("scooter").GetComponentInChildren<ItemOpen>().itemIsOpen);
		MenuScene.Tap("PrevHero");
		Host.Run(1.5f);
		MenuScene.Tap("Ride");
		Assert.Equal("CafeRacer", PlayerPrefs.GetString("CurActiveBikePrefab"));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 2));
		// The default of -1 makes the assert fail if GameMode was never written.
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode", -1));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheBackKeyLeavesASubScreenByItsBackButtonAndOnTheMainMenuAsksToQuit()
	{
		MenuScene.Start();
		// On the main menu Escape asks to quit, and answering No leaves Host.Quitted false.
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.Equal("Are you sure you want to quit?", EtceteraAndroid.lastDialog.message);
		Fresh.Answer("No");
		Host.Step();
		Assert.False(Host.Quitted);

		MenuScene.Tap("PlayText");
		Host.Run(0.5f);
		// On the hero screen Escape shows no dialog but backs out, and the screen must be gone
		// within 5 s; a third Escape back on the menu asks again, and Yes quits.
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.False(DeviceUtils.IsAlertDialogShowing());
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<CharSelectScreen>() == null, 5f));
		Host.Key(KeyCode.Escape);
		Host.Step();
		Fresh.Answer("Yes");
		Host.Step();
		Assert.True(Host.Quitted);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Taps the row's ItemOpen and waits 0.6 s so the row has opened before a caller taps its buy
	/// button.
	/// </summary>
	static void Open(string itemId)
	{
		MenuScene.Tap(MenuScene.Row(itemId).GetComponentInChildren<ItemOpen>());
		Host.Run(0.6f);
	}

	[Fact]
	public void TheStoreListsItsItemsAndBuyingWithCoinsTakesTheCoinsAndAddsTheItemOrUpgrade()
	{
		MenuScene.Start();
		// The coins are set before the store opens, so its rows are built with 2000 coins on hand.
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
		// 2000 minus the helmet's 500 leaves 1500, and the owned count becomes 1 both in AppStore
		// and on the row.
		Assert.Equal(1500, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(1, AppStore.GetLocalItem("Helm01"));
		Assert.Equal("1", helmet.itemAmountText.GetComponent<TextMesh>().text);

		Open("UpMult");
		MenuScene.Tap(multiplier.storeBuyButton);
		// 1500 minus the upgrade's 1000 leaves 500; the upgrade reads as level 1 and the row's
		// price moves on to 3000.
		Assert.Equal(500, AppStore.GetLocalItem("TotalCoins"));
		Assert.Equal(1, AppStore.GetUpgradeLevel("UpMult", 2));
		Assert.Equal("3000", multiplier.itemPrice.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithoutEnoughCoinsTheStoreOffersCoinsALikeItemStaysLockedAndCoinPacksGoToBilling()
	{
		// No coins are stored here, so the scooter's 20000 can't be paid.
		MenuScene.Start();
		MenuScene.Tap("StoreText");
		Host.Run(0.5f);
		Open("scooter");
		MenuScene.Tap(MenuScene.Row("scooter").storeBuyButton);
		// Answering Yes to "Not Enough Coins" closes the scooter row and scrolls the list
		// (scrollTargetPos.y above 0), with the bike still not purchased.
		Assert.Equal("Not Enough Coins", EtceteraAndroid.lastDialog.title);
		Fresh.Answer("Yes");
		Host.Run(0.6f);
		Assert.False(MenuScene.Row("scooter").GetComponentInChildren<ItemOpen>().itemIsOpen);
		Assert.True(MenuScene.Store.scrollView.scrollTargetPos.y > 0);
		Assert.False(LaneSplitterPurchases.IsBikePurchased("scooter"));

		// A coin pack goes through AppStore as a pending purchase that clears within 0.2 s without
		// adding any coins.
		Open("coins.5000");
		MenuScene.Tap(MenuScene.Row("coins.5000").storeBuyButton);
		Assert.True(AppStore.purchasePending);
		Host.Run(0.2f);
		Assert.False(AppStore.purchasePending);
		Assert.Equal(0, AppStore.GetLocalItem("TotalCoins"));

		// LikeBike shows a Facebook connect button in place of Buy; tapping it leaves the item
		// locked and the connect button still shown.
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

	[Fact]
	public void OptionsWriteTheirPrefsRestoreTheirDefaultsTakeTheNameAndResetScoresOrAllPrefs()
	{
		MenuScene.Start();
		// A volume written straight to prefs reaches AudioListener after one step.
		PlayerPrefs.SetFloat("VolumePercent", 0.3f);
		Host.Step();
		Assert.Equal(0.3f, AudioListener.volume);
		MenuScene.Tap("Volume");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("VolumePercent"), 2);
		Assert.Equal(0.5f, AudioListener.volume, 2);
		// Sound and Controls toggle to SoundOn 0 and ControlScheme 1, labelled Off and Touch, and
		// with sound off the listener volume is 0.
		MenuScene.Tap("Sound");
		MenuScene.Tap("Controls");
		Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("SoundOn"), PlayerPrefs.GetInt("ControlScheme") });
		Assert.Equal(new[] { "Off", "Touch" }, new[] { MenuScene.Find<TextMesh>("Sound").text, MenuScene.Find<TextMesh>("Controls").text });
		Assert.Equal(0f, AudioListener.volume);
		// RestoreDefaults puts back SoundOn 1, ControlScheme 0 and a full volume of 1.
		MenuScene.Tap("RestoreDefaults");
		Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("SoundOn"), PlayerPrefs.GetInt("ControlScheme") });
		Assert.Equal(1f, PlayerPrefs.GetFloat("VolumePercent"));
		Assert.Equal(1f, AudioListener.volume);

		MenuScene.Tap("Name");
		// The first call types " Ann|Lee " without finishing; the second submits the Name label's
		// text, and the stored "Ann.Lee" shows the outer spaces dropped and the bar turned into a
		// dot.
		Host.Keyboard(" Ann|Lee ", false);
		Host.Step();
		Host.Keyboard(MenuScene.Find<TextMesh>("Name").text);
		Host.Step();
		Assert.Equal("Ann.Lee", PlayerPrefs.GetString("Player Name"));

		PlayerPrefs.SetInt("Score1", 900);
		// Reset Scores asks first: No keeps Score1, and a second try answered Yes removes it.
		MenuScene.Tap("ResetScores");
		Assert.Equal("Really Reset?", EtceteraAndroid.lastDialog.title);
		Fresh.Answer("No");
		Host.Step();
		Assert.True(PlayerPrefs.HasKey("Score1"));
		MenuScene.Tap("ResetScores");
		Fresh.Answer("Yes");
		Host.Step();
		Assert.False(PlayerPrefs.HasKey("Score1"));

		AppStore.StoreLocalItem("TotalCoins", 100);
		// ClearPrefs asks nothing and removes both the player name and the stored coins.
		MenuScene.Tap("ClearPrefs");
		Assert.False(PlayerPrefs.HasKey("Player Name"));
		Assert.Equal(0, AppStore.GetLocalItem("TotalCoins"));
		Assert.Empty(Host.Errors);
	}

	// Another player's score on the score server, sent the way the game sends one.
	static void SubmitScore(string name, int score, int wheelieSeconds)
	{
		// A session id is fetched from getuniqueid.php and sent back as gameId with the score;
		// state1 carries the wheelie seconds, which the stats test later finds as a formatted
		// time.
		WWW session = new WWW("http://scores.example/getuniqueid.php");
		Host.RunUntil(() => session.isDone);
		WWWForm form = new WWWForm();
		form.AddField("gameId", session.text);
		form.AddField("userId", name + "-device");
		form.AddField("name", name);
		form.AddField("score", score);
		form.AddField("state1", wheelieSeconds);
		WWW submit = new WWW("http://scores.example/submitscore.php", form);
		Host.RunUntil(() => submit.isDone);
	}

	[Fact]
	public void StatsShowLocalGlobalGameCenterAndFacebookScoresByTypeAndTheLifetimeStats()
	{
		MenuScene.Start(true);
		// Zed's 4321 points and 65 wheelie seconds are what the global tab must later draw.
		SubmitScore("Zed", 4321, 65);
		PlayerPrefs.SetInt("Score1", 900);
		PlayerPrefs.SetString("PlayerName1", "Ann");
		PlayerPrefs.SetInt("BestJump", 250);
		MenuScene.Tap("ShowStats");
		Host.Run(0.2f);
		// The local tab draws only the local entry: rank with name, then its score.
		Assert.Equal(new[] { "1. Ann", "900" }, Host.Drawn);

		MenuScene.Tap("GlobalTab");
		Assert.True(Host.RunUntil(() => Host.Drawn.Contains("4321")));
		// Switching the score type to Longest Wheelies must draw Zed's 65 seconds as formatted by
		// GarletecUtils.FormatTime.
		MenuScene.Tap("ScoreType");
		Assert.Equal("Longest Wheelies", MenuScene.Find<TextMesh>("ScoreType").text);
		Assert.True(Host.RunUntil(() => Host.Drawn.Contains(GarletecUtils.FormatTime(65))));
		MenuScene.Tap("GameCenterTab");
		Assert.Contains("Not available", Host.Drawn);
		MenuScene.Tap("FacebookTab");
		Assert.Contains("Not connected.", Host.Drawn);
		MenuScene.Tap("StatsTab");
		// The string drawn right after the "Best Jump" label must be the 250 set above, with "pts"
		// added.
		Assert.Equal("250pts", Host.Drawn[Host.Drawn.IndexOf("Best Jump") + 1]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AnAchievementReachedInARunShowsItsBannerOnceAndIsReportedOnce()
	{
		Fresh.Start();
		AchievementUI ui = SceneObjects.Make<AchievementUI>("AchievementUI", a => {
			// scrollOnStart is off so the banner doesn't scroll as soon as the object starts.
			a.gameObject.AddComponent<UIScrollingElement>().scrollOnStart = false;
			a.achievementDescs = new[] {
				new AchievementDesc { achievementId = "Pass500", achievementTitle = "Passed 500 cars", isKiipAchievement = true },
				new AchievementDesc { achievementId = "Wheelie5", achievementTitle = "Wheelie 5 s", isKiipAchievement = true },
				new AchievementDesc { achievementId = "Slalom", achievementTitle = "Slalom", disabled = true } };
		});
		// A minute runs before any achievement, then Kiip's saved moments are cleared so only the
		// ones reported below are counted.
		Host.Run(60f);
		Kiip.savedMoments.Clear();
		// Pass500 twice plus the disabled Slalom give a single banner titled "Passed 500 cars",
		// hidden again after 5 more seconds.
		ui.ShowAchievement("Pass500");
		ui.ShowAchievement("Pass500");
		ui.ShowAchievement("Slalom");
		Host.Run(1f);
		Assert.Equal("Passed 500 cars", ui.titleText.text);
		Assert.True(ui.bg.activeSelf);
		Host.Run(5f);
		Assert.False(ui.bg.activeSelf);

		ui.ShowAchievement("Wheelie5");
		// Reporting twice still saves each moment once, Pass500 then Wheelie5, and only the two
		// enabled descs end up completed.
		for (int i = 0; i < 2; i++)
		{
			ui.ReportCompletedAchievements();
			Host.Step();
		}
		Assert.Equal(new[] { "Pass500", "Wheelie5" }, Kiip.savedMoments.Select(m => m.momentId));
		Assert.Equal(new[] { true, true, false }, ui.achievementDescs.Select(a => a.completed));
	}

	[Fact]
	public void TheGarageBuysABikeWithCashItsStoryMapShowsTheLevelsAndStarsWonAndALevelStarts()
	{
		MenuScene.Start();
		// 5000 cash, a max level of 2, and 3 and 1 awards for levels 0 and 1 are the state the
		// garage and story map read below.
		PlayerPrefs.SetInt("PlayerCash", 5000);
		PlayerPrefs.SetInt("CurrentMaxLevelStreetBike", 2);
		PlayerPrefs.SetInt("AwardsEarnedStreetBike0", 3);
		PlayerPrefs.SetInt("AwardsEarnedStreetBike1", 1);
		MenuScene.Tap("GarageButton");
		Host.Run(0.3f);
		// Closing the garage puts the Garage-tagged object at local y 0.
		MenuScene.Tap("GarageArrowClose");
		Host.Run(0.3f);
		Assert.Equal(0f, GameObject.FindWithTag("Garage").transform.localPosition.y, 3);
		MenuScene.Tap("GarageButton");
		MenuScene.Tap("GarageNext");
		Host.Run(0.3f);
		Assert.Equal("A quick bike for city riders\nand more.", MenuScene.Find<BikeInventoryController>("BikeInventory").bikes[1].uiObject.transform.Find("Description").GetComponent<TextMesh>().text);
		// The first BuyRide buys the unbought street bike, taking the cash from 5000 to 2000 and
		// making StreetBike the active prefab.
		MenuScene.Tap("BuyRide");
		Host.Run(0.1f);
		Assert.Equal(2000, PlayerPrefs.GetInt("PlayerCash"));
		Assert.Equal(1, PlayerPrefs.GetInt("BikeBought_street"));
		Assert.Equal("StreetBike", PlayerPrefs.GetString("CurActiveBikePrefab"));

		// With the bike owned, BuyRide opens the story map and sets GameMode 1.
		MenuScene.Tap("BuyRide");
		Host.Run(0.3f);
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode", -1));
		string[] levels = Enumerable.Range(0, 3).Select(i => MenuScene.Find<Renderer>("LevelObject" + i).material.name).ToArray();
		// Levels 0 and 1 lie below the max level of 2 and show passed, level 2 does not; the stars
		// follow the awards, 3 on level 0 and 1 on level 1, filled in order.
		Assert.Equal(new[] { "passed", "passed", "not passed" }, levels);
		string[] stars = Enumerable.Range(0, 2).SelectMany(i => Enumerable.Range(0, 3).Select(j =>
			GameObject.Find("LevelObject" + i + "/AwardObject" + j).GetComponent<Renderer>().material.name)).ToArray();
		Assert.Equal(new[] { "star", "star", "star", "star", "no star", "no star" }, stars);

		// Picking level 1 and tapping StoryPlay stores CurrentLevel 1 and loads level 2.
		MenuScene.Tap("LevelObject1");
		MenuScene.Tap("StoryPlay");
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.True(Host.RunUntil(() => Application.loadedLevel == 2));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FacebookButtonsTryToConnectAndStayNotConnected()
	{
		MenuScene.Start();
		MenuScene.Tap("FacebookConnect");
		MenuScene.Tap("StoreFacebookConnect");
		// After both connect taps the label still reads Connect and no connection is under way.
		Assert.Equal("Connect", MenuScene.Find<TextMesh>("FacebookConnect").text);
		Assert.False(FacebookLaneSplitter.IsConnecting());

		// The game over screen's button that posts the score to the wall, with what its game scene holds.
		GameObject game = new GameObject("GameScene");
		// The object stays inactive until GlobalState's fields are wired, so the components' Awake
		// and OnEnable run with them in place.
		game.SetActive(false);
		GlobalState state = game.AddComponent<GlobalState>();
		state.playerObject = Child<playerScript>(game, "Player");
		state.playerObject.gameObject.SetActive(false);
		state.guiInteraction = Child<mouseDown>(game, "GuiCamera");
		// The orthographic GUI camera at z -10 is the one Tap uses to hit PostToWall's collider at
		// y 4.
		Camera gui = state.guiInteraction.gameObject.AddComponent<Camera>();
		gui.orthographic = true;
		gui.transform.position = new Vector3(0, 0, -10);
		state.pauseButton = Child<PauseButton>(game, "Pause");
		state.menuButton = state.askQuitButton = Child<Menu>(game, "Menu");
		state.pauseMenu = state.menuButton.gameObject;
		GameObject post = Child<FacebookSubmit>(game, "PostToWall").gameObject;
		post.AddComponent<BoxCollider>();
		post.transform.position = new Vector3(0, 4, 0);
		game.SetActive(true);
		MenuScene.Tap(post, gui);
		Host.Step();
		// The tap logs three failed Facebook logins, and nothing is posted to the wall.
		Assert.Equal(3, Host.Logs.Count(l => l.StartsWith("Log: Facebook login failed")));
		Assert.False(FacebookLaneSplitter.HasPostedToWall());
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Makes a named child under parent and returns the component of type T added to it.
	/// </summary>
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}
}
