/*
 * Runs each character's special move in a survival or traffic run and checks its effect. The moves
 * are Megan's ramp backflip, Dr. Mocha's hover, Krypton's car slams that tip his bonus meter to
 * hero or villain, Nikita shooting an enemy bike, the pumpkin that brings the witch, and Scary
 * Harry's poses by the tour bus. Each test passes GameScene.Play a change to the bike settings and
 * a change to the scene, waits out the countdown, drives the bike with steering, held fingers and
 * swipes, then checks score, animation, HUD text and Host's sound and error logs. The static
 * helpers build the character setups, prefabs and scenario lists these tests share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
	/// <summary>
	/// Clips come in Jumping/Landing pairs, one pair per trick; Megan puts all of them on both the
	/// bike model and the rider.
	/// </summary>
	static readonly string[] JumpClips = { "Jumping", "Landing", "JumpingBackflip", "LandingBackflip", "JumpingSuperman", "LandingSuperman",
		"JumpingWhipLeft", "LandingWhipLeft", "JumpingWhipRight", "LandingWhipRight" };

	// A ramp across the bike's lane: riding onto it tells the player to jump.
	static GameObject Ramp()
	{
		GameObject go = Host.Prefab(new GameObject("Ramp"));
		// The ramp has a trigger collider 4 wide centred on x 0, so it spans -2 to 2 and a bike at
		// x 1.5 rides onto it.
		go.tag = "JumpTrigger";
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 1f, 1f);
		go.AddComponent<ScenarioObjectMover>().speed = 0f;
		CollisionDetection ramp = go.AddComponent<CollisionDetection>();
		// The Player tag and the StartJump message are set as matching one-element arrays.
		ramp.objectsToSendMessageTag = new[] { "Player" };
		ramp.tagMessages = new[] { "StartJump" };
		return go;
	}

	// Megan: she jumps ramps on an animated dirt bike.
	static void Megan(BikeSettings bike)
	{
		bike.storyModeSettings.canJump = true;
		bike.storyModeSettings.jumpingCharacterType = JumpingCharacterType.Megan;
		// The animated bike model needs its own Animation, because the jump clips are checked on
		// whichever child plays them.
		bike.animatedBikeModel = Host.Prefab(new GameObject("DirtBike", typeof(Animation)));
		GameScene.Clips(bike.animatedBikeModel.animation, JumpClips);
		GameScene.Clips(bike.animatedCharacter.animation, JumpClips);
	}

	static bool Animating(playerScript player, string clip)
	{
		// Checks every Animation under the player, so it holds whether the rider or the bike model
		// plays the clip.
		return player.GetComponentsInChildren<Animation>().Any(a => a.IsPlaying(clip));
	}

	[Fact]
	public void MeganWheeliesOntoARampForABackflipAndScoresTheJumpOnLanding()
	{
		GlobalState game = GameScene.Play(bike => { Megan(bike); GameScene.Survival(bike, GameScene.Scenario("RampAhead", (Ramp(), Vector3.zero)), 150f); });
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		GameScene.SteerTo(game, 1.5f);
		// The wheelie is held until the ramp starts the jump, which makes the jump a backflip. One
		// more frame then lets the jump clip start.
		GameScene.Hold(20f, () => player.inJump);
		Host.Step();
		Assert.True(Animating(player, "JumpingBackflip"));
		Assert.True(Host.RunUntil(() => !player.inJump, 5f));
		Assert.True(Animating(player, "LandingBackflip"));
		// bestJump is set on landing, so it is read only after inJump has gone false.
		Assert.InRange(player.bestJump, 101, 200);
		Assert.True(player.isAlive);
		Assert.Empty(Host.Errors);
	}

	// Dr. Mocha: his wheelie is a hover on the jetpack of his segway.
	static void DrMocha(BikeSettings bike)
	{
		bike.storyModeSettings.canJump = true;
		bike.storyModeSettings.jumpingCharacterType = JumpingCharacterType.DrMocha;
		GameObject jetpack = new GameObject("Jetpack", typeof(ParticleSystem));
		jetpack.transform.parent = bike.bikeModel.transform;
		JetpackEffect effect = jetpack.AddComponent<JetpackEffect>();
		// One particle system serves as both the flame and the sparks of the jetpack under the
		// bike model.
		effect.flameParticles = effect.sparkParticles = jetpack.GetComponent<ParticleSystem>();
	}

	[Fact]
	public void DrMochaHoversOverACarWhileTheWheelieIsHeldAndLandsOnRelease()
	{
		// The scenario item is named after the Sedan car prefab, so it brings a sedan in the
		// centre lane. Random sedans are kept to the two outer lanes.
		GlobalState game = GameScene.Play(bike => { DrMocha(bike); GameScene.Survival(bike, GameScene.Scenario("CarAhead", (new GameObject("Sedan"), Vector3.zero)), 150f); },
			g => g.diffProg.carEntries[0].laneProbabilities = new[] { 50, 0, 50 });
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		carBehavior car = null;
		// With |x| under 1 only the scenario's centre-lane car matches. A z above -30 means it is
		// within 30 units ahead, since the road lies toward -z.
		Assert.True(Host.RunUntil(() => (car = Object.FindObjectsOfType<carBehavior>().FirstOrDefault(c => Mathf.Abs(c.transform.position.x) < 1f && c.transform.position.z > -30f)) != null, 10f));
		// The wheelie is held until the car is 5 units behind the bike. Staying alive with y above
		// 3 means the bike hovered over it.
		GameScene.Hold(20f, () => car.transform.position.z > 5f);
		Assert.True(player.isAlive);
		Assert.True(player.transform.position.y > 3f);
		Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text.StartsWith("Car +"));
		Assert.True(Host.RunUntil(() => !player.inJump, 3f));
		// Releasing the wheelie ends the jump, and the bike comes back down to y 0.
		Assert.Equal(0f, player.transform.position.y);
		Assert.Empty(Host.Errors);
	}

	// Survival runs the scenario at each distance.
	static void Scenarios(BikeSettings bike, ScenarioDef scenario, params float[] distances)
	{
		// Survival runs only to build the scenario and get its name. The setups it made are then
		// replaced by one per distance. These leave startBuffer at ScenarioSetup's default, where
		// Survival sets 0.
		GameScene.Survival(bike, scenario, distances[0]);
		string[] names = bike.survivalModeSettings.scenarioSetups[0].scenarioNames;
		bike.survivalModeSettings.scenarioSetups = distances.Select(d => new ScenarioSetup { scenarioNames = names, minStartDist = d, maxStartDist = d }).ToArray();
	}

	// A part of a prefab: a child object with the given components.
	static T Part<T>(GameObject parent, string name, params System.Type[] more) where T : Component
	{
		// The extra component types are added when the object is made. T is reused if it is among
		// them, and a Transform always is, so Part<Transform> returns the new object's transform.
		GameObject go = new GameObject(name, more);
		go.transform.parent = parent.transform;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// The Krypton meter: its arrow runs from the villain's end to the hero's, and either end transforms him.
	static BonusMeter KryptonMeter()
	{
		// The meter root carries its own renderer and TransitionFX. Each child below gets only the
		// components its field needs.
		GameObject go = Host.Prefab(new GameObject("KryptonMeter", typeof(MeshRenderer), typeof(TransitionFX)));
		BonusMeter meter = go.AddComponent<BonusMeter>();
		meter.style = BonusMeterStyle.Krypton;
		// The arrow moves between the ArrowMin and ArrowMax children. The hero and villain icons
		// mark the two ends.
		meter.arrow = Part<Transform>(go, "Arrow", typeof(MeshRenderer));
		meter.arrowMinPos = Part<Transform>(go, "ArrowMin");
		meter.arrowMaxPos = Part<Transform>(go, "ArrowMax");
		meter.heroIcon = Part<Transform>(go, "Hero");
		meter.villainIcon = Part<Transform>(go, "Villain");
		meter.heroFlash = Part<ParticleSystem>(go, "HeroFlash", typeof(AudioSource));
		meter.villainFlash = Part<ParticleSystem>(go, "VillainFlash", typeof(AudioSource));
		meter.screenDarken = Part<MeshRenderer>(go, "Darken");
		return meter;
	}

	// Krypton: he slams cars aside and turns hero or villain.
	static void Krypton(BikeSettings bike)
	{
		bike.storyModeSettings.canJump = true;
		bike.storyModeSettings.jumpingCharacterType = JumpingCharacterType.Krypton;
		GameScene.Clips(bike.animatedCharacter.animation, "FlyingIntro", "FlyingLoop", "FlyingLand");
		bike.powEffect = Host.Prefab(new GameObject("Pow", typeof(MeshRenderer))).AddComponent<TransitionFX>();
		bike.muhahaEffect = Host.Prefab(new GameObject("Muhaha", typeof(MeshRenderer))).AddComponent<TransitionFX>();
		bike.glowEffect = Host.Prefab(new GameObject("Glow", typeof(MeshRenderer)));
		// One Flash prefab serves both transformations, and one Material fills the villain and
		// both glow materials.
		bike.kryptonHeroTransformFX = bike.kryptonVillainTransformFX = Host.Prefab(new GameObject("Flash"));
		bike.kryptonVillainMaterial = bike.kryptonGlowMaterialBlack = bike.kryptonGlowMaterialGreen = new Material();
		bike.bonusMeter = KryptonMeter();
	}

	// The swipe area across the top of the HUD, where touches reach the HUD during a run.
	static void SwipeArea(GlobalState game)
	{
		// The swipe handler is moved under the GUI camera at local (0, 4, 5). That is the top band
		// where the HUD buttons sit, so its 40 by 3 collider takes swipes there.
		Transform area = game.playerObject.swipeHandler.transform;
		area.parent = game.guiInteraction.transform;
		area.localPosition = new Vector3(0f, 4f, 5f);
		area.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 3f, 1f);
	}

	static void Swipe(Vector2 by)
	{
		// The swipe takes three frames: down, halfway with the half delta, then up at the end. For
		// (-200, 0) the finger goes from (480, 600) to (380, 600) to (280, 600). It starts at y
		// 490 only when the swipe goes up.
		Vector2 from = new Vector2(480f, by.y > 0f ? 490f : 600f);
		Host.Touch(0, from, TouchPhase.Began);
		Host.Step();
		Host.Touch(0, from + by / 2f, TouchPhase.Moved, by / 2f);
		Host.Step();
		Host.Touch(0, from + by, TouchPhase.Ended);
		Host.Step();
	}

	// A car prefab for the scenarios, that the traffic never spawns on its own (drunk ones swerve); the traffic keeps
	// to the right lane.
	static GameObject SlamCar(GlobalState game, string name, bool drunk)
	{
		// Entry 0 is the scene's sedan. Its lane chances {0, 0, 50} allow only the right lane,
		// index 2, the x -3 side.
		game.diffProg.carEntries[0].laneProbabilities = new[] { 0, 0, 50 };
		// A scenario item with this same name brings a car from this prefab, so a "Drunk" or
		// "Sober" item becomes one of these cars.
		GameObject go = GameScene.Car(name, CarName.Sedan);
		carBehavior car = go.GetComponent<carBehavior>();
		car.isDrunk = drunk;
		car.drunkFX = Part<ParticleSystem>(go, "DrunkFX");
		car.bottomGeo = Part<MeshRenderer>(go, "Bottom");
		car.shadowObj = Part<MeshRenderer>(go, "Shadow");
		// The car is appended as a new entry with probability 0 and a pool of two, so callers can
		// reach it as carEntries[1].
		game.diffProg.carEntries = game.diffProg.carEntries.Append(new CarDifficultyEntry { carObject = go, poolSize = 2, probability = 0 }).ToArray();
		return go;
	}

	// Krypton on the centre lane slams each car of the scenario that comes past on the left lane, with a swipe to the
	// left as it draws level (the slam takes him onto the left lane, and he steers back before the next one).
	static void SlamPassingCars(GlobalState game, int count)
	{
		for (int n = 0; n < count; n++)
		{
			// Each slam carries Krypton onto the left lane, so he is steered back to x 0 before
			// the next car.
			GameScene.SteerTo(game, 0f);
			carBehavior car = null;
			// A live car with x above 1 is on the left lane (x 3). A z between -4 and 0 means it
			// is just ahead and drawing level.
			Assert.True(Host.RunUntil(() => (car = Object.FindObjectsOfType<carBehavior>().FirstOrDefault(c => c.isAlive && c.transform.position.x > 1f
				&& c.transform.position.z > -4f && c.transform.position.z < 0f)) != null, 10f));
			// A swipe toward screen-left is a slam toward +x, because the main camera is turned
			// 180 degrees.
			Swipe(new Vector2(-200f, 0f));
			// The slammed car's object goes inactive within two seconds; that counts as a hit.
			Assert.True(Host.RunUntil(() => !car.gameObject.activeSelf, 2f));
		}
	}

	[Fact]
	public void KryptonSlamsDrunkCarsUpTheBonusMeterIntoTheFlyingHeroOfACoinFrenzy()
	{
		GlobalState game = GameScene.Play(bike => {
			Krypton(bike);
			// Three drunk cars come at 150, 300 and 450. The last two setups lie at 1e5 and 2e5,
			// far past what the test rides.
			Scenarios(bike, GameScene.Scenario("Drunk", (new GameObject("Drunk"), new Vector3(3f, 0f, 0f))), 150f, 300f, 450f, 1e5f, 2e5f);
			ScenarioDef frenzy = GameScene.Scenario("Frenzy", (GameScene.Coin(), new Vector3(-3f, 0f, 0f)));
			bike.coinFrenzyScenarios._coinScenarios = new[] { frenzy };
			// The frenzy's only setup names the Frenzy scenario, a coin at x -3.
			bike.coinFrenzyScenarios._coinScenarioSetups = new[] { new ScenarioSetup { scenarioNames = new[] { "Frenzy" } } };
		}, g => {
			SlamCar(g, "Drunk", true);
			SwipeArea(g);
			// Random sedans are barred from spawning during the frenzy.
			g.diffProg.carEntries[0].canSpawnDuringFrenzy = false;
		});
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		// Three drunk slams push the meter to the hero's end; he is expected to be flying within
		// three seconds.
		SlamPassingCars(game, 3);
		Assert.True(Host.RunUntil(() => player.isFlying, 3f));
		Assert.True(game.trafficDir.inCoinFrenzy);
		float score = 0f;
		// The score is kept each frame while he flies. The difference is therefore what the first
		// frame after landing adds. For example, 5000 while flying and 6003 after gives 1003,
		// inside 1000 to 1010.
		Assert.True(Host.RunUntil(() => { if (!player.isFlying) return true; score = player.score; return false; }, 20f));
		Assert.InRange(player.score - score, 1000f, 1010f);
		Assert.True(player.isAlive);
		Assert.Empty(Host.Errors);
	}

	// The villain's helicopter: it flies in over the road and fires missiles that leave craters where they land.
	static Helicopter VillainHelicopter()
	{
		GameObject go = Host.Prefab(new GameObject("Helicopter", typeof(AudioSource)));
		Helicopter helicopter = go.AddComponent<Helicopter>();
		helicopter.audioSource = go.audio;
		// The start sound is given length 1, unlike the other clips of these tests, which are
		// built with no length.
		helicopter.helicopterStartSound = new AudioClip { length = 1f };
		helicopter.helicopterObj = Part<Transform>(go, "Body", typeof(MeshRenderer)).gameObject;
		helicopter.blades = Part<Transform>(helicopter.helicopterObj, "Blades");
		// The missile prefab is tagged Missile and carries a MissileScript. The test counts
		// MissileScript objects to see that shots were fired.
		helicopter.missileObj = Host.Prefab(new GameObject("Missile", typeof(ParticleSystem), typeof(MissileScript)));
		helicopter.missileObj.tag = "Missile";
		helicopter.roadStamp = Host.Prefab(new GameObject("Crater", typeof(AudioSource), typeof(BoxCollider)));
		// There are two difficulty levels: a shot every 2 seconds at speed 30, then every second
		// at speed 40.
		helicopter.difficultyLevels = new[] { new HelicopterDifficulty { timeBetweenShots = 2f, missileSpeed = 30f },
			new HelicopterDifficulty { timeBetweenShots = 1f, missileSpeed = 40f } };
		return helicopter;
	}

	[Fact]
	public void KryptonSlamsSoberCarsDownTheBonusMeterIntoTheVillainWhomAHelicopterAttacks()
	{
		GlobalState game = GameScene.Play(bike => {
			Krypton(bike);
			bike.helicopter = VillainHelicopter();
			// Five sober cars at 150 to 750 are all slammed; the sixth, at 1e5, is never reached.
			Scenarios(bike, GameScene.Scenario("Sober", (new GameObject("Sober"), new Vector3(3f, 0f, 0f))), 150f, 300f, 450f, 600f, 750f, 1e5f);
		}, g => { SlamCar(g, "Sober", false); SwipeArea(g); });
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		SlamPassingCars(game, 5);
		Helicopter helicopter = Object.FindObjectOfType<Helicopter>();
		Assert.True(Host.RunUntil(() => helicopter.state == HelicopterState.Attack, 8f));
		Assert.True(player.helicopterChase);
		Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<MissileScript>().Length > 0, 5f));
		float score = 0f;
		// Same trace as the frenzy test: the score on the last chase frame is compared with the
		// score once helicopterChase clears. The helicopter must then be flying away.
		Assert.True(Host.RunUntil(() => { if (!player.helicopterChase) return true; score = player.score; return false; }, 30f));
		Assert.Equal(HelicopterState.FlyAway, helicopter.state);
		Assert.InRange(player.score - score, 1000f, 1010f);
		Assert.True(player.isAlive);
		Assert.Empty(Host.Errors);
	}

	// Agent Nikita: she carries a gun with two muzzle flashes and aims, shoots, punches or kicks.
	static void Nikita(BikeSettings bike)
	{
		bike.character = CurrentCharacter.AgentNikita;
		GameObject rider = bike.animatedCharacter;
		GameObject gun = Part<MeshRenderer>(rider, "Gun").gameObject;
		Part<MeshRenderer>(gun, "MuzzleFlash");
		Part<MeshRenderer>(gun, "MuzzleFlash2");
		HeadFinder hands = rider.GetComponent<HeadFinder>();
		// Both hands point at the rider's head bone, Bip001, which stands in for the hand bones.
		hands.leftHand = hands.rightHand = hands.headBone;
		GameScene.Clips(rider.animation, "AimLeft", "AimRight", "AimLeftShoot", "AimRightShoot", "PunchRight", "KickLeft");
	}

	[Fact]
	public void NikitaShootsTheEnemyBikeThatRidesUpBesideHerForPoints()
	{
		GlobalState game = GameScene.Play(Nikita, g => {
			// The traffic is enemy bikes that come up from behind on the left lane.
			GameObject enemy = SlamCar(g, "Enemy", false);
			enemy.tag = "Enemy";
			enemy.GetComponent<carBehavior>().carName = CarName.EnemyMoto;
			// spawnOffset is set to 50 for the enemy bike.
			enemy.GetComponent<carBehavior>().spawnOffset = 50f;
			g.diffProg.carEntries[0].probability = 0;
			g.diffProg.carEntries[1].probability = 100;
			g.diffProg.carEntries[1].laneProbabilities = new[] { 50, 0, 0 };
		});
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		carBehavior enemyBike = null;
		Assert.True(Host.RunUntil(() => (enemyBike = Object.FindObjectsOfType<carBehavior>().FirstOrDefault(c => c.carName == CarName.EnemyMoto)) != null, 10f));
		float score = 0f;
		// Same score trace as above: the jump when the enemy dies should be about 250, matching
		// the "+ 250" of the bonus text.
		Assert.True(Host.RunUntil(() => { if (!enemyBike.isAlive) return true; score = player.score; return false; }, 10f));
		Assert.InRange(player.score - score, 250f, 260f);
		// The kill is on the left, so the left aim-and-shoot clip should be playing.
		Assert.True(Animating(player, "AimLeftShoot"));
		Assert.Equal("Enemy 1 / 5\n + 250", game.bonusText.GetComponent<TextMesh>().text);
		Assert.True(player.isAlive);
		Assert.Empty(Host.Errors);
	}

	// A pumpkin on the road (the pickup sits in a holder that the road carries; the bike rides through pickups).
	static GameObject Pumpkin()
	{
		GameObject holder = Host.Prefab(new GameObject("Pumpkin"));
		holder.AddComponent<ScenarioObjectMover>().speed = 0f;
		// The pickup is a child of the holder, tagged GiftTrigger and made a trigger. The holder
		// carries the speed-0 mover.
		GiftPickup pumpkin = Part<GiftPickup>(holder, "Pickup", typeof(MeshRenderer), typeof(BoxCollider));
		pumpkin.pickupType = PickupType.Pumpkin;
		pumpkin.tag = "GiftTrigger";
		pumpkin.collider.isTrigger = true;
		return holder;
	}

	[Fact]
	public void APumpkinTurnsTheRiderIntoTheWitchWhoseRunEndsInAHalloweenGameOver()
	{
		GlobalState game = GameScene.Play(bike => GameScene.Survival(bike, GameScene.Scenario("Halloween", (Pumpkin(), Vector3.zero)), 150f), g => {
			g.playerObject.allowWitch = true;
			g.playerObject.witchLaughSounds = new[] { new AudioClip() };
			// Sedans are kept off the centre lane, where the pumpkin sits at x 0.
			g.diffProg.carEntries[0].laneProbabilities = new[] { 50, 0, 50 };
			// The witch's bike settings are registered as a Resources prefab, so the game can load
			// them by name when the pumpkin is taken.
			Host.Resource("Prefabs/Bikes/WickedWitch", GameScene.BikePrefab("WickedWitch", null));
		});
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		Assert.True(Host.RunUntil(() => player.witchIsActive, 10f));
		Assert.Contains(player.thunderSound, Host.Played);
		// The current bike settings are now the witch's, not the default bike the run began with.
		Assert.Equal("WickedWitch", BikeSettings.GetBikeSettings().name);
		Assert.True(player.playerSpeed > 20f);

		RunEndTests.Crash(game);
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		// A witch run ends without the regular play-again button and with the Halloween game-over
		// sound.
		Assert.False(player.regularPlayAgain.activeSelf);
		Assert.Contains(player.haloweenGameOverSound, Host.Played);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ScaryHarryPosesBesideTheTourBusForPomPomsThatMultiplyTheCoinsOfHisRun()
	{
		GlobalState game = GameScene.Play(bike => { GameScene.ScaryHarry(bike); GameScene.Survival(bike, GameScene.Scenario("Coin", (GameScene.Coin(), Vector3.zero)), 60f); }, g => {
			// The traffic is the tour bus on the left lane, one bus used again and again.
			g.diffProg.carEntries = g.diffProg.carEntries.Append(GameScene.Entry(GameScene.TourBus(), 50, 0, 0)).ToArray();
			g.diffProg.carEntries[0].probability = 0;
			g.diffProg.carEntries[1].poolSize = 1;
		});
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		// The coin at 60 is taken first, so the run's coin total is 1 before any pose.
		Assert.True(Host.RunUntil(() => player.coinTotal == 1, 10f));
		for (int pose = 1; pose <= 2; pose++)
		{
			// A trick zone counts as open only when both the director's flag and the warning
			// icon's lanes are active.
			Assert.True(Host.RunUntil(() => game.trafficDir.trickZoneActive && game.playerObject.warningIcon.lanesAreActive, 20f));
			// Holding a wheelie in the zone raises the pose multiplier by one per pass, so pass n
			// waits for a multiplier of n.
			GameScene.Hold(20f, () => player.bikeState.poseMultiplier == pose);
			Assert.True(player.isAlive);
			Assert.Equal("x" + pose, player.bikeState.curMeterMultiplierText.text);
			Assert.True(player.bikeState.curTourBus.throwPomPom);
			Assert.True(Host.RunUntil(() => !game.trafficDir.trickZoneActive, 20f));
		}

		// The second pose left the multiplier at 2, so the one coin counts 1 × 3 = 3.
		RunEndTests.Crash(game);
		Assert.True(Host.RunUntil(() => player.endGameUI.activeSelf, 5f));
		Assert.Equal(3, AppStore.GetLocalItem("TotalCoins"));   // the coin, times one more than the poses' multiplier
		Assert.Empty(Host.Errors);
	}
}
