using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// Level 2, the game scene, as the level and its prefabs hold it. Everything lies under the GlobalState object
// (tag "GameScene"; its Awake destroys whatever else a scene holds): the cameras and the HUD, the tagged audio
// sources, the traffic director, the difficulty, the road and the player. The character's bike settings are a
// Resources prefab "Prefabs/Bikes/<name>" with its bike, rider, ragdoll and helmet prefabs.
// The named objects are laid out first, in the order their Start must run. Then every empty engine reference of
// their scripts is filled the way SceneObjects does: a field takes the scene object of its name if there is one
// (the pause menu that GlobalState, PauseButton and ResumeButton all name), else the scene's only object of its
// type (the player, the traffic director...), else a new child object that then carries that name.
static class GameScene
{
	public const string Bike = "default";

	// Plays a run as the menu starts one: the chosen bike and game mode 0 (or 1 and the story level, as the story map
	// starts one) are stored and level 2 is loaded behind the loading screen. bike changes the character's settings,
	// scene the level's objects before they wake; server starts the program with the game-server stand-in.
	public static GlobalState Play(Action<BikeSettings> bike = null, Action<GlobalState> scene = null, string name = Bike, bool server = false, int story = -1)
	{
		if (server) Fresh.StartSettled(); else Fresh.Start();
		Host.Run(0.5f);
		BikeSettings.Cleanup();
		UnityEngine.Random.seed = 7;
		LayOut(name, bike, scene);
		PlayerPrefs.SetString("CurActiveBikePrefab", name);
		PlayerPrefs.SetInt("GameMode", story < 0 ? 0 : 1);
		if (story >= 0) PlayerPrefs.SetInt("CurrentLevel", story);
		Loader.LoadLevel(2, true);
		if (!Until(() => Application.loadedLevel == 2 && !GlobalState.GetInstance().isPaused, 10f))
			throw new InvalidOperationException("level 2 did not load: " + string.Join("\n", Host.Errors));
		return GlobalState.GetInstance();
	}

	// Lays out level 2 with the character's bike settings whenever the level is loaded.
	public static void LayOut(string name, Action<BikeSettings> bike = null, Action<GlobalState> scene = null)
	{
		Host.Resource("Prefabs/Bikes/" + name, BikePrefab(name, bike));
		Host.LevelLoaded += level => { if (level == 2) Build(scene); };
	}

	// Runs frames until done() holds or the seconds of game time pass; tells whether it holds.
	public static bool Until(Func<bool> done, float seconds = 30f)
	{
		for (float t = 0f; t < seconds && !done(); t += 1f / 30f) Host.Step();
		return done();
	}

	// Runs until the countdown has let the bike go.
	public static void Countdown(GlobalState game)
	{
		Until(() => game.playerObject.countDownObject.finishedCountdown);
	}

	// One frame with the device tilted toward x, less as the bike nears it (a tilt to the right steers toward -x).
	public static void Step(GlobalState game, float x)
	{
		Host.Tilt(new Vector3(Mathf.Clamp((game.playerObject.transform.position.x - x) * 0.05f, -0.1f, 0.1f), 0f, 0f));
		Host.Step();
	}

	// Steers until the bike rides at x, then holds the device level.
	public static void SteerTo(GlobalState game, float x)
	{
		for (int settled = 0, i = 0; settled < 15 && i < 300; i++)
		{
			settled = Mathf.Abs(game.playerObject.transform.position.x - x) < 0.05f ? settled + 1 : 0;
			Step(game, x);
		}
		Host.Tilt(Vector3.zero);
	}

	// Holds a finger on the lower screen for the seconds, or until done() holds; the finger lifts after.
	public static void Hold(float seconds, Func<bool> done = null)
	{
		for (float t = 0f; t < seconds && (done == null || !done()); t += 1f / 30f)
		{
			Host.Touch(0, new Vector2(480f, 100f), t == 0f ? TouchPhase.Began : TouchPhase.Stationary);
			Host.Step();
		}
	}

	// Taps a button of the HUD: a finger down and up where the GUI camera shows it.
	public static void Tap(GlobalState game, Component button)
	{
		Vector2 at = game.guiInteraction.GetComponent<Camera>().WorldToScreenPoint(button.transform.position);
		Host.Touch(0, at, TouchPhase.Began);
		Host.Step();
		Host.Touch(0, at, TouchPhase.Ended);
		Host.Step();
	}

	// The game-over screen's play-again button, at the top of the HUD.
	public static PlayAgain PlayAgainButton(GlobalState game)
	{
		GameObject again = game.playerObject.regularPlayAgain;
		again.transform.parent = game.playerObject.endGameUI.transform;
		again.transform.position = game.guiInteraction.transform.TransformPoint(new Vector3(0f, 4f, 5f));
		again.AddComponent<BoxCollider>();
		return again.AddComponent<PlayAgain>();
	}

	// ---- prefabs ----

	// A character's bike settings with the models they name: a bike with its collider, the animated rider and
	// the ragdoll with their head bones, a helmet, and a sound for every engine clip. Play registers the chosen
	// one; another (the witch's) is registered the same way under its name.
	public static GameObject BikePrefab(string name, Action<BikeSettings> setup)
	{
		GameObject go = Host.Prefab(new GameObject(name));
		BikeSettings s = go.AddComponent<BikeSettings>();
		s.charName = name;
		s.bikeModel = Model("Bike", new Vector3(0.6f, 1.5f, 2f), typeof(MeshRenderer));
		s.bikeModel.layer = 10;
		s.animatedCharacter = Rider("Rider");
		Clips(s.animatedCharacter.AddComponent<Animation>(), "Driving", "LeanLeft", "LeanRight", "Busted", "ThrottleIntro", "Throttle", "Jumping", "Landing");
		s.ragdollCharacter = Rider("Ragdoll");
		GameObject body = s.ragdollCharacter.transform.Find("Bip001").gameObject;
		body.AddComponent<Rigidbody>();
		body.AddComponent<riderCollision>().impactSnd = new[] { new AudioClip() };
		s.characterMaterial = new Material();
		GameObject helmet = Host.Prefab(new GameObject("Helmet", typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource)));
		helmet.AddComponent<Helmet>().helmetRenderer = helmet.renderer;
		s.playerHelmet = helmet;
		foreach (FieldInfo f in typeof(BikeSettings).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			f.SetValue(s, new AudioClip { name = f.Name, length = 1f });
		setup?.Invoke(s);
		return go;
	}

	// A rider: its body ("Bip001") under a root that tells where the head is.
	static GameObject Rider(string name)
	{
		GameObject go = Host.Prefab(new GameObject(name));
		Transform bip = Part(go, "Bip001", Vector3.zero);
		bip.gameObject.AddComponent<SkinnedMeshRenderer>();
		bip.gameObject.AddComponent<AudioSource>();
		go.AddComponent<HeadFinder>().headBone = bip;
		return go;
	}

	public static void Clips(Animation animation, params string[] names)
	{
		foreach (string n in names)
			animation.AddClip(new AnimationClip { name = n, length = 1f, wrapMode = n == "Driving" ? WrapMode.Loop : WrapMode.Once }, n);
	}

	// A prefab whose collider has the given size and stands on the ground.
	public static GameObject Model(string name, Vector3 size, params Type[] parts)
	{
		GameObject go = Host.Prefab(new GameObject(name, parts));
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0f, size.y / 2f, 0f);
		return go;
	}

	// A car prefab: a trigger body 1.8 wide and 4 long that keeps its lane unless laneChangeChance is given. It
	// turns and leans its model, the "Renderer" child, and holds window gifts out at its sides.
	public static GameObject Car(string name, CarName carName, float laneChangeChance = 0f)
	{
		GameObject go = Host.Prefab(new GameObject(name, typeof(AudioSource)));
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.size = new Vector3(1.8f, 1.5f, 4f);
		body.center = new Vector3(0f, 0.75f, 0f);
		body.isTrigger = true;
		go.AddComponent<Rigidbody>().isKinematic = true;
		Transform model = Part(go, "Renderer", Vector3.zero);
		model.gameObject.AddComponent<MeshRenderer>();
		model.localScale = body.size;
		go.AddComponent<turnAndLean>().model = model;
		// Spawned turned half round to face the way the player rides, so the left window is at local -x.
		Part(go, "GiftL", new Vector3(-1.3f, 0.75f, 0f));
		Part(go, "GiftR", new Vector3(1.3f, 0.75f, 0f));
		carBehavior car = go.AddComponent<carBehavior>();
		car.carName = carName;
		car.laneChangeChance = laneChangeChance;
		car.passBySoundSource = go.audio;
		return go;
	}

	static Transform Part(GameObject parent, string name, Vector3 at)
	{
		Transform part = new GameObject(name).transform;
		part.parent = parent.transform;
		part.localPosition = at;
		return part;
	}

	// The tour bus that opens a trick zone for ScaryHarry: its love particles and a pom-pom waving to throw.
	public static GameObject TourBus()
	{
		GameObject go = Car("Bus", CarName.Bus);
		new GameObject("LoveParticles", typeof(ParticleEmitter)).transform.parent = go.transform;
		GameObject pomPom = new GameObject("PomPom", typeof(Animation));
		pomPom.transform.parent = go.transform;
		Clips(pomPom.animation, "Wave");
		TourBus bus = go.AddComponent<TourBus>();
		bus.pomPomAnims = new[] { pomPom.animation };
		bus.ohhYeahSounds = new[] { new AudioClip() };
		bus.music = new AudioClip();
		return go;
	}

	// ScaryHarry poses with the rider's wave clips where a trick zone allows.
	public static void ScaryHarry(BikeSettings bike)
	{
		bike.character = CurrentCharacter.ScaryHarry;
		bike.usesLeanAnimations = true;
		bike.storyModeSettings.riderUsesWheelieAnimations = true;
		bike.storyModeSettings.riderPoseAnimations = new[] { new WheeliePoseAnimationBundle { poseName = "Wave", poseSensitivity = 1f,
			startAnimation = new AnimationClip { name = "WaveStart", length = 0.5f }, loopAnimation = new AnimationClip { name = "WaveLoop", wrapMode = WrapMode.Loop },
			endAnimation = new AnimationClip { name = "WaveEnd", length = 0.5f } } };
	}

	// A coin of the random coin lines: it rides the road, a magnet pulls it, and its value is the director's pick.
	// Pickups are tagged for the player's collision to let them by.
	public static GameObject Coin()
	{
		GameObject go = Host.Prefab(new GameObject("Coin") { tag = "GiftTrigger" });
		new GameObject("CoinModel", typeof(MeshRenderer)).transform.parent = go.transform;
		go.AddComponent<BoxCollider>().isTrigger = true;
		ScenarioObjectMover mover = go.AddComponent<ScenarioObjectMover>();
		mover.isCoin = true;
		mover.canBeMagnetized = true;
		go.AddComponent<GiftPickup>().pickupType = PickupType.Coin;
		return go;
	}

	// A bonus on the road (magnet, multiplier, mega coin, daily coin, rocket part...): the mover and, in a child,
	// the pickup whose collider reaches up to a hovering part.
	public static GameObject Bonus(PickupType type, int points = 0)
	{
		GameObject go = Host.Prefab(new GameObject(type.ToString(), typeof(Animation)));
		GameObject pickup = new GameObject("Pickup", typeof(MeshRenderer)) { tag = "GiftTrigger" };
		pickup.transform.parent = go.transform;
		BoxCollider box = pickup.AddComponent<BoxCollider>();
		box.size = new Vector3(1.5f, 8f, 1f);
		box.isTrigger = true;
		GiftPickup gift = pickup.AddComponent<GiftPickup>();
		gift.pickupType = type;
		gift.pointsValue = points;
		BonusObjectScript mover = go.AddComponent<BonusObjectScript>();
		mover.usePlayerSpeed = true;
		mover.playerSpeedMultiplier = 1f;
		mover.deactivateOnPos = 30f;
		mover.giftPickup = gift;
		mover.anim = go.animation;
		if (type == PickupType.BonusDailyCoin)
		{
			DailyBonusPickup daily = go.AddComponent<DailyBonusPickup>();
			(daily.coinObject = new GameObject("BonusCoin")).transform.parent = go.transform;
			(daily.firstAidObject = new GameObject("FirstAidKit")).transform.parent = go.transform;
		}
		return go;
	}

	// The character takes window gifts: a gift whose pickup sits two levels down, as the car hands it out.
	public static void Gifts(BikeSettings bike, int points)
	{
		bike.storyModeSettings.receivesGifts = true;
		bike.storyModeSettings.giftSounds = new[] { new AudioClip() };
		bike.storyModeSettings.gifts = new[] { new GiftType { gifts = new GiftStruct { leftGift = Gift(points), rightGift = Gift(points) } } };
	}

	static GameObject Gift(int points)
	{
		GameObject go = Host.Prefab(new GameObject("Gift"));
		GameObject hand = new GameObject("Hand");
		hand.transform.parent = go.transform;
		GameObject present = new GameObject("Present", typeof(MeshRenderer), typeof(BoxCollider)) { tag = "GiftTrigger" };
		present.transform.parent = hand.transform;
		present.collider.isTrigger = true;
		GiftPickup pickup = present.AddComponent<GiftPickup>();
		pickup.pickupType = PickupType.Gift;
		pickup.pointsValue = points;
		return go;
	}

	// A cone of a scenario: hit, it scores (a hazard takes points, a bonus cone adds them) and flies off.
	public static GameObject Cone(GameConeType type)
	{
		GameObject go = Host.Prefab(new GameObject("Cone1") { tag = "IgnoreCollision" });
		go.AddComponent<MeshRenderer>();
		go.AddComponent<AudioSource>();
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<SetConeType>().curConeType = type;
		ConeType cone = go.AddComponent<ConeType>();
		cone.orangePointValue = -50f;
		cone.greenPointValue = 20f;
		go.AddComponent<ObjectPhysics>();
		return go;
	}

	// A scenario: what its prefab holds at each lane x and distance -z is spawned in that formation; an item named
	// after a car prefab brings a car of that type, anything else is spawned as it is.
	public static ScenarioDef Scenario(string name, params (GameObject item, Vector3 at)[] items)
	{
		GameObject prefab = Host.Prefab(new GameObject(name));
		foreach (var (item, at) in items)
		{
			item.transform.parent = prefab.transform;
			item.transform.localPosition = at;
		}
		return new ScenarioDef { scenarioPrefab = prefab };
	}

	// Survival runs the scenario once the bike has gone each distance.
	public static void Survival(BikeSettings bike, ScenarioDef scenario, params float[] distances)
	{
		bike.survivalModeSettings.usesScenarios = true;
		bike.survivalModeSettings.scenarios = new[] { scenario };
		bike.survivalModeSettings.scenarioSetups = distances.Select(d => new ScenarioSetup {
			scenarioNames = new[] { scenario.scenarioPrefab.name }, minStartDist = d, maxStartDist = d, startBuffer = 0f }).ToArray();
	}

	// Story mode: two levels alike on the open road, without random cars, each starting from the faster of its two
	// difficulty levels and running the scenario once at each distance before the finish line; a score of award1
	// earns two stars, of award2 three.
	public static void Story(BikeSettings bike, ScenarioDef scenario, float award1, float award2, params float[] distances)
	{
		bike.storyModeSettings.storyIndexes = new[] { 0, 1 };
		bike.storyModeSettings.storyLevelSettings = new[] { 0, 1 }.Select(i => new StoryLevelSettings {
			difficultyLevels = new[] { 20f, 30f }.Select(speed => new DifficultyLevel("Level " + i, new Vector2(60, 90), speed, 1, 1, 0, 0) { noRandomCars = true }).ToArray(),
			overrideStartingDifficulty = true, startingDifficulty = 1,
			usesScenarios = true, scenarios = new[] { scenario }, roadSequence = Sequence(Strip()), award1Value = award1, award2Value = award2,
			scenarioSetups = distances.Select(d => new ScenarioSetup { scenarioNames = new[] { scenario.scenarioPrefab.name }, minStartDist = d, maxStartDist = d }).ToArray() }).ToArray();
	}

	public static CarDifficultyEntry Entry(GameObject prefab, params int[] lanes)
	{
		return new CarDifficultyEntry { carObject = prefab, poolSize = 6, laneProbabilities = lanes.Length == 3 ? lanes : new[] { 50, 50, 50 } };
	}

	// A pickup in the right lane (x -1.5 or -4.5) at the given chance; the coins' entry (chance 0) only serves the
	// coin lines, which run at x 1.5 and -1.5.
	public static CarDifficultyEntry Entry(PickupType type, int probability, int points = 0)
	{
		CarDifficultyEntry entry = Entry(type == PickupType.Coin ? Coin() : Bonus(type, points), 0, 0, 100);
		entry.pickupType = type;
		entry.probability = probability;
		entry.poolSize = type == PickupType.Coin ? 12 : 2;
		return entry;
	}

	// ---- the level ----

	static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
	static readonly List<Component> laidOut = new List<Component>();

	static void Build(Action<GlobalState> scene)
	{
		named.Clear();
		laidOut.Clear();
		GameObject root = new GameObject("GlobalState") { tag = "GameScene" };
		root.SetActive(false);
		GlobalState game = Add<GlobalState>(root, "globalState");
		Transform r = root.transform;

		Add<TimeOfDay>(r, "timeOfDay").timeOfDay = new[] { new TimeOfDaySetting { name = "Day" } };
		Camera main = Add<Camera>(r, "cameraObject", "mainCamera", "Main Camera");
		main.tag = "MainCamera";
		main.gameObject.AddComponent<AudioSource>();
		main.transform.position = new Vector3(0f, 3f, 8f);
		main.transform.eulerAngles = new Vector3(10f, 180f, 0f);
		Camera gui = Add<Camera>(r, "guiCamera", "GuiCamera");
		gui.tag = "GuiCamera";
		gui.orthographic = true;
		gui.transform.position = new Vector3(0f, 100f, 0f);
		Add<mouseDown>(gui.gameObject, "guiInteraction");

		// The HUD under the GUI camera; its buttons sit at the top of the screen, where a touch starts no wheelie.
		Transform hud = gui.transform;
		Button<PauseButton>(hud, "pauseButton", new Vector3(6f, 4.5f, 5f));
		GameObject pauseMenu = Add<Transform>(hud, "pauseMenu").gameObject;
		Button<ResumeButton>(pauseMenu.transform, "resumeButton", new Vector3(-2f, 4.5f, 5f));
		Button<Menu>(pauseMenu.transform, "menuButton", new Vector3(2f, 4.5f, 5f));
		GameObject endGame = Add<Transform>(hud, "endGameUI").gameObject;
		Button<Menu>(endGame.transform, "askQuitButton", new Vector3(-6f, 4.5f, 5f)).ask = true;
		Transform score = Add<Transform>(hud, "inGameScoreObj");
		Text<PlayerVarTextDisplay>(score, "scoreDisplay").playerVariable = PlayerVariable.Score;
		Text<PlayerVarTextDisplay>(score, "coinPlayerVarTextDisplay").playerVariable = PlayerVariable.CoinAmount;
		Text<Countdown>(hud, "countDownObject").gameObject.AddComponent<spinningText>();
		Text<BonusText>(hud, "bonusText");
		Text<BonusText>(hud, "scoreAddText");
		Text<BonusText>(hud, "kudosText");
		Text<AchievementUI>(hud, "achievementUI").gameObject.AddComponent<UIScrollingElement>();
		Text<SubmittingScoreText>(hud, "scoreSubmitText").gameObject.AddComponent<UIScrollingElement>();
		named["itemButtons"] = Add<Transform>(hud, "HelmetButton").gameObject;
		// A story level's end screen: its award shows a coin for each star won.
		LevelEndAward award = Add<LevelEndAward>(Add<Transform>(hud, "levelPassedUI"), "levelEndAward");
		for (int i = 0; i < 3; i++) Add<MeshRenderer>(award.transform, "BonusObj" + i);
		Text<Gage>(Add<Transform>(r, "gageObject"), "gage");

		Add<Music>(r, "music").gameObject.AddComponent<AudioSource>();
		Add<AudioSource>(r, "AudioSource2").tag = "AudioSource2";
		Add<AudioSource>(r, "staticAudioSource").tag = "StaticAudioSource";

		WarningIcon warning = Add<WarningIcon>(r, "warningIcon");
		warning.lanes = new GameObject[3];
		for (int i = 0; i < 3; i++)
			(warning.lanes[i] = Add<MeshRenderer>(warning.transform, "lane" + i).gameObject).transform.position = new Vector3(3f - 3f * i, 0f, -20f);
		trafficDirector traffic = Add<trafficDirector>(r, "trafficDir");
		// The banner a story level ends at, some way after its last scenario.
		traffic.finishLine = Scenario("FinishLine", (new GameObject("FinishLine", typeof(MeshRenderer)), Vector3.zero));
		traffic.finishLineBuffer = 30f;
		// The cop's lights behind the bike: a cop bike that has been passed turns them on.
		Text<CopLights>(Add<Transform>(r, "copFollowObject"), "copLights").transform.parent.tag = "CopFollowObject";
		difficultyProgression diff = Add<difficultyProgression>(r, "diffProg");
		diff.gameObject.AddComponent<AudioSource>();
		diff.carEntries = new[] { Entry(Car("Sedan", CarName.Sedan)) };
		RoadStripGenerator road = Add<RoadStripGenerator>(r, "roadDir");
		road.stripLength = 100f;
		road.tunnelPrefab = Host.Prefab(new GameObject("Tunnel"));
		road.tunnelPrefab.AddComponent<RoadStrip>().isTunnel = true;
		GameObject strip = Strip();
		// The open road and the traffic stretch, each a short strip before a tunnel.
		road.sequences = new[] { Sequence(strip), Sequence(strip) };

		playerScript player = Add<playerScript>(r, "playerObject", "plyr", "player", "Player");
		player.tag = "Player";
		player.gameObject.layer = 10;
		named["tal"] = player.gameObject;
		player.gameObject.AddComponent<turnAndLean>();
		player.itemButtons = new[] { named["itemButtons"] };
		Add<Transform>(player.transform, "leftShoulder").position = new Vector3(4.5f, 0f, 0f);
		Add<Transform>(player.transform, "rightShoulder").position = new Vector3(-4.5f, 0f, 0f);
		Add<BoxCollider>(r, "sidewallCollisionLeft").transform.position = new Vector3(6f, 0.5f, 0f);
		Add<BoxCollider>(r, "sidewallCollisionRight").transform.position = new Vector3(-6f, 0.5f, 0f);

		foreach (Component c in laidOut.ToList()) Fill(c, 0);
		scene?.Invoke(game);
		root.SetActive(true);
	}

	static GameObject Strip()
	{
		GameObject strip = Host.Prefab(new GameObject("Strip"));
		strip.AddComponent<RoadStrip>();
		return strip;
	}

	static RoadSequence Sequence(GameObject strip)
	{
		return new RoadSequence { entries = new[] { new RoadSequenceEntry { stripPrefabs = new[] { strip }, count = 2 } } };
	}

	// A named scene object with its component; more names may point at the same object.
	static T Add<T>(Transform parent, params string[] names) where T : Component
	{
		GameObject go = new GameObject(names[names.Length - 1]);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return Add<T>(go, names);
	}

	static T Add<T>(GameObject go, params string[] names) where T : Component
	{
		foreach (string n in names) named[n] = go;
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		laidOut.Add(c);
		return c;
	}

	static T Text<T>(Transform parent, string name) where T : Component
	{
		T c = Add<T>(parent, name);
		Kit(c.gameObject);
		return c;
	}

	static T Button<T>(Transform parent, string name, Vector3 position) where T : Component
	{
		T c = Text<T>(parent, name);
		c.transform.localPosition = position;
		c.gameObject.AddComponent<BoxCollider>();
		return c;
	}

	// What a HUD or effect object carries besides its script: something to draw, text, and a sound source.
	static void Kit(GameObject go)
	{
		foreach (Type t in new[] { typeof(MeshRenderer), typeof(TextMesh), typeof(AudioSource), typeof(GUITexture) })
			if (go.GetComponent(t) == null) go.AddComponent(t);
	}

	// ---- filling the references ----

	// References the scene leaves empty: the touch focus found at run time, an optional message target, the
	// store's list view (the game scene has none) and the second end screen that would stand in for the first.
	static readonly HashSet<string> Unset = new HashSet<string> { "transitionInMessageTarget", "scrollView", "focus", "endGameUINoCash" };

	static void Fill(Component c, int depth)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.IsDefined(typeof(HideInInspector)) || Unset.Contains(f.Name) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
			if (f.GetValue(c) is Object o && o != null) continue;
			// A cached "_name" reference points at the object's own part.
			object value = !f.Name.StartsWith("_") ? Find(f.FieldType, f.Name, c.transform, depth)
				: typeof(Component).IsAssignableFrom(f.FieldType) ? c.GetComponent(f.FieldType) : null;
			if (value != null) f.SetValue(c, value);
		}
	}

	static object Find(Type type, string name, Transform parent, int depth)
	{
		if (named.TryGetValue(name, out GameObject go))
		{
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			if (typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) != null) return go.GetComponent(type);
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			Component[] only = laidOut.Where(type.IsInstanceOfType).ToArray();
			if (only.Length == 1) return only[0];
		}
		if (type == typeof(GameObject) || type == typeof(Transform) || (typeof(Component).IsAssignableFrom(type) && depth < 6))
		{
			GameObject child = new GameObject(name);
			if (name.EndsWith("Prefab")) Host.Prefab(child);
			else
			{
				child.transform.parent = parent;
				child.transform.localPosition = Vector3.zero;
			}
			named[name] = child;
			Kit(child);
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			Type concrete = type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Collider) ? typeof(BoxCollider) : type;
			if (concrete.IsAbstract) return null;
			Component made = child.GetComponent(concrete) ?? child.AddComponent(concrete);
			if (made is MonoBehaviour)
			{
				// As the editor does when a script is added to an object.
				made.GetType().GetMethod("Reset", Type.EmptyTypes)?.Invoke(made, null);
				Fill(made, depth + 1);
			}
			return made;
		}
		if (type == typeof(Texture2D)) return new Texture2D(4, 4);
		if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			return Activator.CreateInstance(type);
		return null;
	}
}
