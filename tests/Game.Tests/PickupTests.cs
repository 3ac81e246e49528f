/*
 * Plays the game scene with chosen traffic entries, scenarios and upgrades set up through
 * GameScene.Play's two callbacks, one for the bike and one for the global state. Ride then steps
 * the game, passing x to GameScene.Step each time, until a condition holds. Ride also records each
 * change in a watched value, the coin total unless told otherwise. The facts check coin values,
 * the magnet, the score multiplier, rewards, rocket boosts, the coin frenzy, cones, window gifts
 * and nails on the shoulder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests
{
	// Rides at x until done() holds (or the seconds pass) and returns each change on the way of what is watched:
	// the coins, unless told otherwise.
	static List<int> Ride(GlobalState game, float x, Func<bool> done, Func<float> watched = null, float seconds = 40f)
	{
		watched = watched ?? (() => game.playerObject.coinTotal);
		var changes = new List<int>();
		// Each step is 1/30 s, so the 40 s default allows at most 1200 steps.
		for (float t = 0f; t < seconds && !done(); t += 1f / 30f)
		{
			float before = watched();
			GameScene.Step(game, x);
			// Changes under 0.5 are skipped so small float drift in a score isn't recorded; larger
			// ones are rounded, e.g. 10.2 to 13.1 records 3.
			if (Mathf.Abs(watched() - before) >= 0.5f) changes.Add(Mathf.RoundToInt(watched() - before));
		}
		// A ride that runs out of time fails here rather than returning partial changes.
		Assert.True(done());
		return changes;
	}

	[Fact]
	public void CoinsAreWorthTheirUpgradeAndAMagnetPullsThemInForMore()
	{
		GlobalState game = GameScene.Play(bike => {
			bike.survivalModeSettings.overrideStartingDifficulty = true;
			bike.survivalModeSettings.startingDifficulty = 12;
		}, g => {
			AppStore.StoreLocalItem("UpCoin5", 1);
			AppStore.StoreLocalItem("UpNewMag5", 1);
			g.diffProg.carEntries = new[] { GameScene.Entry(PickupType.BonusMagnet, 100), GameScene.Entry(PickupType.Coin, 0) };
		});
		playerScript player = game.playerObject;
		// With UpCoin5 each coin picked up is worth 3, so every recorded gain must be 3 until 6
		// coins are reached.
		Assert.All(Ride(game, 1.5f, () => player.coinTotal >= 6), gain => Assert.Equal(3, gain));
		Assert.False(game.trafficDir.isMagnetized);
		Ride(game, -1.5f, () => game.trafficDir.isMagnetized);
		GameScene.SteerTo(game, 0f);
		int before = player.coinTotal;
		// Once magnetized and steered to the middle, every gain must be 9, checked over 27 more
		// coins.
		Assert.All(Ride(game, 0f, () => player.coinTotal >= before + 27), gain => Assert.Equal(9, gain));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheMultiplierDoublesTheScoreTheMegaCoinAndTheDailyBonusPayTheirReward()
	{
		GlobalState game = GameScene.Play(null, g => g.diffProg.carEntries = new[] {
			GameScene.Entry(PickupType.BonusScoreMultiplier, 100), GameScene.Entry(PickupType.BonusMegaCoin, 100, 50), GameScene.Entry(PickupType.BonusDailyCoin, 300) });
		playerScript player = game.playerObject;
		// With the last bonus day set to yesterday and a count of 2, the next daily bonus must pay
		// 200 coins; with a count of 3 it gives a first aid kit and no coins.
		ServicesTests.SetBonusDays(DailyTrial.GetCurrentDay() - 1, 2);
		TextMesh multiplier = player.bonusMultiplierUI.multiplierText;
		// Every mega coin gain must be 50, and the ride goes on until the multiplier text is also
		// showing.
		Assert.All(Ride(game, -1.5f, () => player.coinTotal >= 50 && multiplier.gameObject.activeInHierarchy), gain => Assert.Equal(50, gain));
		Assert.Equal("X2", multiplier.text);
		float score = player.score, distance = player.distanceTraveled;
		GameScene.Step(game, -1.5f);
		// While X2 shows, one step's score gain is twice that step's distance gain, to 2 decimals.
		Assert.Equal(2f * (player.distanceTraveled - distance), player.score - score, 2);
		int before = player.coinTotal;
		Assert.Equal(new[] { 200 }, Ride(game, -3f, () => player.coinTotal > before));
		ServicesTests.SetBonusDays(DailyTrial.GetCurrentDay() - 1, 3);
		Ride(game, -3f, () => AppStore.GetLocalItem("FirstAid01") == 1);
		Assert.Equal(before + 200, player.coinTotal);
		Assert.True(GameScene.Until(() => game.bonusText.GetComponent<TextMesh>().text == "Daily Bonus!\n+1 first aid kit", 5f));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FourRocketPartsStartABoostAndTheFrenzyBringsACoinRush()
	{
		// CoinRush holds six coins 5 apart at x -1.5; the settings added next give it a global
		// speed of 0 and no warning lanes.
		ScenarioDef rush = GameScene.Scenario("CoinRush", Enumerable.Range(0, 6).Select(i => (new GameObject("Coin"), new Vector3(-1.5f, 0f, -5f * i))).ToArray());
		ScenarioGlobalSettings still = rush.scenarioPrefab.AddComponent<ScenarioGlobalSettings>();
		still.useGlobalSpeed = true;
		still.speed = 0f;
		still.warningLaneTypes = new LaneTypes[0];
		GlobalState game = GameScene.Play(bike => {
			// The level's only setup is taken before the frenzy: the frenzy still ends.
			GameScene.Survival(bike, GameScene.Scenario("First", (new GameObject("Coin"), Vector3.zero)), 20f);
			bike.coinFrenzyScenarios = new CoinScenarios { _coinScenarios = new[] { rush },
				_coinScenarioSetups = new[] { new ScenarioSetup { scenarioNames = new[] { "CoinRush" }, startBuffer = 0f } } };
		}, g => g.diffProg.carEntries = new[] { GameScene.Entry(PickupType.RocketPart, 100), GameScene.Entry(PickupType.BonusFrenzy, 100), GameScene.Entry(PickupType.Coin, 0) });
		playerScript player = game.playerObject;
		// Three parts are collected first; the fourth freezes the game and resets the count to 0,
		// and the boost starts about 1.75 s after the freeze.
		Ride(game, -3f, () => player.boosterPieceAmount == 3);
		Ride(game, -3f, () => game.IsFrozen());
		Assert.Equal(0, player.boosterPieceAmount);
		float frozen = Time.time;
		Ride(game, -3f, () => player.boostState == BoostState.Boosting);
		Assert.Equal(1.75f, Time.time - frozen, 1);
		// Within 6 s the speed reaches 120 and the boost shield is showing.
		Ride(game, -3f, () => player.playerSpeed == 120f, seconds: 6f);
		Assert.True(player.boostShieldFx.gameObject.activeSelf);

		Ride(game, -1.5f, () => game.trafficDir.inCoinFrenzy);
		// The frenzy brings in the rush: six separate one-coin gains before it ends.
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Ride(game, -1.5f, () => !game.trafficDir.inCoinFrenzy, seconds: 60f));

		// Four more parts boost again, flame and all.
		Ride(game, -3f, () => player.boostState == BoostState.None);
		Ride(game, -3f, () => player.boostState == BoostState.Boosting, seconds: 60f);
		Assert.True(player.boostShieldFx.flame.gameObject.activeInHierarchy);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ConesAndWindowGiftsScoreAndNailsOnTheShoulderFlattenTheTire()
	{
		GlobalState game = GameScene.Play(bike => {
			// Window gifts worth 100 and a cone scenario at x 1.5 are what the rides below run
			// into.
			GameScene.Gifts(bike, 100);
			GameScene.Survival(bike, GameScene.Scenario("Cones", (GameScene.Cone(GameConeType.Green), new Vector3(1.5f, 0f, 0f)),
				(GameScene.Cone(GameConeType.Green), new Vector3(1.5f, 0f, -10f)), (GameScene.Cone(GameConeType.Orange), new Vector3(1.5f, 0f, -20f))), 200f);
		}, g => g.diffProg.carEntries = new[] { GameScene.Entry(GameScene.Car("Sedan", CarName.Sedan), 0, 100, 0) });
		playerScript player = game.playerObject;
		// The bonus is the score less distance and cars passed, leaving only points from gifts and
		// cones.
		Func<float> bonus = () => player.score - player.distanceTraveled - player.carsPassed;
		List<int> gifts = Ride(game, 1.5f, () => player.distanceTraveled > 195f, bonus);
		// Crossing the cones scores 20 and 40 for the two greens and -50 for the orange.
		Assert.Equal(new[] { 20, 40, -50 }, Ride(game, 1.5f, () => player.distanceTraveled > 300f, bonus));
		gifts.AddRange(Ride(game, 1.5f, () => bonus() > 309.5f, bonus));
		// The ride until the bonus passes 309.5 adds the second gift, so the gifts recorded are
		// 100 and then 200.
		Assert.Equal(new[] { 100, 200 }, gifts);

		// Steering to 5 shows the left nail warning and back to 1.5 hides it; staying at 5 must
		// kill the player by nails within 5 s.
		GameScene.SteerTo(game, 5f);
		Assert.True(player.nailWarningLeft.gameObject.activeSelf);
		GameScene.SteerTo(game, 1.5f);
		Assert.False(player.nailWarningLeft.gameObject.activeSelf);
		Ride(game, 5f, () => !player.isAlive, seconds: 5f);
		Assert.True(player.nailDeath);
		Assert.Empty(Host.Errors);
	}
}
