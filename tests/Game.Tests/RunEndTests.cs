/*
 * Tests how a run ends and what can continue it. Covered are a crash throwing the rider, a helmet
 * saving the run once, the survival upgrade saving one crash, and first-aid kits whose needed
 * count doubles and can be bought in-app. The game over screen storing coins, stats and the top
 * ten, then playing again, is also tested. HelmetButton and FirstAidScreen wire scene objects
 * inside GameScene.Play's scene action, before the run starts. Crash tilts the bike into the wall
 * and is also used by ServicesTests. Item counts are read back through AppStore local items and
 * PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunEndTests
{
	// The HUD's helmet button, as the level holds it, with the store entries it shows: tapped, it puts a helmet on.
	static void HelmetButton(GlobalState game)
	{
		playerScript player = game.playerObject;
		// Two store entries: the helmet, priced 500, and an in-app coin pack.
		player.storeItemHandler.items = new[] {
			new StoreItem { itemId = "Helm01", itemName = "Helmet", itemPrice = 500, itemIcon = new Material() },
			new StoreItem { itemId = "coins.5000", inAppPurchase = true, inAppPrice = "$0.99" } };
		// The first of the HUD's item buttons becomes the helmet button.
		GameObject go = player.itemButtons[0];
		go.transform.localPosition = new Vector3(-6f, 4f, 5f);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>();
		HelmetButton button = go.AddComponent<HelmetButton>();
		// Ties the button to the "Helm01" item that the helmet test stores and then expects to be
		// spent.
		button.primaryItemId = "Helm01";
		button.player = player;
		button.amountAvailableText = go.AddComponent<TextMesh>();
		button.audioSource = go.AddComponent<AudioSource>();
	}

	// The first-aid screen at the top of the HUD (where touches reach the HUD during a run) with its use and decline
	// buttons, and a resume button on the menu a purchase pauses the game with.
	static void FirstAidScreen(GlobalState game)
	{
		Transform screen = game.playerObject.FirstAidKitUI.transform;
		screen.parent = game.guiInteraction.transform;
		screen.localPosition = new Vector3(0f, 4f, 5f);
		// The use and decline buttons sit at x −2 and x 2 on the screen.
		Button<FirstAidKitButton>(screen, "UseKits", -2f).glblState = game;
		Button<FirstAidKitButton>(screen, "Decline", 2f).glblState = game;
		game.playerObject.FirstAidKitUI.countdownSound = new AudioClip();
		// Only Decline gets its button type set; UseKits keeps the default type.
		Find<FirstAidKitButton>(game, "Decline").btnType = FirstAidBtnType.DECLINE_FIRST_AID;
		// The resume button goes on the purchase pause menu, which a bought kit pack brings up.
		ResumeButton resume = Button<ResumeButton>(game.pausePurchaseMenu.transform, "Resume", 0f);
		resume.glblState = game;
		resume.pauseButton = game.pauseButton.gameObject;
		resume.pauseMenu = game.pausePurchaseMenu;
	}

	/// <summary>
	/// Makes a child object with a renderer and box collider at local x on the parent, and returns
	/// the added component of type T.
	/// </summary>
	static T Button<T>(Transform parent, string name, float x) where T : Component
	{
		GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(BoxCollider));
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, 0f, 0f);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Includes inactive objects; First throws if no component has the name.
	/// </summary>
	static T Find<T>(GlobalState game, string name) where T : Component
	{
		return game.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	// Tilts the bike into the wall on the left (+x) until it crashes.
	internal static void Crash(GlobalState game)
	{
		Host.Tilt(new Vector3(-0.1f, 0f, 0f));
		// The crash must come within 10 s of tilting.
		Assert.True(Host.RunUntil(() => !game.playerObject.isAlive, 10f));
		// Levelling the tilt keeps the next phase of a test from steering into the wall again.
		Host.Tilt(Vector3.zero);
	}

	[Fact]
	public void HittingACarThrowsTheRiderAndAHelmetSavesTheRunOnce()
	{
		// The Blocker scenario puts a sedan at the origin, in the bike's path.
		GlobalState game = GameScene.Play(
			bike => GameScene.Survival(bike, GameScene.Scenario("Blocker", (new GameObject("Sedan"), Vector3.zero)), 150f),
			g => { AppStore.StoreLocalItem("Helm01", 1); HelmetButton(g); });
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		GameScene.Tap(game, player.itemButtons[0].transform);
		// Tapping the button spends the only helmet.
		Assert.Equal(0, AppStore.GetLocalItem("Helm01"));

		Assert.True(Host.RunUntil(() => !player.isAlive, 20f));
		// The rider's rigidbody must be moving upward after the hit.
		Assert.True(Object.FindObjectOfType<riderCollision>().rigidbody.velocity.y > 0f);
		Assert.Contains(player.crashsnd, Host.Played);
		Assert.Contains("Log: Handheld.Vibrate", Host.Logs);
		// The helmet brings the bike back within 5 s.
		Assert.True(Host.RunUntil(() => player.isAlive, 5f));
		Assert.True(player.savedByHelmetUI.activeSelf);
		Host.Run(2f);
		Assert.True(player.isAlive && player.playerSpeed > 0f);

		// A second crash with no helmet left ends the run. NumPlays is not raised here, and the
		// first-aid screen must stay hidden.
		Crash(game);
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		Assert.False(player.FirstAidKitUI.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSurvivalUpgradeSavesOneCrashARun()
	{
		// One "UpHelm5" item is stored before the run.
		GlobalState game = GameScene.Play(scene: g => AppStore.StoreLocalItem("UpHelm5", 1));
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		Random.seed = 1; // the crash's roll falls under the upgrade's 50 % chance
		Crash(game);
		Assert.True(Host.RunUntil(() => player.isAlive, 5f));
		Assert.True(player.survivedUI.activeSelf);

		Host.Run(2f);
		// The upgrade saves only one crash per run, so the second crash goes to the game over
		// screen.
		Crash(game);
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AfterTenPlaysFirstAidKitsContinueTheRunDoublingEachTimeBoughtWhenShortOrDeclined()
	{
		// Ten plays makes first aid available, and one kit is stored.
		GlobalState game = GameScene.Play(scene: g => { PlayerPrefs.SetInt("NumPlays", 10); AppStore.StoreLocalItem("FirstAid01", 1); FirstAidScreen(g); });
		playerScript player = game.playerObject;
		FirstAidScreen screen = player.FirstAidKitUI;
		GameScene.Countdown(game);
		Crash(game);
		Assert.True(Host.RunUntil(() => screen.gameObject.activeSelf, 5f));
		Assert.Equal("1 kit", screen.kitsNeeded.text);
		GameScene.Tap(game, Find<FirstAidKitButton>(game, "UseKits"));
		// One step lets the use take effect before the kit count is read.
		Host.Step();
		Assert.Equal(0, AppStore.GetLocalItem("FirstAid01"));
		Assert.True(Host.RunUntil(() => player.isAlive, 5f));
		Assert.True(player.savedByFirstAidUI.activeSelf);

		Crash(game);
		Assert.True(Host.RunUntil(() => screen.gameObject.activeSelf, 5f));
		// The second crash in the same run needs twice as many kits.
		Assert.Equal("2 kits", screen.kitsNeeded.text);
		GameScene.Tap(game, Find<FirstAidKitButton>(game, "UseKits"));
		Host.Step();
		// With no kits left, using them starts a purchase.
		Assert.True(AppStore.purchasePending);
		// The store reports a successful purchase of the 10-kit product.
		GoogleIABManager.instance.purchaseSucceeded("{\"productId\":\"firstaid.10\"}");
		Host.Step();
		Host.Step();
		// 10 bought minus the 2 spent leaves 8.
		Assert.Equal(8, AppStore.GetLocalItem("FirstAid01"));
		Assert.True(game.pausePurchaseMenu.activeSelf);
		GameScene.Tap(game, Find<ResumeButton>(game, "Resume"));
		Assert.True(Host.RunUntil(() => player.isAlive, 5f));

		Crash(game);
		Assert.True(Host.RunUntil(() => screen.gameObject.activeSelf, 5f));
		// The third crash needs 4. Declining ends the run and leaves the 8 kits untouched.
		Assert.Equal("4 kits", screen.kitsNeeded.text);
		GameScene.Tap(game, Find<FirstAidKitButton>(game, "Decline"));
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		Assert.Equal(8, AppStore.GetLocalItem("FirstAid01"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheGameOverScreenStoresCoinsStatsAndTheTopTenSubmitsTheScoreOffersAnItemAndPlaysAgain()
	{
		// The Coin scenario places one coin at the origin.
		GlobalState game = GameScene.Play(bike => GameScene.Survival(bike, GameScene.Scenario("Coin", (GameScene.Coin(), Vector3.zero)), 100f), g => {
			PlayerPrefs.SetInt("NumPlays", 2);
			PlayerPrefs.SetString("Player Name", "Rider");
			PlayerPrefs.SetString("PlayerName1", "Ann");
			// A top-ten entry of 100000 is already in slot 1.
			PlayerPrefs.SetInt("Score1", 100000);
			// The only store item carries the ad text the game over dialog must show.
			g.playerObject.storeItemHandler.items = new[] { new StoreItem { itemId = "Mag01", itemName = "Magnet", itemPrice = 1, adText = "Get a magnet!" } };
			GameScene.PlayAgainButton(g);
		}, server: true);
		playerScript player = game.playerObject;
		int coins = AppStore.GetLocalItem("TotalCoins");
		GameScene.Countdown(game);
		Assert.True(Host.RunUntil(() => player.coinTotal == 1, 10f));
		Crash(game);
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		Assert.Equal("New High Score!", player.endGameHighScoreText.text);
		// The one coin collected is added to the stored coin total.
		Assert.Equal(coins + 1, AppStore.GetLocalItem("TotalCoins"));

		Assert.True(Host.RunUntil(() => DeviceUtils.IsAlertDialogShowing(), 5f));
		Assert.Equal("Get a magnet!", EtceteraAndroid.lastDialog.message);
		Fresh.Answer("No");
		// Answering No lets the stats save and the score submission finish, waiting up to 20 s.
		Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("TotalGamesPlayed") == 1 && PlayerPrefs.HasKey("HighestScoreSubmitted"), 20f));
		int score = (int)player.score;
		Assert.Equal(score, PlayerPrefs.GetInt("HighestScoreSubmitted"));
		Assert.Equal(score, PlayerPrefs.GetInt("High Score"));
		Assert.Equal(score, PlayerPrefs.GetInt("LastScore"));
		// The earlier 100000 stays first, and this run's score and the player's name take slot 2.
		Assert.Equal(100000, PlayerPrefs.GetInt("Score1"));
		Assert.Equal(score, PlayerPrefs.GetInt("Score2"));
		Assert.Equal("Rider", PlayerPrefs.GetString("PlayerName2"));
		// With NumPlays set to 2 before the run, the next popup play count must be 12.
		Assert.Equal(12, PlayerPrefs.GetInt("NextNumPlaysForPopup"));

		GameScene.Tap(game, player.regularPlayAgain.transform);
		Assert.True(Host.RunUntil(() => player.isAlive && !player.endGameUI.activeSelf, 5f));
		// Play again restarts with a score of 0.
		Assert.Equal(0f, player.score);
		Assert.Empty(Host.Errors);

		// The run's items go off the server again: the other server tests start a device that has none there.
		PlayerPrefs.DeleteKey("LocalItems");
		AppStore.BackupLocalItemsToServer(true);
		// The "?" default tells a missing key apart from the empty string that a finished backup
		// stores.
		Assert.True(Host.RunUntil(() => PlayerPrefs.GetString("LastItemsSubmitted", "?") == ""));
	}
}
