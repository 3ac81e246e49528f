/*
 * Drives whole runs through the GameScene and Host helpers and checks riding from what the player
 * object and HUD report: speed per level, lane splits, the score, wheelies and overheating, cars
 * giving way to the horn, and pausing. Each test builds a level with GameScene.Play, which takes
 * an action on the bike settings and one on the scene. Most tests then wait out
 * GameScene.Countdown before advancing time with Host.Run, Step or Until. Hud, Traffic and
 * DrivenCar are shared setup, and every test ends by requiring Host.Errors to be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RideTests
{
	/// <summary>
	/// Searches inactive children too; First throws when no TextMesh has the name, so a renamed HUD
	/// text fails the test here.
	/// </summary>
	static TextMesh Hud(GlobalState game, string name)
	{
		return game.GetComponentsInChildren<TextMesh>(true).First(t => t.name == name);
	}

	[Fact]
	public void TheBikeRidesAtTheLevelsSpeedSteersAcrossLanesScoresPassedCarsAndLaneSplitsAndDiesAtTheWall()
	{
		// The scenario puts two sedans side by side, at x 3 and x 0.
		GlobalState game = GameScene.Play(bike => GameScene.Survival(bike, GameScene.Scenario("SideBySide",
			(new GameObject("Sedan"), new Vector3(3f, 0f, 0f)), (new GameObject("Sedan"), new Vector3(0f, 0f, 0f))), 400f));
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		// Right after the countdown the speed must lie in 1 to 27.
		Assert.InRange(player.playerSpeed, 1f, 27f);

		// At x 1.5 the bike rides between the sedans at 0 and 3, which is what makes passing them
		// a lane split.
		GameScene.SteerTo(game, 1.5f);
		Assert.True(GameScene.Until(() => player.laneSplits == 1));
		Assert.True(GameScene.Until(() => Hud(game, "bonusText").text == "Lane Split!", 5f));
		Assert.True(GameScene.Until(() => game.diffProg.difficultyLevel == 2));
		Host.Run(1f);
		// One second after reaching difficulty level 2 the speed must be exactly 36.
		Assert.Equal(36f, player.playerSpeed);
		Assert.True(player.isAlive);
		Assert.True(player.carsPassed >= 3);
		// Score minus distance must equal one point per passed car plus 25, which with the single
		// lane split counted above is that split's bonus. The last argument compares to one
		// decimal place.
		Assert.Equal(player.carsPassed + 25f, player.score - player.distanceTraveled, 1);
		// The score display shows the score cut down to a whole number.
		Assert.Equal(((int)player.score).ToString(), Hud(game, "scoreDisplay").text);

		// At most 60 steps of 6 s each (360 s of play); the loop stops as soon as the bike dies.
		for (int i = 0; i < 60 && player.isAlive; i++) GameScene.Step(game, 6f);
		Assert.False(player.isAlive);
		Assert.False(player.nailDeath);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithoutScenariosTheLastDifficultyLoopsBackAtTheTunnel()
	{
		GlobalState game = GameScene.Play(b => {
			// Starting at level 22 and then seeing level 14 shows the progression wrapping back
			// rather than stopping at the last level.
			b.survivalModeSettings.overrideStartingDifficulty = true;
			b.survivalModeSettings.startingDifficulty = 22;
		}, g => g.diffProg.carEntries = new[] { GameScene.Entry(PickupType.BonusMagnet, 100) });
		GameScene.Countdown(game);
		Assert.True(GameScene.Until(() => game.diffProg.difficultyLevel == 14));
		Assert.Empty(Host.Errors);
	}

	// A run from the traffic stretch (level 3) with cars in the two left lanes and the bike riding between them.
	static GlobalState Traffic(System.Action<BikeSettings> bike = null)
	{
		GlobalState game = GameScene.Play(b => {
			b.survivalModeSettings.overrideStartingDifficulty = true;
			b.survivalModeSettings.startingDifficulty = 3;
			// The caller's settings run after the start level is set, so they can still change it.
			bike?.Invoke(b);
		}, g => g.diffProg.carEntries = new[] { GameScene.Entry(GameScene.Car("Sedan", CarName.Sedan), 50, 50, 0) });
		GameScene.Countdown(game);
		GameScene.SteerTo(game, 1.5f);
		return game;
	}

	[Fact]
	public void AHeldTouchWheeliesScoringCarsPassedOnItUntilReleaseOrOverheat()
	{
		GlobalState game = Traffic();
		playerScript player = game.playerObject;
		int passed = player.carsPassed;
		// The touch is held for 3 s.
		GameScene.Hold(3f);
		Assert.True(player.wheelie);
		// A wheelie rides at exactly 50.
		Assert.Equal(50f, player.playerSpeed);
		int n = player.carsPassed - passed;
		Assert.InRange(n, 2, 10);
		// The k-th car passed on the wheelie adds 5·k. For example, n = 3 gives 5 + 10 + 15 = 30
		// on top of one point per car. Since n·(n+1) is always even, the integer division is
		// exact.
		Assert.Equal(player.carsPassed + 5 * n * (n + 1) / 2, player.score - player.distanceTraveled, 1);
		// One step without the touch ends the wheelie.
		Host.Step();
		Assert.False(player.wheelie);
		Assert.True(GameScene.Until(() => Hud(game, "kudosText").text == "3 second wheelie!", 3f));

		game = Traffic(bike => { bike.canOverheat = true; bike.overheatSpeed = 1f; bike.overheatRecoveryDuration = 2f; });
		player = game.playerObject;
		// With overheating at a speed of 1 and 2 s of recovery, a 2 s hold keeps the wheelie up.
		// Further holding overheats it, so it is off while the touch is still down.
		GameScene.Hold(2f, () => player.wheelie);
		GameScene.Hold(1.5f);
		Assert.False(player.wheelie);
		Host.Step();
		// A new touch during recovery does not start a wheelie.
		GameScene.Hold(0.5f);
		Assert.False(player.wheelie);
		// 0.5 s of holding plus 1.5 s of running covers the 2 s of recovery, so the next hold
		// wheelies again.
		Host.Run(1.5f);
		GameScene.Hold(0.2f);
		Assert.True(player.wheelie);
		Assert.Empty(Host.Errors);
	}

	// A car whose driver is one of three riders, picked each time the car comes on the road.
	static GameObject DrivenCar()
	{
		GameObject car = GameScene.Car("Sedan", CarName.Sedan, 1f);
		GameObject driver = new GameObject("Driver");
		driver.transform.parent = car.transform;
		// Three rider prefabs are offered to the driver.
		driver.AddComponent<DrivingCharacter>().characters = Enumerable.Range(0, 3).Select(i => Host.Prefab(new GameObject("Rider" + i))).ToArray();
		return car;
	}

	[Fact]
	public void TheHornMakesCarsGiveWay()
	{
		// The horn is enabled, and only driven cars come on the road.
		GlobalState game = GameScene.Play(bike => bike.storyModeSettings.hasHornCapability = true,
			g => g.diffProg.carEntries = new[] { GameScene.Entry(DrivenCar(), 100, 0, 0) });
		playerScript player = game.playerObject;
		// Starts at 3 and keeps the smallest x of any car between z −8 and 3, that is, while cars
		// are alongside the bike. The horn is pressed every step until two cars are passed or 30 s
		// go by.
		float closest = 3f;
		while (player.carsPassed < 2 && Time.time < 30f)
		{
			Host.Button("Horn");
			Host.Step();
			foreach (carBehavior car in Object.FindObjectsOfType<carBehavior>())
				if (car.transform.position.z > -8f && car.transform.position.z < 3f) closest = Mathf.Min(closest, car.transform.position.x);
		}
		// Cars alongside must have stayed within 0.2 of x 3.
		Assert.InRange(closest, 2.8f, 3.2f);
		DrivingCharacter[] drivers = Object.FindObjectsOfType<DrivingCharacter>();
		Assert.NotEmpty(drivers);
		// Each driver must show exactly one active rider among its children.
		Assert.All(drivers, d => Assert.Single(d.transform.Cast<Transform>(), r => r.gameObject.activeSelf));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PauseStopsTimeAndSoundResumeGoesOnTheBackKeyPausesAndMenuLeavesForTheMenu()
	{
		GlobalState game = GameScene.Play(null, g => g.diffProg.carEntries = new[] { GameScene.Entry(GameScene.Car("Sedan", CarName.Sedan), 100, 0, 0) });
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		Host.Run(3f);
		// The engine sound plays once the run is under way.
		Assert.True(player.bikeState.curAudioSource.isPlaying);

		GameScene.Tap(game, game.pauseButton);
		Assert.True(game.isPaused);
		Assert.True(game.pauseMenu.activeSelf);
		Assert.False(game.pauseButton.gameObject.activeSelf);
		Assert.False(player.bikeState.curAudioSource.isPlaying);
		// While paused, 2 s must add no distance.
		float distance = player.distanceTraveled;
		Host.Run(2f);
		Assert.Equal(distance, player.distanceTraveled);

		GameScene.Tap(game, game.pauseMenu.GetComponentInChildren<ResumeButton>());
		Assert.False(game.isPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(player.bikeState.curAudioSource.isPlaying);
		Assert.False(game.pauseMenu.activeSelf);
		Host.Run(1f);
		// After resuming, one second must add more than 20 to the distance.
		Assert.True(player.distanceTraveled > distance + 20f);

		// The Escape key pauses as well.
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.True(game.isPaused);
		GameScene.Tap(game, game.menuButton);
		Assert.True(GameScene.Until(() => Application.loadedLevel == 1));
		// Unity's == treats a destroyed object as null, so this checks that the level's
		// GlobalState is gone after loading level 1.
		Assert.True(game == null);
		Assert.Empty(Host.Errors);
	}
}
