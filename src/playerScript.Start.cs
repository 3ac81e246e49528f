/*
 * Sets up the player at the start of each run and holds the hand-written coroutine state machines
 * the player starts. Start fills a pool of floating texts, reads the game mode, captures the
 * camera field of view, spawns the player and then calls Restart. Restart clears per-run flags,
 * applies purchased upgrades through InitOwnedUpgrades, replaces the helmet and score handler, and
 * reloads persisted stats. Each nested Generator builds a fresh Enumerator that holds a
 * playerScript reference; its MoveNext switches on _state, running the default branch first, later
 * numbered states on later calls, and treating state 1 as finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

public partial class playerScript : MonoBehaviour
{
	/// <summary>
	/// Creates the helmet from the current bike settings and parks it, hidden, on the main camera
	/// at the world point that lines up with the first item button seen through the GUI camera.
	/// EquipHelmetEnumerator later moves it from there onto the head. With no helmet configured,
	/// only an error is logged and the helmet field is left as it was.
	/// </summary>
	public virtual void SpawnHelmet()
	{
		BikeSettings bikeSettings = BikeSettings.GetBikeSettings();
		if (bikeSettings.playerHelmet != null)
		{
			GameObject helmetObject = Loader.Instantiate(bikeSettings.playerHelmet, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 0f, 0f)) as GameObject;
			helmet = helmetObject.GetComponent<Helmet>();
			helmetTransform = helmet.transform;
			Camera camera = guiCamera.camera;
			// The button's world position is projected to the screen through the GUI camera, then
			// turned back into a world point through the main camera. This way the helmet appears
			// over the button even though the two cameras differ.
			Vector3 screenPosition = camera.WorldToScreenPoint(itemButtons[0].transform.position);
			Vector3 worldPosition = mainCamera.ScreenToWorldPoint(screenPosition);
			helmetTransform.position = worldPosition;
			helmetTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
			// Assigning parent after setting position keeps the world position, so from here on
			// the helmet travels with the camera.
			helmetTransform.parent = mainCamera.transform;
			helmet.helmetRenderer.enabled = false;
		}
		else
		{
			Debug.LogError("Helmet Object has not been specified in bike settings for " + bikeSettingsName + ". All characters must have a helmet!");
		}
	}

	/// <summary>
	/// Turns four purchased upgrade levels into gameplay values. Each value comes from a level read
	/// with a second argument of 5. For example, "UpMult" at level 3 gives a x3 bonus multiplier
	/// lasting 20 seconds, which StartBonusMultiplier uses. A level outside 0–5 leaves the
	/// multiplier, survival and points values unchanged from before.
	/// </summary>
	public virtual void InitOwnedUpgrades()
	{
		int upgradeLevel = AppStore.GetUpgradeLevel("UpMult", 5);
		if (upgradeLevel == 0 || upgradeLevel == 1)
		{
			bonusScoreMultiple = 2f;
			bonusScoreMultiplierDuration = 10f;
		}
		else if (upgradeLevel == 2)
		{
			bonusScoreMultiple = 2f;
			bonusScoreMultiplierDuration = 20f;
		}
		else if (upgradeLevel == 3)
		{
			bonusScoreMultiple = 3f;
			bonusScoreMultiplierDuration = 20f;
		}
		else if (upgradeLevel == 4)
		{
			bonusScoreMultiple = 3f;
			bonusScoreMultiplierDuration = 30f;
		}
		else if (upgradeLevel == 5)
		{
			bonusScoreMultiple = 4f;
			bonusScoreMultiplierDuration = 30f;
		}
		// The magnet only changes at levels 4 and 5; any other level, including out-of-range ones,
		// resets it to 1.
		int upgradeLevel2 = AppStore.GetUpgradeLevel("UpNewMag", 5);
		if (upgradeLevel2 == 4)
		{
			magnetMultiplier = 2f;
		}
		else if (upgradeLevel2 == 5)
		{
			magnetMultiplier = 3f;
		}
		else
		{
			magnetMultiplier = 1f;
		}
		// Across levels 0–5, survivalChance rises as 0, 8, 15, 22, 33, 50.
		int upgradeLevel3 = AppStore.GetUpgradeLevel("UpHelm", 5);
		if (upgradeLevel3 == 0)
		{
			survivalChance = 0;
		}
		else if (upgradeLevel3 == 1)
		{
			survivalChance = 8;
		}
		else if (upgradeLevel3 == 2)
		{
			survivalChance = 15;
		}
		else if (upgradeLevel3 == 3)
		{
			survivalChance = 22;
		}
		else if (upgradeLevel3 == 4)
		{
			survivalChance = 33;
		}
		else if (upgradeLevel3 == 5)
		{
			survivalChance = 50;
		}
		// carPassMultiplier is 1 at every level; only scoreForCoinAmount grows, from 0 up to 20.
		int upgradeLevel4 = AppStore.GetUpgradeLevel("UpPoint", 5);
		if (upgradeLevel4 == 0)
		{
			carPassMultiplier = 1;
			scoreForCoinAmount = 0;
		}
		else if (upgradeLevel4 == 1)
		{
			carPassMultiplier = 1;
			scoreForCoinAmount = 1;
		}
		else if (upgradeLevel4 == 2)
		{
			carPassMultiplier = 1;
			scoreForCoinAmount = 2;
		}
		else if (upgradeLevel4 == 3)
		{
			carPassMultiplier = 1;
			scoreForCoinAmount = 5;
		}
		else if (upgradeLevel4 == 4)
		{
			carPassMultiplier = 1;
			scoreForCoinAmount = 10;
		}
		else if (upgradeLevel4 == 5)
		{
			carPassMultiplier = 1;
			scoreForCoinAmount = 20;
		}
	}

	/// <summary>
	/// Resets all per-run state so a new run can start; Start calls it once, after SpawnPlayer. The
	/// order of steps matters. The bonus multiplier is ended before upgrades are reapplied. The old
	/// helmet is destroyed before SpawnHelmet makes a new one. The old score handler is passed to a
	/// delayed destroy before the field is replaced by a new one.
	/// </summary>
	public virtual void Restart()
	{
		isPlaying = true;
		PlayerSession.isPlayingGame = true;
		didShowAds = false;
		didUpdateStats = false;
		setTimeStamp = false;
		finishingWheelie = false;
		suspensionCrunching = false;
		cameraFollowStrength = 0f;
		cameraFollowVel = 0f;
		cameraFollowX = 0f;
		firstAidKitsNeeded = 1;
		// Passing true hides the multiplier UI without playing the end sound.
		EndBonusMultiplier(true);
		InitOwnedUpgrades();
		if (globalScoreHandler)
		{
			StartCoroutine(DelayedDestroyGlobalScoreHandler());
		}
		// Only Story mode loads the level index and its award thresholds.
		if (curGameMode == (int)GameMode.Story)
		{
			passedFinishline = false;
			curGameLevel = PlayerPrefs.GetInt("CurrentLevel");
			curStoryLevel = storyModeSettings.GetStoryLevel(curGameLevel);
			coneSoundSupression = 0;
			audioSource.loop = false;
			audioSource.volume = 1f;
			setSpeed = true;
			endingLevel = false;
			// When the story references check fails, calculateBonusAmount is false and the award
			// fields keep their earlier values.
			if (BikeSettings.CheckCurrentStoryModeReferences(curGameLevel))
			{
				curAwardAmount = 0;
				// The key joins the bike name and the level. For example, "CafeRacer" with level 3
				// gives "AwardsEarnedCafeRacer3". It reads 0 when the key is absent.
				curAwardAmount = PlayerPrefs.GetInt("AwardsEarned" + bikeSettingsName + curGameLevel, curAwardAmount);
				curAwardQualifyAmount1 = curStoryLevel.award1Value;
				curAwardQualifyAmount2 = curStoryLevel.award2Value;
				calculateBonusAmount = true;
			}
			else
			{
				calculateBonusAmount = false;
			}
		}
		pullOut = false;
		coinTotal = 0;
		coinRemainder = 0;
		coinPlayerVarTextDisplay.Restart();
		magnetIndicator.gameObject.SetActive(false);
		uiCoinCounter.Restart();
		helmetEquipped = false;
		continueDistance = false;
		scaleHairForHelmet = false;
		helmetAmount = AppStore.GetLocalItem("Helm01");
		coinSoundSupressionStamp = 0;
		doSlam = false;
		jumpFactor = 0;
		jumpSlam = false;
		carsSlammed = 0;
		cycleBack = false;
		inFrenzy = false;
		helicopterChase = false;
		nailDeathCounter = 0;
		// The existing helmet object is destroyed here; SpawnHelmet below replaces the reference.
		if (helmet)
		{
			UnityEngine.Object.Destroy(helmet.gameObject);
		}
		BikeSettings bikeSettings = BikeSettings.GetBikeSettings();
		// Item buttons are turned on for every character except AgentNikita. This matches
		// EquipHelmetEnumerator, which refuses helmets for that character. Nothing here turns them
		// off for Nikita.
		if (bikeSettings.character != CurrentCharacter.AgentNikita)
		{
			int i = 0;
			for (int length = itemButtons.Length; i < length; i++)
			{
				itemButtons[i].SetActive(true);
			}
		}
		SpawnHelmet();
		// A stored high score of 0 makes firstTimePlayingCurChar true below. That stops Update
		// from showing a new-high-score notice on this character's first run.
		charHighScore = PlayerPrefs.GetInt("CharHighScore_" + bikeSettingsName, 0);
		// Characters that cannot jump get zeroed jump counters. Megan-type jumpers reload their
		// totals from PlayerPrefs instead.
		if (!canJump)
		{
			meganJumpTotal = 0;
			meganSemisJumped = 0;
		}
		else if (jumpingCharacterType == JumpingCharacterType.Megan)
		{
			meganSemisJumped = PlayerPrefs.GetInt("MeganSemisJumped", 0);
			meganJumpTotal = PlayerPrefs.GetInt("MeganJumpTotal", 0);
		}
		roseAmount = 0;
		burgerAmount = 0;
		boosterPieceAmount = 0;
		inBackflip = false;
		// The 5k goal stays open only if it was never received and the possible flag is 1. Update
		// then watches for a score of 5000 while this is true.
		if (PlayerPrefs.GetInt("ReceivedScoreAchievement5k") == 0 && PlayerPrefs.GetInt("PossibleScore5kAchievement", 0) == 1)
		{
			possibleToMeet5kScoreAchievement = true;
		}
		else
		{
			possibleToMeet5kScoreAchievement = false;
		}
		if (CharIconSelector.give5kAchievement)
		{
			achievementUI.ShowAchievement("Score5kWith4Characters");
		}
		if (CharIconSelector.give10kAchievement)
		{
			achievementUI.ShowAchievement("Score10kWith6Characters");
		}
		// Update sets these to true once the matching score goal is reached during the run.
		set5kPref = false;
		set10kPref = false;
		if (PlayerPrefs.GetInt("ReceivedScoreAchievement10k", 0) == 0 && PlayerPrefs.GetInt("PossibleScore10kAchievement", 0) == 1)
		{
			possibleToMeet10kScoreAchievement = true;
		}
		else
		{
			possibleToMeet10kScoreAchievement = false;
		}
		if (bikeSettingsName == "CafeRacer")
		{
			riderIsJohnny = true;
		}
		else
		{
			riderIsJohnny = false;
		}
		totalGiftsThisCycle = 0;
		enemiesNeutralized = 0;
		if (charHighScore == 0)
		{
			firstTimePlayingCurChar = true;
		}
		else
		{
			firstTimePlayingCurChar = false;
		}
		setNewHighScore = false;
		gotGoodJump = false;
		pullOver = false;
		busted = false;
		continuing = false;
		// A fresh "Score Handler" object is made on every restart.
		GameObject scoreHandlerObject = new GameObject("Score Handler");
		globalScoreHandler = (GlobalScoreHandler)scoreHandlerObject.AddComponent(typeof(GlobalScoreHandler));
		gameStartTime = (int)GlobalState.time;
		longestWheelie = PlayerPrefs.GetFloat("LongestWheelie");
		bestJump = PlayerPrefs.GetInt("BestJump");
		totalCarsPassed = PlayerPrefs.GetInt("CarsPassed");
		chain10k = PlayerPrefs.GetInt("Chain10K");
		chain15k = PlayerPrefs.GetInt("Chain15K");
		chain20k = PlayerPrefs.GetInt("Chain20K");
		// The thresholds are checked one by one, so higher totals show every lower badge too. For
		// example, 16000 passes shows Pass500 through Pass15000, which is five calls.
		if (totalCarsPassed >= 500)
		{
			achievementUI.ShowAchievement("Pass500");
		}
		if (totalCarsPassed >= 1500)
		{
			achievementUI.ShowAchievement("Pass1500");
		}
		if (totalCarsPassed >= 5000)
		{
			achievementUI.ShowAchievement("Pass5000");
		}
		if (totalCarsPassed >= 10000)
		{
			achievementUI.ShowAchievement("Pass10000");
		}
		if (totalCarsPassed >= 15000)
		{
			achievementUI.ShowAchievement("Pass15000");
		}
		if (totalCarsPassed >= 20000)
		{
			achievementUI.ShowAchievement("Pass20000");
		}
		if (totalCarsPassed >= 30000)
		{
			achievementUI.ShowAchievement("Pass30000");
		}
		if (totalCarsPassed >= 40000)
		{
			achievementUI.ShowAchievement("Pass40000");
		}
		if (totalCarsPassed >= 50000)
		{
			achievementUI.ShowAchievement("Pass50000");
		}
		if (FacebookLaneSplitter.HasPostedToWall())
		{
			achievementUI.ShowAchievement("Facebook");
		}
		// The stored play count is bumped right away, but numPlays keeps the old value. DoTutorial
		// uses it, so the values 0–4 count as the first five plays.
		numPlays = PlayerPrefs.GetInt("NumPlays");
		PlayerPrefs.SetInt("NumPlays", numPlays + 1);
		longestPlaytime = PlayerPrefs.GetInt("LongestPlaytime");
		totalPlaytime = PlayerPrefs.GetInt("TotalPlaytime");
		lastPlaytime = PlayerPrefs.GetInt("LastPlaytime");
		averagePlaytime = PlayerPrefs.GetInt("AveragePlaytime");
		totalGamesPlayed = PlayerPrefs.GetInt("TotalGamesPlayed");
		averageScore = PlayerPrefs.GetInt("AverageScore");
		totalScore = PlayerPrefs.GetInt("TotalScore");
		hiScore = PlayerPrefs.GetInt("High Score");
		evadedCopsTotal = PlayerPrefs.GetInt("EvadedCops");
		bustedTotal = PlayerPrefs.GetInt("BustedByCops");
		// A default of 10000 stands for no recorded evade time.
		fastestEvadeTime = PlayerPrefs.GetFloat("FastestEvadeTime", 10000f);
		totalGifts = PlayerPrefs.GetInt("TotalGifts");
		enemiesNeutralizedTotal = PlayerPrefs.GetInt("EnemiesNeutralized");
		score = 0;
		longestWheelieDur = 0;
		distanceTraveled = 0;
		scenarioDistanceTraveled = 0;
		curJumpScore = 0;
		jumpStartDistance = 0;
		playTime = 0;
		laneSplits = 0;
		achv_test = false;
		achv_p10000 = false;
		achv_p15000 = false;
		achv_p20000 = false;
		achv_p30000 = false;
		achv_flattire = false;
		carsPassed = 0;
		brokeSlalom = false;
		kryptonSlide = false;
		playerHasWheelied = PlayerPrefs.GetInt("PlayerHasWheelied_" + bikeSettingsName, 0);
		StartCoroutine(DoTutorial());
		InitCamera();
		endGameUI.SetActive(false);
		if (levelPassedUI)
		{
			levelPassedUI.SetActive(false);
		}
		if (DailyTrial.IsTrialActive(bikeSettingsName))
		{
			DailyTrial.OnTrialPlay();
		}
		// The tunnel colour is reset to 0 and applied now, so no tint is left over from the last
		// run.
		tunnelColorLerp = 0;
		tunnelColorLerpTarget = 0;
		ApplyTimeOfDayColor(tunnelColorLerp);
	}

	/// <summary>
	/// Resets the camera offset and field of view, and makes fresh shake and zoom states. camFov
	/// must be captured first, as Start does just before its own call.
	/// </summary>
	public virtual void InitCamera()
	{
		cameraTransform.localPosition = Vector3.zero;
		mainCamera.fieldOfView = camFov;
		shake = new CameraShakeState();
		zoom = new CameraZoomState();
		constantShake = new CameraShakeParams();
		curZoomValue = 0f;
	}

	/// <summary>
	/// tutorialNum works as a token. Every call bumps it, and a tutorial started by an earlier
	/// Restart sees a different number after its wait, so it does nothing. The wait is 36 seconds
	/// for the first five plays and 8 seconds after that. The hint then waits for any boost to end.
	/// </summary>
	public virtual IEnumerator DoTutorial()
	{
		tutorialNum++;
		int thisTutorialNum = tutorialNum;
		if (numPlays < 5)
		{
			yield return new WaitForSeconds(36f);
		}
		else
		{
			yield return new WaitForSeconds(8f);
		}
		if (playerHasWheelied == 0 && isAlive && tutorialNum == thisTutorialNum && !witchIsActive)
		{
			while (boostState == BoostState.Boosting)
			{
				yield return null;
			}
			Kudos(0f, tutorialText);
		}
	}

	/// <summary>
	/// Runs once per scene. Set-up order matters: camFov before InitCamera, then SpawnPlayer before
	/// Restart. The countdown is told whether the mode is not Survival. The slam effect's starting
	/// local position is cached so the jump and slam logic can put it back after moving it.
	/// </summary>
	public virtual void Start()
	{
		// A fixed pool of 20 texts, all parented to the camera, which GetFloatingText hands out in
		// turn.
		floatingTextPool = new FloatingText3D[20];
		int i = 0;
		for (int length = floatingTextPool.Length; i < length; i++)
		{
			FloatingText3D floatingText3D = Loader.Instantiate(floatingText) as FloatingText3D;
			floatingTextPool[i] = floatingText3D;
			floatingText3D.transform.parent = cameraTransform;
		}
		// With no stored mode, Survival is used; only Survival scores by distance in Update.
		curGameMode = PlayerPrefs.GetInt("GameMode", (int)GameMode.Survival);
		if (curGameMode == (int)GameMode.Survival)
		{
			distanceBasedScore = true;
		}
		else
		{
			distanceBasedScore = false;
		}
		GlobalState.GetInstance().timeOfDay.RandomizeCycleOffset();
		StartCoroutine(TouchFloatingTextPool());
		camFov = mainCamera.fieldOfView;
		InitCamera();
		canJump = false;
		kryptonStatus = KryptonStatus.Krypton;
		SpawnPlayer();
		Restart();
		if (curGameMode == (int)GameMode.Survival)
		{
			countDownObject.StartCountdown(false);
		}
		else
		{
			countDownObject.StartCountdown(true);
		}
		witchIsActive = false;
		witchFlying = false;
		slamEffectCachedPos = slamEffect.transform.localPosition;
	}

	/// <summary>
	/// Wraps the generator so it can be passed to StartCoroutine.
	/// </summary>
	public IEnumerator PlayerDeath(GameObject other, bool bustedDeath)
	{
		return new PlayerDeathGenerator(other, bustedDeath, this).GetEnumerator();
	}

	public IEnumerator GotBusted()
	{
		return new GotBustedGenerator(this).GetEnumerator();
	}

	public IEnumerator PickedUpPumpkin()
	{
		return new StartWitchGenerator(this).GetEnumerator();
	}

	/// <summary>
	/// Shows kudos text after a delay. The first MoveNext yields WaitForSeconds(delay) and moves to
	/// state 2. The next call shows the text at the given scale only if the player is still alive,
	/// then finishes either way.
	/// </summary>
	[Serializable]
	internal sealed class DelayedKudosGenerator : GenericGenerator<WaitForSeconds>
	{
		internal float delay;

		internal string text;

		internal float scale;

		internal playerScript player;

		public DelayedKudosGenerator(float delay, string text, float scale, playerScript player)
		{
			this.delay = delay;
			this.text = text;
			this.scale = scale;
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new DelayedKudosEnumerator(delay, text, scale, player);
		}

		[Serializable]
		internal sealed class DelayedKudosEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal float delay;

			internal string text;

			internal float scale;

			internal playerScript player;

			public DelayedKudosEnumerator(float delay, string text, float scale, playerScript player)
			{
				this.delay = delay;
				this.text = text;
				this.scale = scale;
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (player.isAlive)
					{
						player.kudosText.AdjustTextScale(scale);
						player.kudosText.StartBonus(text, null, false, 0f);
						YieldDefault(1);
					}
					return false;
				default:
					return Yield(2, new WaitForSeconds(delay));
				}
			}
		}
	}

	/// <summary>
	/// Puts a helmet on the rider. It ends at once if a helmet is already on, if the character is
	/// AgentNikita, or if one "Helm01" item cannot be used up. Otherwise the helmet is re-parented
	/// to the head bone, keeping its world position, which is still over the item button. It then
	/// slides toward the head one frame at a time. On arrival the pop sound plays and
	/// PlaceHelmetOnHead runs.
	/// </summary>
	[Serializable]
	internal sealed class EquipHelmetGenerator : GenericGenerator<object>
	{
		internal playerScript player;

		public EquipHelmetGenerator(playerScript player)
		{
			this.player = player;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new EquipHelmetEnumerator(player);
		}

		[Serializable]
		internal sealed class EquipHelmetEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal BikeSettings bikeSettings;

			internal int helmetsUsed;

			internal playerScript player;

			public EquipHelmetEnumerator(playerScript player)
			{
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					if (player.helmetEquipped)
					{
						return false;
					}
					bikeSettings = BikeSettings.GetBikeSettings();
					if (bikeSettings.character == CurrentCharacter.AgentNikita)
					{
						return false;
					}
					// The item is used up before any visible change, so a failed attempt changes
					// nothing.
					if (!AppStore.ConsumeLocalItem("Helm01", 1))
					{
						return false;
					}
					player.helmetEquipped = true;
					helmetsUsed = 1;
					player.helmetTransform.parent = player.headFinder.headBone;
					player.helmet.helmetRenderer.enabled = true;
					break;
				}
				// Moves at 30 units per second scaled by deltaTime. It yields in state 2 each
				// frame until the local position is exactly zero.
				if (player.helmetTransform.localPosition != Vector3.zero)
				{
					player.helmetTransform.localPosition = Vector3.MoveTowards(player.helmetTransform.localPosition, Vector3.zero, GlobalState.deltaTime * 30f);
					return YieldDefault(2);
				}
				player.audioSource.PlayOneShot(player.helmetPopSound);
				player.PlaceHelmetOnHead();
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Counts rocket parts; four are needed for a boost. For example, a third part sets the meter
	/// to 3 of 4 and stops. A fourth part sets the meter to 4 of 4, resets the count to 0, freezes
	/// the game for 1.75 seconds with voice and sound changes, waits the same time, then starts a 5
	/// second boost in state 2.
	/// </summary>
	[Serializable]
	internal sealed class RocketPartPickupGenerator : GenericGenerator<WaitForSeconds>
	{
		internal Vector3 pickupPos;

		internal playerScript player;

		public RocketPartPickupGenerator(Vector3 pickupPos, playerScript player)
		{
			this.pickupPos = pickupPos;
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new RocketPartPickupEnumerator(pickupPos, player);
		}

		[Serializable]
		internal sealed class RocketPartPickupEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int piecesNeeded;

			internal Vector3 pickupPos;

			internal playerScript player;

			public RocketPartPickupEnumerator(Vector3 pickupPos, playerScript player)
			{
				this.pickupPos = pickupPos;
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					player.StartBoost(5f);
					YieldDefault(1);
					return false;
				default:
					player.boosterPieceAmount = player.boosterPieceAmount + 1;
					piecesNeeded = 4;
					player.StartCoroutine(player.RocketPartPickupFX(pickupPos));
					// The first part of a set clears the meter to 0 of 4 before it is set to 1.
					if (player.boosterPieceAmount == 1)
					{
						player.SetBonusMeterValue(0f, 0f, 4f, false);
					}
					player.SetBonusMeterValue(player.boosterPieceAmount, 0f, piecesNeeded, true);
					player.audioSource.PlayOneShot(player.rocketPickupSound);
					if (player.boosterPieceAmount < piecesNeeded)
					{
						YieldDefault(1);
						return false;
					}
					player.boosterPieceAmount = 0;
					player.globalState.FreezeGame(1.75f);
					player.StartCoroutine(player.bikeState.PlayVoiceDialog(VocalSampleType.RocketBoost));
					player.bikeState.StopAllSound();
					return Yield(2, new WaitForSeconds(1.75f));
				}
			}
		}
	}

	/// <summary>
	/// Plays the Krypton nail voice or the popped-tire sound and sets nailDeath. After 0.1 seconds
	/// it starts PlayerDeath with no collider object and not busted, and shows the FlatTire
	/// achievement.
	/// </summary>
	[Serializable]
	internal sealed class NailDeathGenerator : GenericGenerator<WaitForSeconds>
	{
		internal playerScript player;

		public NailDeathGenerator(playerScript player)
		{
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new NailDeathEnumerator(player);
		}

		[Serializable]
		internal sealed class NailDeathEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal playerScript player;

			public NailDeathEnumerator(playerScript player)
			{
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					player.StartCoroutine(player.PlayerDeath(null, false));
					player.achievementUI.ShowAchievement("FlatTire");
					YieldDefault(1);
					return false;
				default:
					if (player.jumpingCharacterType == JumpingCharacterType.Krypton)
					{
						player.StartCoroutine(player.bikeState.PlayVoiceDialog(VocalSampleType.NailDeathVocals));
					}
					else
					{
						player.audioSource.PlayOneShot(player.poppedTire);
					}
					player.nailDeath = true;
					return Yield(2, new WaitForSeconds(0.1f));
				}
			}
		}
	}

	/// <summary>
	/// Runs the busted sequence after a 2 second wait, and ends early if busted was cleared
	/// meanwhile. Without the witch it plays the Busted animation and turns the bike FX off. With
	/// the witch it flies the rider toward a fixed point. Both paths end in AfterBusted.
	/// </summary>
	[Serializable]
	internal sealed class BustedGenerator : GenericGenerator<WaitForSeconds>
	{
		internal playerScript player;

		public BustedGenerator(playerScript player)
		{
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new BustedEnumerator(player);
		}

		[Serializable]
		internal sealed class BustedEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal Vector3 witchTarget;

			internal Vector3 startPosition;

			internal Vector3 startForward;

			internal Vector3 flyDirection;

			internal float flySpeed;

			internal playerScript player;

			public BustedEnumerator(playerScript player)
			{
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (!player.busted)
					{
						return false;
					}
					if (!player.witchIsActive)
					{
						player.riderAnimations.CrossFade("Busted");
						player.SetBikeFX(BikeFXState.Off, BikeFXState.Off, BikeFXState.Off);
						return AfterBusted();
					}
					player.witchFlying = true;
					// Random.Range with ints leaves out the upper bound, so one of the first four
					// cackles (indices 0–3) is picked.
					player.audioSource.PlayOneShot(player.cackleSounds[UnityEngine.Random.Range(0, 4)]);
					witchTarget = new Vector3(4.5f, 13f, -5f);
					startPosition = player._transform.position;
					startForward = player._transform.forward;
					flyDirection = (witchTarget - startPosition).normalized;
					player.cameraFollowStrength = 0f;
					flySpeed = 0f;
					return FlyAway();
				case 3:
					return FlyAway();
				case 4:
					player.StartCoroutine(player.bikeState.PlayVoiceDialog(VocalSampleType.PulledOver));
					YieldDefault(1);
					return false;
				default:
					return Yield(2, new WaitForSeconds(2f));
				}
			}

			/// <summary>
			/// Runs once per frame while busted. flySpeed grows by 0.3 times deltaTime and is added
			/// to the position unscaled, so the flight speeds up. At 60 fps, after one second the
			/// rider moves about 0.3 units per frame.
			/// </summary>
			private bool FlyAway()
			{
				if (player.busted)
				{
					player._transform.position = player._transform.position + flyDirection * flySpeed;
					flySpeed += GlobalState.deltaTime * 0.3f;
					return YieldDefault(3);
				}
				return AfterBusted();
			}

			/// <summary>
			/// Jump-capable characters that have not made a good jump stop here. Everyone else
			/// waits 1 second, then state 4 plays the PulledOver voice.
			/// </summary>
			private bool AfterBusted()
			{
				if (!player.gotGoodJump && player.canJump)
				{
					YieldDefault(1);
					return false;
				}
				return Yield(4, new WaitForSeconds(1f));
			}
		}
	}

	/// <summary>
	/// Zooms the camera to val and, after duration, back to 0. The bounceZoomIdx token stops an
	/// older bounce from undoing a newer one. For example, a first call sets the index to 1 and a
	/// second sets it to 2, so when the first wakes it skips its reset.
	/// </summary>
	[Serializable]
	internal sealed class BounceZoomGenerator : GenericGenerator<WaitForSeconds>
	{
		internal float val;

		internal float duration;

		internal playerScript player;

		public BounceZoomGenerator(float val, float duration, playerScript player)
		{
			this.val = val;
			this.duration = duration;
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new BounceZoomEnumerator(val, duration, player);
		}

		[Serializable]
		internal sealed class BounceZoomEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int zoomIdx;

			internal float val;

			internal float duration;

			internal playerScript player;

			public BounceZoomEnumerator(float val, float duration, playerScript player)
			{
				this.val = val;
				this.duration = duration;
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (player.bounceZoomIdx == zoomIdx)
					{
						player.CameraZoom(0f, duration);
						YieldDefault(1);
					}
					return false;
				default:
					player.bounceZoomIdx = player.bounceZoomIdx + 1;
					zoomIdx = player.bounceZoomIdx;
					player.CameraZoom(val, duration);
					return Yield(2, new WaitForSeconds(duration));
				}
			}
		}
	}

	/// <summary>
	/// Zooms to val, waits duration, then zooms to val2. It has no token, so overlapping calls all
	/// apply.
	/// </summary>
	[Serializable]
	internal sealed class ZoomSequenceGenerator : GenericGenerator<WaitForSeconds>
	{
		internal float val;

		internal float val2;

		internal float duration;

		internal playerScript player;

		public ZoomSequenceGenerator(float val, float val2, float duration, playerScript player)
		{
			this.val = val;
			this.val2 = val2;
			this.duration = duration;
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ZoomSequenceEnumerator(val, val2, duration, player);
		}

		[Serializable]
		internal sealed class ZoomSequenceEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal float val;

			internal float val2;

			internal float duration;

			internal playerScript player;

			public ZoomSequenceEnumerator(float val, float val2, float duration, playerScript player)
			{
				this.val = val;
				this.val2 = val2;
				this.duration = duration;
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					player.CameraZoom(val2, duration);
					YieldDefault(1);
					return false;
				default:
					player.CameraZoom(val, duration);
					return Yield(2, new WaitForSeconds(duration));
				}
			}
		}
	}

	/// <summary>
	/// Starts witch mode after a pumpkin pickup. It ends at once if the witch is not allowed or is
	/// already active. Otherwise thunder plays and, 0.4 seconds later, if still alive, cars are
	/// hidden and WickedWitch temporary settings are set. The player is respawned at playerSpeed
	/// with witch screech sounds and survival difficulty levels.
	/// </summary>
	[Serializable]
	internal sealed class StartWitchGenerator : GenericGenerator<WaitForSeconds>
	{
		internal playerScript player;

		public StartWitchGenerator(playerScript player)
		{
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new StartWitchEnumerator(player);
		}

		[Serializable]
		internal sealed class StartWitchEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int laughIdx;

			internal playerScript player;

			public StartWitchEnumerator(playerScript player)
			{
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (player.isAlive)
					{
						player.StopConstantShake();
						player.globalState.trafficDir.HideAllCars();
						player.witchIsActive = true;
						BikeSettings.SetTempBikeSettings("WickedWitch");
						laughIdx = UnityEngine.Random.Range(0, player.witchLaughSounds.Length);
						player.audioSource.PlayOneShot(player.witchLaughSounds[laughIdx]);
						player.curPlayerSpeed = player.playerSpeed;
						player.SpawnPlayer();
						player.tal.SetWitchScreechSound();
						player.globalState.diffProg.SetSurvivalModeLevels();
					}
					YieldDefault(1);
					return false;
				default:
					if (!player.allowWitch)
					{
						return false;
					}
					if (player.witchIsActive)
					{
						return false;
					}
					player.audioSource.PlayOneShot(player.thunderSound);
					return Yield(2, new WaitForSeconds(0.4f));
				}
			}
		}
	}

	/// <summary>
	/// Ends witch mode. witchEndTime is set to playTime plus 1000 before the wait, even if the
	/// player dies in the meantime. After thunder and 0.4 seconds, a living player gets temporary
	/// settings set to string.Empty, a laugh, a respawn with the normal screech, and witchIsActive
	/// cleared.
	/// </summary>
	[Serializable]
	internal sealed class EndWitchGenerator : GenericGenerator<WaitForSeconds>
	{
		internal playerScript player;

		public EndWitchGenerator(playerScript player)
		{
			this.player = player;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new EndWitchEnumerator(player);
		}

		[Serializable]
		internal sealed class EndWitchEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int laughIdx;

			internal playerScript player;

			public EndWitchEnumerator(playerScript player)
			{
				this.player = player;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (player.isAlive)
					{
						BikeSettings.SetTempBikeSettings(string.Empty);
						laughIdx = UnityEngine.Random.Range(0, player.witchLaughSounds.Length);
						player.audioSource.PlayOneShot(player.witchLaughSounds[laughIdx]);
						player.curPlayerSpeed = player.playerSpeed;
						player.SpawnPlayer();
						player.tal.SetNormalScreechSound();
						player.witchIsActive = false;
					}
					YieldDefault(1);
					return false;
				default:
					player.witchEndTime = player.playTime + 1000;
					player.audioSource.PlayOneShot(player.thunderSound);
					return Yield(2, new WaitForSeconds(0.4f));
				}
			}
		}
	}

	[Serializable]
	internal sealed partial class GotBustedGenerator : GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// Set by GotBusted, which returns this generator's enumerator.
		/// </summary>
		internal playerScript player;

		public GotBustedGenerator(playerScript player)
		{
			this.player = player;
		}
	}
}
