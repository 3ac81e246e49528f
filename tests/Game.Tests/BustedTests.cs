/*
 * Cop chases in survival runs. A scenario places a parked cop bike, the rider passes it, and the
 * chase ends in one of three ways: a donut dialog, a pull-over, or an escape by wheelie. CopChases
 * turns the single setup from GameScene.Survival into one cop setup per distance. Each test then
 * drives the bike with SteerTo and Hold and checks playerScript, the HUD, the prefs and the local
 * store. Each test ends by checking that Host logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BustedTests
{
	// A cop bike parked in the right lane, with the lights that turn on the chase once the bike has passed it.
	static GameObject CopBike()
	{
		GameObject bike = Host.Prefab(new GameObject("CopBike"));
		bike.AddComponent<ScenarioObjectMover>().speed = 0f;
		GameObject lights = new GameObject("Lights", typeof(AudioSource));
		lights.transform.parent = bike.transform;
		CopLights cop = lights.AddComponent<CopLights>();
		cop.onBike = true;
		cop.pulloverSound = new AudioClip();
		(cop.redLight = new GameObject("Red", typeof(MeshRenderer))).transform.parent = lights.transform;
		(cop.blueLight = new GameObject("Blue", typeof(MeshRenderer))).transform.parent = lights.transform;
		return bike;
	}

	// Survival runs the cop scenario at each distance; the cop falls back at getaway while the bike wheelies and
	// catches up at catchup otherwise.
	static GlobalState CopChases(float getaway, float catchup, System.Action<GlobalState> scene, params float[] distances)
	{
		return GameScene.Play(bike => {
			// Survival runs only to build the scenario and a first setup; its setups are then
			// replaced wholesale.
			GameScene.Survival(bike, GameScene.Scenario("CopScenario", (CopBike(), new Vector3(-3f, 0f, 0f))), distances[0]);
			// Setting min and max to the same d fixes each cop's start distance. The scenario name
			// is copied from the first setup, and the Cop data is the pair {getaway, catchup} in
			// that order. For example, distances 100 and 600 give two cops.
			ScenarioSetup chase = bike.survivalModeSettings.scenarioSetups[0];
			bike.survivalModeSettings.scenarioSetups = distances.Select(d => new ScenarioSetup { scenarioNames = chase.scenarioNames,
				minStartDist = d, maxStartDist = d, scenarioDataType = ScenarioDataType.Cop, scenarioData = new[] { getaway, catchup } }).ToArray();
		}, scene);
	}

	[Fact]
	public void TheCopClosesInAndTheRiderIsAskedForADonutYesRidesOnAndNoEndsTheRun()
	{
		// Two stored donuts let the first bust be bought off and leave one for the second cop at
		// 600.
		GlobalState game = CopChases(100f, 200f, g => {
			AppStore.StoreLocalItem("Donut01", 2);
			g.playerObject.copEatingSounds = new[] { new AudioClip() };
		}, 100f, 600f);
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		// Riding at x 1.5 takes the bike past the cop, which is parked at x -3.
		GameScene.SteerTo(game, 1.5f);
		Assert.True(Host.RunUntil(() => player.copLights.gameObject.activeInHierarchy, 10f));
		// The cop's distance is sampled once its lights are on; with no wheelie it must grow
		// within a second.
		float farBehind = player.copLights.distancePercent;
		Host.Run(1f);
		Assert.True(player.copLights.distancePercent > farBehind);
		Assert.True(Host.RunUntil(() => DeviceUtils.IsAlertDialogShowing(), 5f));
		Assert.Equal("You have 2 donuts left", EtceteraAndroid.lastDialog.title);
		Assert.True(player.busted);
		// Yes spends a donut: the store count goes from 2 to 1, busted clears, the lights go off
		// and an eating sound plays.
		Fresh.Answer("Yes");
		Host.Run(3f);
		Assert.Equal(1, AppStore.GetLocalItem("Donut01"));
		Assert.False(player.busted);
		Assert.False(player.copLights.gameObject.activeInHierarchy);
		Assert.Contains(player.copEatingSounds[0], Host.Played);
		GameScene.SteerTo(game, 1.5f);

		// The second cop, set at 600, gives the dialog again with the count now singular.
		Assert.True(Host.RunUntil(() => DeviceUtils.IsAlertDialogShowing(), 20f));
		Assert.Equal("You have 1 donut left", EtceteraAndroid.lastDialog.title);
		// No keeps the donut, so the count stays 1 while the run ends with the banner, the end
		// screen and the BustedByCops stat.
		Fresh.Answer("No");
		Assert.True(Host.RunUntil(() => player.bustedText.activeSelf, 2f));
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("BustedByCops") == 1, 5f));
		Assert.Equal(1, AppStore.GetLocalItem("Donut01"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithoutADonutTheCopPullsTheRiderOverAndEndsTheRun()
	{
		// No donut is stored, so no dialog is expected. BustedText is put on the banner, and the
		// play-again button is built for the second run.
		GlobalState game = CopChases(100f, 200f, g => { g.playerObject.bustedText.AddComponent<BustedText>(); GameScene.PlayAgainButton(g); }, 100f);
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		GameScene.SteerTo(game, 1.5f);
		Assert.True(Host.RunUntil(() => player.busted, 10f));
		Assert.True(player.bustedText.activeSelf);
		Assert.False(DeviceUtils.IsAlertDialogShowing());
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		// An x of -4.35 or less means the rider has been pulled toward the right shoulder, which
		// the scene places at x -4.5.
		Assert.True(Host.RunUntil(() => player.transform.position.x <= -4.35f, 5f));

		// Busted again after play again, the banner grows from twenty times its size in the scene, not from the size
		// it had when the last run hid it.
		GameScene.Tap(game, player.regularPlayAgain.transform);
		GameScene.Countdown(game);
		GameScene.SteerTo(game, 1.5f);
		Assert.True(Host.RunUntil(() => player.busted && player.bustedText.activeSelf, 10f));
		Assert.InRange(player.bustedText.transform.localScale.x, 1f, 20f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AWheelieOutrunsTheCopAndTheEvasionCountsInTheStats()
	{
		// Getaway 300 and catchup 50 swap the balance of the other tests, where they are 100 and
		// 200.
		GlobalState game = CopChases(300f, 50f, null, 100f);
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		GameScene.SteerTo(game, 1.5f);
		Assert.True(Host.RunUntil(() => player.copLights.gameObject.activeInHierarchy, 10f));
		// A finger on the lower screen is the wheelie; here it is held for two seconds of game
		// time.
		float until = Time.time + 2f;
		GameScene.Hold(20f, () => Time.time >= until);
		Assert.Equal(0f, player.copLights.distancePercent);
		Assert.Equal("Evaded the cops!", game.bonusText.GetComponent<TextMesh>().text);

		// The evasion is counted once the run ends, so a crash ends it before the EvadedCops and
		// FastestEvadeTime stats are read.
		RunEndTests.Crash(game);
		Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("EvadedCops") == 1, 20f));
		Assert.True(PlayerPrefs.GetFloat("FastestEvadeTime") < 5f);
		Assert.Empty(Host.Errors);
	}
}
