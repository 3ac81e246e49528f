/*
 * Spawns and steers traffic, pickups, coin patterns and scripted scenarios on a three-lane road,
 * all driven by the player's travelled distance. Each frame, Update runs the magnet fade, advances
 * the scenario state machine in UpdateScenario, feeds random coin patterns, and calls
 * TrySpawnNextCar once distanceTraveled reaches nextSpawnDist. Restart must run before play: it
 * reads bike settings and upgrades, builds the scenario tables through FillScenarios, rebuilds
 * gift pools and resets the flags. SetupCars fills each CarType pool, and UpdateProbabilities
 * builds the cumulative chances that PickRandomCar reads. Every spawn goes through SpawnCar, which
 * places the object at carSpawnZ shifted by how late it is and records the car in frontCars for
 * the lane checks in LaneIsBlocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class trafficDirector : MonoBehaviour
{
	public GlobalState globalState;
	/// <summary>
	/// World Z where an object appears when it spawns exactly on time. Cars travel toward +Z, and
	/// UpdateFrontCars drops them from frontCars once they reach Z 0.
	/// </summary>
	public float carSpawnZ = -36f;
	private int totalSum;
	/// <summary>
	/// Player distance at which the next random car is tried. TrySpawnNextCar also passes it as the
	/// intended spawn distance, so a late spawn is shifted forward in Z. Many aborts set it to the
	/// current distance so the spawn is retried on the next frame.
	/// </summary>
	private float nextSpawnDist = 120.0f;
	/// <summary>
	/// Distance gate for SpawnRandomCoins. Between pattern items it holds distance plus spacing;
	/// after a pattern ends it holds a random end buffer.
	/// </summary>
	private float nextCoinSpawnDist = 300.0f;
	public CoinScenarios coinFrenzyScenarios;
	public CoinScenarios coinScenarios;
	/// <summary>
	/// Fixed-size pool built in Awake. SpawnCoinEffect reuses the first inactive entry, and entries
	/// come back only when something deactivates them.
	/// </summary>
	private GameObject[] coinEffectPool;
	public int coinPoolSize = 10;
	public GameObject coinEffect;
	public Material coinEffectMaterialSmall;
	public Material coinEffectMaterialMedium;
	public Material coinEffectMaterialLarge;
	/// <summary>
	/// X position for lane indexes 0, 1 and 2, read through the Vector3 indexer. Lane 0 is +3,
	/// which matches CalculateLaneIndexAndOffset.
	/// </summary>
	public Vector3 lanePositions = new Vector3(3, 0, -3);
	/// <summary>
	/// Speed for each lane index. Random cars use it, and so do scenario items that have
	/// useLaneSpeed set.
	/// </summary>
	public Vector3 laneSpeeds = new Vector3(6, 8, 10);
	public playerScript playerObject;
	/// <summary>
	/// Minimum and maximum random distance between random cars. IsHeavyTraffic treats a maximum
	/// above 30 as heavy.
	/// </summary>
	[HideInInspector]public Vector2 carFrequencyRange = new Vector2(10, 30);
	/// <summary>
	/// The most recently spawned car in each lane. SpawnCar sets it, UpdateFrontCars clears it, and
	/// LaneIsBlocked measures new spawns against it.
	/// </summary>
	[HideInInspector]public carBehavior[] frontCars;
	public WarningIcon warningIcon;
	public difficultyProgression dp;
	private bool inTunnel;
	public bool noCarsInTunnel = false;
	public float lastSpawnTime;
	public GameObject copLights;
	public CopLights copLightsScript;
	public ScenarioDef finishLine;
	public float finishLineBuffer;
	public RoadStripGenerator rsg;
	public GameObject tutorialThumbs;
	[HideInInspector]public GiftType[] curGifts;
	public bool isMagnetized;

	/// <summary>
	/// Index of the next entry in scenarioSetups, which is sorted by startDist. SetNextScenario
	/// advances it, and LoopbackScenarios or a coin frenzy can move it.
	/// </summary>
	private int scenarioNumber;
	private ScenarioSetup curScenarioSetup;
	private ScenarioDef curScenario;
	/// <summary>
	/// scenarioDistanceTraveled value at which the pending scenario shows its warning or starts.
	/// </summary>
	private float curScenarioDist;
	private bool checkScenarioEnd;
	private string curScenarioPick;
	[HideInInspector]public CarType[] carTypes;
	private CarType coinCarType;
	/// <summary>
	/// In story mode it holds the level scenarios with finishLine in the last slot. In survival
	/// mode it holds the level, coin and frenzy scenarios in that order.
	/// </summary>
	private ScenarioDef[] scenarios;
	/// <summary>
	/// After FillScenarios, scenarioSetups holds the non-frenzy setups in startDist order, and
	/// frenzySetups holds the frenzy ones; only frenzySetups[0] is ever used.
	/// </summary>
	private ScenarioSetup[] scenarioSetups, frenzySetups;
	private BikeSettings bikeSettings;
	private float endDistance;
	/// <summary>
	/// Set as a side effect by CalculateLaneIndexAndOffset, and read by the caller straight after
	/// the call.
	/// </summary>
	private float curLaneOffset;
	private bool spawnedFirstCar;
	/// <summary>
	/// These three track scenario spacing. ExecuteScenario compares how far lastObjSpawned has
	/// moved since spawning with the gap between the next item's spawnDistance and lastSpawnDist.
	/// </summary>
	private GameObject lastObjSpawned;
	private float lastObjSpawnedZ;
	private float lastSpawnDist;
	private bool startedWarning;
	private int curLevel;
	[HideInInspector]public bool evadingCop;
	private float copEvadeTime;
	private bool setupCars;
	private bool noRandomCars = false;
	private bool setNextDifficulty;
	private int totalScenariosSpawned;
	private bool slalomScenarioItems = false;
	private ScenarioSlalomType scenarioSlalomType = ScenarioSlalomType.None;
	private StoryLevelSettings curStoryLevel;
	
	private int curGameMode;
	private bool changeSceneNext;

	/// <summary>
	/// Current step of the UpdateScenario state machine. Hold stops all scenario work until
	/// something sets another state.
	/// </summary>
	private ScenarioStates scenarioState;
	private bool scenarioActive;
	private float playerDistStamp;
	private bool checkScenarioDist;
	private bool startStripBasedScenarios;
	private float scenarioWarningStamp;
	private bool scenarioHasOffset;
	private float offsetValue;
	private float spawnOffset;
	/// <summary>
	/// How far past the warning stamp the player must travel before a warned scenario starts.
	/// </summary>
	private float laneWarningDistance = 100;
	private bool wasExecutingScenario;
	[HideInInspector]public CurrentCharacter curCharacter;
	[HideInInspector]public bool trickZoneActive;
	/// <summary>
	/// Counts middle-lane rolls while the trick zone is active. Only every sixth such roll is
	/// allowed to spawn.
	/// </summary>
	private int laneThinner;
	[HideInInspector]public bool inCoinFrenzy;
	[HideInInspector]public CoinValue nextCoinValue;
	/// <summary>
	/// Counts coin rows at distinct distances. Its value modulo 6 picks the column in
	/// coinGroupsForLevel.
	/// </summary>
	private uint coinValueTracker;
	private int coinUpgradeLevel;
	[HideInInspector]public bool spawnedMagnet, spawnedFrenzy, spawnedMultiplier;
	private float magnetDuration = 15f;
	public float magnetFadeStartTime;
	public AudioSource magnetAudio;
	public GameObject magnetFlare;
	public Renderer magnetFlareRend;
	private float magnetStartAlpha;
	private bool magnetSetFadeTimestamp;
	private float magnetFadeTimestamp;
	private static float C;
	/// <summary>
	/// Indexed as [coinUpgradeLevel][row][coinValueTracker % 6], and each entry is cast to
	/// CoinValue. There are six tables, one for each upgrade level from 0 to 5. Each row has six
	/// entries, and rows further down give higher values.
	/// </summary>
	private static int[][][] coinGroupsForLevel = new int[][][] {
		// LEVEL 0
		new int[][] {
			new int[] { 0, 0, 0, 0, 0, 0 }
		},
		// LEVEL 1
		new int[][] {
			new int[] { 0, 0, 0, 0, 0, 0 },
			new int[] { 0, 0, 0, 0, 0, 0 },
			new int[] { 0, 0, 0, 1, 0, 0 },
			new int[] { 0, 0, 0, 1, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 1 },
			new int[] { 1, 0, 1, 0, 1, 0 },
			new int[] { 0, 0, 1, 1, 1, 1 },
			new int[] { 0, 0, 1, 1, 1, 1 },
			new int[] { 0, 1, 1, 1, 1, 1 },
			new int[] { 0, 1, 1, 1, 1, 1 },
			new int[] { 1, 1, 1, 1, 1, 1 }
		},
		// LEVEL 2
		new int[][] {
			new int[] { 0, 0, 0, 0, 0, 0 },
			new int[] { 0, 0, 0, 0, 0, 0 },
			new int[] { 0, 0, 0, 1, 0, 0 },
			new int[] { 0, 0, 0, 1, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 1 },
			new int[] { 1, 0, 1, 0, 1, 0 },
			new int[] { 0, 0, 1, 1, 1, 2 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 2, 2, 2, 2 },
			new int[] { 1, 2, 2, 2, 2, 2 },
			new int[] { 2, 2, 2, 2, 2, 2 }
		},
		// LEVEL 3
		new int[][] {
			new int[] { 0, 0, 0, 0, 0, 0 },
			new int[] { 0, 0, 0, 0, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 1 },
			new int[] { 1, 0, 1, 0, 1, 0 },
			new int[] { 0, 0, 1, 1, 1, 2 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 2, 2, 2, 2 },
			new int[] { 1, 2, 2, 2, 2, 2 },
			new int[] { 2, 2, 2, 2, 2, 2 }
		},
		// LEVEL 4
		new int[][] {
			new int[] { 0, 0, 0, 0, 0, 0 },
			new int[] { 0, 0, 0, 0, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 1 },
			new int[] { 1, 0, 2, 0, 1, 0 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 2, 2, 2, 2 },
			new int[] { 1, 2, 2, 2, 2, 2 },
			new int[] { 2, 2, 2, 2, 2, 2 }
		},
		// LEVEL 5
		new int[][] {
			new int[] { 0, 0, 0, 0, 0, 0 },
			new int[] { 0, 0, 0, 0, 1, 0 },
			new int[] { 0, 0, 0, 1, 1, 1 },
			new int[] { 1, 0, 2, 0, 1, 0 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 0, 1, 1, 2, 2 },
			new int[] { 0, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 1, 2, 2, 2 },
			new int[] { 1, 1, 2, 2, 2, 2 },
			new int[] { 1, 2, 2, 2, 2, 2 },
			new int[] { 2, 2, 2, 2, 2, 2 }
		}
	};
	/// <summary>
	/// Sentinel position. A pattern entry equal to N spawns nothing but still uses up a spacing
	/// step, so the single-entry pattern acts as a pause.
	/// </summary>
	private static float N = 1000;
	/// <summary>
	/// Lateral offsets from the middle lane's centre used by the coin patterns.
	/// </summary>
	private static float L = -1.5f;
	private static float R =  1.5f;

	/// <summary>
	/// Coin patterns. SpawnRandomCoins picks one by weight, using each entry's chance field, and
	/// walks through its positions one at a time.
	/// </summary>
	private static RandomCoinScenario[] randomCoinScenarios = new RandomCoinScenario[] {
		new RandomCoinScenario(new float[] { N }, 200, 00, 300, 500),
		new RandomCoinScenario(new float[] { L,L,L,R,R,R,L,L,L,R,R,R }, 50, 20, 150, 400),
		new RandomCoinScenario(new float[] { R,R,R,L,L,L,R,R,R,L,L,L }, 50, 20, 150, 400),
		new RandomCoinScenario(new float[] { R,R,R,R,R,R,R,R,R,R,R,R }, 50, 20, 150, 400),
		new RandomCoinScenario(new float[] { L,L,L,L,L,L,L,L,L,L,L,L }, 50, 20, 150, 400),
		new RandomCoinScenario(new float[] { L,L,L,R,R,R,L,L,L,R,R,R }, 50, 10, 150, 400),
		new RandomCoinScenario(new float[] { R,R,R,L,L,L,R,R,R,L,L,L }, 50, 10, 150, 400),
		new RandomCoinScenario(new float[] { R,R,R,R,R,R,R,R,R,R,R,R }, 50, 10, 150, 400),
		new RandomCoinScenario(new float[] { L,L,L,L,L,L,L,L,L,L,L,L }, 50, 10, 150, 400)
	};
	/// <summary>
	/// Null means no pattern is running, so SpawnRandomCoins picks a new one on its next call.
	/// </summary>
	private RandomCoinScenario curRandomCoinScenario;
	private int randomCoinScenarioIndex;
	public bool skipScenarios;
	
	/// <summary>
	/// Stops new scenarios from progressing, then tells every active pooled car to part. Objects
	/// that scenarios instantiated outside the pools are not visited.
	/// </summary>
	public virtual void PartTraffic()
	{
	  // Disable car movement
	  PauseScenarios();
	
  	// Set parted state for each type of car
	  foreach (CarType carType in carTypes) {
  	  // Reads each CarType pool, so SetupCars must have created the pools first.
  	  for (int i = 0; i < carType.pool.Length; i++) {
    	  if(carType.pool[i].activeInHierarchy) {
        	carBehavior carb = carType.pool[i].GetComponent(typeof(carBehavior)) as carBehavior;
          if (carb != null) {
            carb.PartTraffic();
          }
        }
      }
    }
	}

	/// <summary>
	/// Any state other than PrepareScenario counts as a scenario in progress; that includes Hold
	/// and FinishScenario.
	/// </summary>
	public virtual void PauseScenarios() {
	  if (scenarioState != ScenarioStates.PrepareScenario) {
	    wasExecutingScenario = true;
	  } else {
	    wasExecutingScenario = false;
	  }
	  scenarioState = ScenarioStates.Hold;
	}

	/// <summary>
	/// A scenario that was in progress is dropped and the next one is chosen. A scenario that was
	/// only pending goes back to PrepareScenario and keeps its warning distance.
	/// </summary>
	public virtual void ContinueScenarios() {
	  if (wasExecutingScenario) {
	    SetNextScenario(false);
	  } else {
	    scenarioState = ScenarioStates.PrepareScenario;
	  }
	}

	/// <summary>
	/// Passing true stores true in noRandomCars, which stops Update from calling TrySpawnNextCar.
	/// </summary>
	public virtual void SetRandomCars(bool active) { noRandomCars = active; }
    /// <summary>
    /// Per-run reset. It depends on curGameMode, which Start reads, and on carTypes. It rebuilds
    /// the scenario tables and gift pools, then clears spawn distances, magnet state and per-type
    /// spawn stats.
    /// </summary>
    public virtual void Restart() {
	  bikeSettings = BikeSettings.GetBikeSettings();
      coinUpgradeLevel = AppStore.GetUpgradeLevel("UpCoin", 5);
	  nextCoinValue = CoinValue.Small;
	  coinValueTracker = 0;
	  curCharacter = bikeSettings.character;

      // Upgrade levels 0 to 1 give 15, level 2 gives 25, and levels 3 to 5 give 35. Any other
      // value keeps the previous duration.
      switch (AppStore.GetUpgradeLevel("UpNewMag", 5))
      {
          case 0:
          case 1:
              magnetDuration = 15;
              break;
          case 2:
              magnetDuration = 25;
              break;
          case 3:
          case 4:
          case 5:
              magnetDuration = 35;
              break;
      }
	  
	  // Set up gameplay according to current story mode scenario file name
      if (curGameMode == (int)GameMode.STORY) 
	  {
	    // The story level index comes from PlayerPrefs; CheckTutorialThumbs also reads it.
	    curLevel = PlayerPrefs.GetInt("CurrentLevel", 0);
        curStoryLevel = bikeSettings.storyModeSettings.GetStoryLevel(curLevel);

        // Half assed fix for Rider's Road's weird tutorial animation that won't get destroyed...
        if (bikeSettings.storyModeSettings.riderUsesWheelieAnimations && tutorialThumbs != null)
        {
            // With wheelie animations, the thumbs stay visible only on level 2, and they are
            // destroyed once the tutorial flag has been saved. Otherwise they are destroyed
            // straight away.
            if (curLevel != 2)
            {
                tutorialThumbs.SetActive(false);
            }
            if (PlayerPrefs.GetInt("ThumbTutorial", 0) == 1)
            {
                Object.Destroy(tutorialThumbs);
            }
        }
        else if (tutorialThumbs != null)
        {
            Object.Destroy(tutorialThumbs);
        }

        // If the level references fail the check, only the cop lights are switched off. The
        // scenario tables and state are left as they were.
        if (BikeSettings.CheckCurrentStoryModeReferences(curLevel))
        {
            if (curStoryLevel.usesScenarios)
            {
                // The order matters. FillScenarios builds the setups and scenarios that
                // CheckToActivateCopLights scans, and ResetScenarios then calls SetNextScenario,
                // which indexes scenarioSetups.
                FillScenarios();
                CheckToActivateCopLights();
                ResetScenarios();
            }
            else
            {
                copLights.SetActive(false);
                scenarioActive = false;
                scenarioState = ScenarioStates.Hold;
            }
        }
        else
        {
            copLights.SetActive(false);
        }
      } 
	  else 
	  {
	    // Since we're not in story-mode, put us in survival mode.
	    curStoryLevel = bikeSettings.GetSurvivalLevel();
	    if (curStoryLevel.usesScenarios) 
		{
		  FillScenarios();
          CheckToActivateCopLights();
          ResetScenarios();
	    } 
		else 
		{
	      copLights.SetActive(false);
		  scenarioActive = false;
		  scenarioState = ScenarioStates.Hold;
	    }
	  }

	  // Use a master gift variable in case there are other gifts that we need to destroy
	  if (curGifts != null)
	  {
	    // Destroys the previous run's gift instances before curGifts is replaced, so they are not
	    // left behind.
	    foreach (GiftType gift in curGifts)
	    {
	      for (int i = 0; i < gift.poolSize; i++)
	      {
	        if (gift.leftGiftPool[i] != null)
	        {
	          Object.Destroy(gift.leftGiftPool[i]);
	        }
	        if (gift.rightGiftPool[i] != null)
	        {
	          Object.Destroy(gift.rightGiftPool[i]);
	        }        
	      }
	    }
	  }

	  // The gift list always comes from storyModeSettings, in survival mode too.
	  curGifts = bikeSettings.storyModeSettings.gifts;
	  
	  if (curGifts != null)
	  {
        for (int i = 0; i < curGifts.Length; i++) 
	    { 
	      curGifts[i].leftGiftPool = new GameObject[curGifts[i].poolSize];
	      curGifts[i].rightGiftPool = new GameObject[curGifts[i].poolSize];

	      for (int j = 0; j < curGifts[i].poolSize; j++) 
	      {
            // Each gift gets a left and a right copy, created far off-screen and deactivated until
            // used.
            GameObject leftGift = Instantiate(curGifts[i].gifts.leftGift, new Vector3(1000, 1000, 1000), Quaternion.identity) as GameObject;
	        GameObject rightGift = Instantiate(curGifts[i].gifts.rightGift, new Vector3(1000, 1000, 1000), Quaternion.identity) as GameObject;
            curGifts[i].leftGiftPool[j] = leftGift;
            curGifts[i].rightGiftPool[j] = rightGift;
        
            curGifts[i].leftGiftPool[j].SetActive(false);
            curGifts[i].rightGiftPool[j].SetActive(false);
	      }	   
        }
	  }

	  // Reset indexes and flags
      wasExecutingScenario = false;
	  // Deactivates every carBehavior in the scene, including scenario copies, before the lane
	  // tracking is reset.
	  DisableCars();
	  StartCoroutine(CheckTutorialThumbs());
	  
      // Three slots, one for each lane index.
      frontCars = new carBehavior[3];
      inTunnel = false;
      nextSpawnDist = 120;
      nextCoinSpawnDist = 300;
      lastSpawnTime = 0;
      trickZoneActive = false;
	  
      magnetFlare.SetActive(false);
      spawnedFrenzy = false;
      spawnedMagnet = false;
	  spawnedMultiplier = false;
      isMagnetized = false;
      magnetAudio.Stop();
      inCoinFrenzy = false;
      magnetSetFadeTimestamp = false;
      
      coinCarType = null;
      // The type whose pickupType is Coin is kept for SpawnRandomCoins; if there are several, the
      // last one wins. Its spawn stats are skipped by the continue.
      foreach (CarType carType in carTypes) 
	  {
        if (carType.pickupType == PickupType.Coin) 
		{
          coinCarType = carType;
          continue;
        }
        carType.lastSpawnTime = 0;
        carType.numSpawned = 0;
      }       
	}
    public virtual void WritePlayerPrefs() { }

    /// <summary>
    /// Survival mode removes the thumbs. On story level 2, before the flag is saved, they show for
    /// three seconds and the flag is then saved, so later calls hide or destroy them. Restart and
    /// every SetNextScenario start this coroutine.
    /// </summary>
    public virtual IEnumerator CheckTutorialThumbs()
    {
        if (curGameMode == (int) GameMode.SURVIVAL)
        {
            if (tutorialThumbs != null)
            {
                Object.Destroy(tutorialThumbs);
            }
        }
        else if (bikeSettings.storyModeSettings.riderUsesWheelieAnimations && tutorialThumbs != null && curLevel == 2 && PlayerPrefs.GetInt("ThumbTutorial", 0) == 0)
        {
            tutorialThumbs.SetActive(true);
            yield return new WaitForSeconds(3);

            tutorialThumbs.SetActive(false);
            PlayerPrefs.SetInt("ThumbTutorial", 1);
        }
    }

    public virtual void DisableCars()
	{
	  // Unity's FindObjectsOfType returns only active objects, so this switches off whatever is
	  // currently on the road.
	  carBehavior[] cars = FindObjectsOfType(typeof(carBehavior)) as carBehavior[];
	  foreach (carBehavior car in cars) {
	    car.gameObject.SetActive(false);
	  }
	}

    public virtual void Awake() 
	{
      // Creates the effect pool once. The effects are tilted 45 degrees, parked at 1000 and
      // deactivated.
      coinEffectPool = new GameObject[coinPoolSize];
	  for (int i = 0; i < coinPoolSize; i++) {
	    GameObject coin = Instantiate(coinEffect, new Vector3(0, 0, 0), Quaternion.Euler(-45, 0, 0)) as GameObject;
        coinEffectPool[i] = coin;
	    coin.transform.position = new Vector3(1000, 1000, 1000);
		coin.SetActive(false);
      }
	  
      // Keeps the flare's authored alpha so StartBonusMagnet can restore it and the fade in Update
      // can scale from it.
      magnetStartAlpha = magnetFlareRend.material.color.a;
	}

    /// <summary>
    /// Takes the first inactive effect, places it, and picks the material by coin value. If every
    /// effect is busy, only a warning is logged and no effect is shown.
    /// </summary>
    public virtual void SpawnCoinEffect(Vector3 position, CoinValue coinValue) 
	{
	  foreach (GameObject coin in coinEffectPool) 
	  {
	    if (!coin.activeSelf) 
		{
		  coin.SetActive(true);
		  coin.transform.position = position;
		  switch (coinValue) {
            case CoinValue.Small:
	          coin.renderer.material = coinEffectMaterialSmall;
		      break;
            case CoinValue.Medium:
	          coin.renderer.material = coinEffectMaterialMedium;
		      break;
            case CoinValue.Large:
	          coin.renderer.material = coinEffectMaterialLarge;
		      break;
		  }
		  return;
	    }
	  }

      Debug.LogWarning("Ran out of coin effects in coin effect pool");
    }

    /// <summary>
    /// Restart, CheckTutorialThumbs and the scenario code branch on this saved mode.
    /// </summary>
    public virtual void Start() { curGameMode = PlayerPrefs.GetInt("GameMode", (int)GameMode.SURVIVAL); }

    /// <summary>
    /// Caches the CopLights component if any scenario prefab named CopScenario exists. In story
    /// mode it checks every story level, not only the current one. Otherwise the lights are
    /// switched off. SpawnCar and SpawnFirstCar use copLightsScript.
    /// </summary>
    public virtual void CheckToActivateCopLights() {
	  if (copLights == null) { return; }

	  if (curGameMode == (int) GameMode.STORY) {
  	    StoryModeSettings storyModeSettings = bikeSettings.storyModeSettings;
	    for (int i = 0; i < storyModeSettings.storyLevelSettings.Length; i++) {
	      foreach (ScenarioDef scenario in storyModeSettings.storyLevelSettings[i].scenarios) {
		    if (scenario.scenarioPrefab.name == "CopScenario") {
		      copLightsScript = copLights.GetComponent(typeof(CopLights)) as CopLights; 
		      return;
		    }
	      }
	    }	
	  } else {
		StoryLevelSettings survivalSettings = bikeSettings.survivalModeSettings;
		foreach (ScenarioDef scenario in survivalSettings.scenarios) {
		  if (scenario.scenarioPrefab.name == "CopScenario") {
		    copLightsScript = copLights.GetComponent(typeof(CopLights)) as CopLights;
		    return;
		  }
		}
	  }

      copLights.SetActive(false);    
    }

    /// <summary>
    /// Clears the cop chase, counters and spacing trackers, then queues scenarioSetups[0] through
    /// SetNextScenario, because scenarioNumber is now 0.
    /// </summary>
    public virtual void ResetScenarios() {
	  if (copLights != null) {
	    copLights.SetActive(false);
	    evadingCop = false;
	    copEvadeTime = 0;
	  }
	
	  scenarioActive = false;
	  startedWarning = false;
	  totalScenariosSpawned = 0;
	  spawnedFirstCar = false;
	  lastObjSpawnedZ = 0;
	  lastObjSpawned = null;
	  lastSpawnDist = 0;
	  scenarioNumber = 0;
	  endDistance = 0;

      SetNextScenario(false);
	}

	/// <summary>
	/// Builds the scenario tables. It destroys copies left from the last fill, joins the level,
	/// coin and frenzy setups, rolls start distances, builds cumulative pick weights and sorts by
	/// distance. It then turns each prefab's children into ScenarioItems, computes each scenario's
	/// spawn offset and splits out the frenzy setups.
	/// </summary>
	public virtual void FillScenarios() {
	  // Destroy leftover gameobjs
      if (scenarios != null && scenarios.Length > 0) {
	    foreach (ScenarioDef curScenario in scenarios) { 
	      foreach (ScenarioItem curItem in curScenario.items) {
	        if (curItem.gameObj != null) {
			  Destroy(curItem.gameObj);
            }
          }
	    }
	  }
	  
	  BikeSettings bikeSettings = BikeSettings.GetBikeSettings();
	  coinFrenzyScenarios = bikeSettings.coinFrenzyScenarios;
	  if (coinFrenzyScenarios == null)
	  {
	    coinFrenzyScenarios = new CoinScenarios();
	  }

	  // Asign scenarios to coinFrenzy array
	  // Copy internal class info into copied class (did this to salvage the ScenarioPicker concept from earlier editor)
	  
	  if (curGameMode == (int) GameMode.STORY)
	  {
	    scenarios = new ScenarioDef[curStoryLevel.scenarios.Length + 1];
	    scenarios[curStoryLevel.scenarios.Length] = finishLine;
	  }
	  else
	  {
	    // The survival table has one slot for each level, coin and frenzy scenario. The story
	    // table has only the level scenarios plus finishLine.
	    scenarios = new ScenarioDef[curStoryLevel.scenarios.Length + coinScenarios._coinScenarios.Length + coinFrenzyScenarios._coinScenarios.Length];
	  }

	  // Create new def including coin scenarios
	  scenarioSetups = new ScenarioSetup[curStoryLevel.scenarioSetups.Length + coinScenarios._coinScenarioSetups.Length + coinFrenzyScenarios._coinScenarioSetups.Length];

	  // Setups are concatenated as level, then coin, then frenzy. The coin and frenzy flags are
	  // written onto the shared setup objects.
	  int coinSetupIndex = 0;
	  int frenzySetupIndex = 0;
	  for (int i = 0; i < scenarioSetups.Length; i++)
	  {
	    if (i < curStoryLevel.scenarioSetups.Length) 
		{
		  scenarioSetups[i] = curStoryLevel.scenarioSetups[i];
	    }
	    else if (i < (curStoryLevel.scenarioSetups.Length + coinScenarios._coinScenarioSetups.Length))
	    {
	      scenarioSetups[i] = coinScenarios._coinScenarioSetups[coinSetupIndex];
	      scenarioSetups[i].isCoinScenario = true;
	      coinSetupIndex++;
	    } else
	    {
	      scenarioSetups[i] = coinFrenzyScenarios._coinScenarioSetups[frenzySetupIndex];
	      scenarioSetups[i].isCoinScenario = true;
	      scenarioSetups[i].isFrenzy = true;
	      frenzySetupIndex++;
	    }
	  }

	  // Calculate start dists, and find total chance sum (don't really need to do this every time but w/e)
	  foreach (ScenarioSetup setup in scenarioSetups) {
	    // Float Random.Range, so each fill can roll a different start distance between the setup's
	    // min and max.
	    setup.startDist = Random.Range(setup.minStartDist, setup.maxStartDist);
	    if (setup.useRandomScenarioProbability) {
	      int chanceSum = 0;
	      setup.scenarioChanceSumArray = new int[setup.scenarioNames.Length];
	      // Builds running totals. For example, probabilities {2,5} with three names give {2,7,7}
	      // and a sum of 7. Names beyond the probability array add nothing, so they can never be
	      // picked.
	      for (int i = 0; i < setup.scenarioNames.Length; i++) {
	        if (i < setup.randomScenarioProbability.Length) {
	          chanceSum += setup.randomScenarioProbability[i];
	        }
	        setup.scenarioChanceSumArray[i] = chanceSum;
	      }
	      setup.scenarioChanceSum = chanceSum;
	    }
	  }
	  // The sort has to happen before FilterFrenzyCoinScenarios so the normal setups keep their
	  // distance order.
	  SortScenarioSetupDistances();
	  int coinScenarioIndex = 0;
	  int frenzyScenarioIndex = 0;
	  // These are declared outside the item loop, so an item without a carBehavior or cone keeps
	  // the values from the last item that set them.
	  bool allowLaneChange = false;
	  bool useLaneSpeed = false;
	  float speed = 0;
	  bool useAudio = false;
	  bool disableSlalom = false;
	  GameConeType coneType = default(GameConeType);
	  ConeOrientation coneOrientation = default(ConeOrientation);

	  // In story mode the last slot, finishLine, is already filled and is processed like the
	  // others, so its items exist for the SpawnFinishLine state.
	  for (int i = 0; i < scenarios.Length; i++) {
	    if (curGameMode == (int)GameMode.STORY) 
		{
		  if (i < (scenarios.Length - 1))
		  {
		    scenarios[i] = curStoryLevel.scenarios[i];
		  } 
	    }
		else
		{
		  if (i < curStoryLevel.scenarios.Length)
		  {
		    scenarios[i] = curStoryLevel.scenarios[i];
	      }
		  else if (i < curStoryLevel.scenarios.Length + coinScenarios._coinScenarios.Length)
		  {
		    scenarios[i] = coinScenarios._coinScenarios[coinScenarioIndex];
	  	    coinScenarioIndex++;
		  } 
		  else
		  {
	        scenarios[i] = coinFrenzyScenarios._coinScenarios[frenzyScenarioIndex];
	  	    frenzyScenarioIndex++;
		  }
		}
	    GameObject scenarioPrefab = scenarios[i].scenarioPrefab;
        // The scale factor from the optional global settings multiplies every item's spawn
        // distance.
        ScenarioGlobalSettings globalSettings = scenarioPrefab.GetComponent(typeof(ScenarioGlobalSettings)) as ScenarioGlobalSettings;
        List<Transform> items = new List<Transform>();
        ScenarioItem[] scenarioItems = new ScenarioItem[scenarioPrefab.transform.childCount];

        float puffScale = 1;
        if (globalSettings) {
          puffScale = globalSettings.scenarioScaleFactor;
          scenarios[i].scenarioGlobalSettings = globalSettings;
        }
        
  	    foreach (Transform child in scenarioPrefab.transform) {	  
	        items.Add(child);
	    }

        // Children are sorted by descending Z. Spawn distance is minus Z, so the child with the
        // highest Z, nearest 0, spawns first.
        items.Sort(SortScenarioItemsByPosZ);

	    for (int j = 0; j < items.Count; j++) {
	      Transform child = items[j];
	      ScenarioItem item;
	    
	      // Children whose name matches a car prefab use that type's pool. Any other child gets
	      // its own inactive copy parked at 1000.
	      CarType carType = FindInCarTypes(child.gameObject.name);
	      GameObject carObj = null;
	      float destroyZ = 0;
	      float slalomValue = 0;
	      if (carType == null) {
	        carObj = Instantiate(child.gameObject, new Vector3(1000, 1000, 1000), Quaternion.identity) as GameObject;
	        carObj.SetActive(false);
	      }
		
		  // Check for childObject type
		  carBehavior carB = child.GetComponent(typeof(carBehavior)) as carBehavior;
	      if (carB != null) {
	        allowLaneChange = carB.scenarioPrefabSettings.allowLaneChange;
	        useLaneSpeed = carB.scenarioPrefabSettings.useLaneSpeed;
	        speed = carB.scenarioPrefabSettings.speed;
	        useAudio = carB.scenarioPrefabSettings.useAudio;
	        disableSlalom = carB.scenarioPrefabSettings.disableSlalom;
	        destroyZ = carB.destroyZ;
	      } else if (child.gameObject.name == "Cone1") { 
	        SetConeType coneB = child.GetComponent(typeof(SetConeType)) as SetConeType;
	        if (coneB != null) {
	          coneType = coneB.curConeType;
	          coneOrientation = coneB.curConeOrientation;
	          destroyZ = coneB.deactivateZ;
	          slalomValue = coneB.coneSlalomValue;
	        } else {
	          coneType = GameConeType.None;
	          coneOrientation = ConeOrientation.None;
	          slalomValue = 0;
	        }
	      }

	      float spawnOffset = 0;
	      // The local offset is 0, so the distance is minus Z times the scale. For example, Z -20
	      // with scale 1.5 gives 30.
	      float spawnDistance = (child.position.z - spawnOffset) * -1;
	      spawnDistance *= puffScale;
	      // Splits the child's X into a lane index and an offset from that lane's centre.
	      int laneIndex = CalculateLaneIndexAndOffset(child.position.x);
	      float laneOffset = curLaneOffset;
	      Vector3 carRotation = child.localEulerAngles;
	    
	      if (carType != null && carObj != null) {
	        Debug.LogError("WTF");
	      }

	      item = new ScenarioItem(carType, carObj, spawnDistance, laneIndex, laneOffset, carRotation, allowLaneChange, useLaneSpeed, speed, destroyZ, coneType, coneOrientation, slalomValue, useAudio, disableSlalom);
	      scenarioItems[j] = item;        
	    }
	    scenarios[i].items = scenarioItems;
	  
	    // Calculate scenario spawn offset
	    carBehavior scenarioCar = null;
	    // Keeps the most negative carBehavior spawnOffset; because it starts at 0, positive
	    // offsets are ignored. SpawnCar applies this value to every car in the scenario while it
	    // runs.
	    float maxOffset = 0;
	    for (int j = 0; j < scenarios[i].items.Length; j++)
	    {
	      if (scenarios[i].items[j].carType != null)
	      {
	        scenarioCar = scenarios[i].items[j].carType.carPrefab.GetComponent(typeof(carBehavior)) as carBehavior;
	      }
	      else
	      {
	        scenarioCar = scenarios[i].items[j].gameObj.GetComponent(typeof(carBehavior)) as carBehavior;
	      }
	      if (scenarioCar != null)
	      {
	        if (scenarioCar.spawnOffset < maxOffset)
	        {
	          maxOffset = scenarioCar.spawnOffset;
	        }
	      }
	    }
	    scenarios[i].scenarioSpawnOffset = maxOffset;
	  }			
	  
	  FilterFrenzyCoinScenarios();	
	}

	/// <summary>
	/// Splits the setups into frenzy and normal lists, keeping the sorted order within each list.
	/// </summary>
	public virtual void FilterFrenzyCoinScenarios() {
	  List<ScenarioSetup> frenzyScenario = new List<ScenarioSetup>();
	  List<ScenarioSetup> normalScenario = new List<ScenarioSetup>();
	  for (int i = 0; i < scenarioSetups.Length; i++) {
	    if (scenarioSetups[i].isFrenzy) {
	      frenzyScenario.Add(scenarioSetups[i]);
	    } else  {
	      normalScenario.Add(scenarioSetups[i]);
	    }
	  }
	  scenarioSetups = normalScenario.ToArray();
	  frenzySetups = frenzyScenario.ToArray();
	}

	/// <summary>
	/// Returns the first type whose prefab name equals the given name, or null if there is none.
	/// </summary>
	public virtual CarType FindInCarTypes(string name) {
	  for (int i = 0; i < carTypes.Length; i++) {
	    if (name == carTypes[i].carPrefab.name) {
	      return carTypes[i];
	    }
	  }
	  return null;
	}

    public virtual int SortScenarioItemsByPosZ(Transform x, Transform y) {
  	  // Compares y to x, so the highest Z sorts first.
  	  return y.position.z.CompareTo(x.position.z);  
	}

	public virtual int CompareScenarioDistance(ScenarioSetup x, ScenarioSetup y) {
	  // Sorts in ascending order of the rolled start distance.
	  return x.startDist.CompareTo(y.startDist);
	}

	public virtual void SortScenarioSetupDistances() {
	  List<ScenarioSetup> setups = new List<ScenarioSetup>(scenarioSetups);
      setups.Sort(CompareScenarioDistance);
      scenarioSetups = setups.ToArray();
	}

	/// <summary>
	/// X above 1.5 maps to lane 0 (centre +3), X below -1.5 maps to lane 2 (centre -3), and
	/// anything from -1.5 to 1.5 maps to lane 1. For example, X 2 gives lane 0 with offset -1, and
	/// X -4 gives lane 2 with offset -1.
	/// </summary>
	public virtual int CalculateLaneIndexAndOffset(float posX) {
	  if (posX > 1.5f) {
	    curLaneOffset = posX - 3;
	    return 0;
	  } else if (posX < -1.5f) {
	    curLaneOffset = posX + 3;
	    return 2;
	  } else {
	    curLaneOffset = posX;
	    return 1;
	  }
	}

	/// <summary>
	/// Ends the trick zone that the bus spawn sets and clears the lane warnings.
	/// </summary>
	public virtual void DeactivateTrickForBusLane() { 
	   if (trickZoneActive) {
	     trickZoneActive = false;
	     warningIcon.DisableLaneWarnings(false);
	   }
	}

	/// <summary>
	/// Once as many scenarios have completed as there are normal setups, the last scenarios entry
	/// (finishLine) is queued. Its spawn is left to the SpawnFinishLine state.
	/// </summary>
	public virtual bool CheckEndLevel() {
	  // setup for finish line
	  if (totalScenariosSpawned >= scenarioSetups.Length) {
	    scenarioActive = true;
	    curScenario = scenarios[scenarios.Length - 1];
        endDistance = playerObject.distanceTraveled;
        scenarioState = ScenarioStates.SpawnFinishLine;
        setNextDifficulty = false;
        return true;
      } else {
		return false;
	  }
	}

    /// <summary>
    /// Fading starts magnetDuration seconds from now, and the flare's alpha is restored.
    /// spawnedMagnet is cleared so TrySpawnNextCar may offer another magnet once this one ends.
    /// </summary>
    public virtual void StartBonusMagnet() 
	{
	  // Don't activate magnet if the player is inactive
	  if (!playerObject.isAlive) { return; }
	  magnetFadeStartTime = GlobalState.time + magnetDuration;
	  magnetAudio.Play();
      magnetFlare.SetActive(true);
      Color color = magnetFlareRend.material.color;
      color.a = magnetStartAlpha;
      magnetFlareRend.material.color = color;
      isMagnetized = true;
      spawnedMagnet = false;
      magnetSetFadeTimestamp = false;
	}    

	/// <summary>
	/// Jumps to the first setup whose start distance is at or beyond dist and queues it. If no
	/// setup qualifies, nothing changes.
	/// </summary>
	public virtual void LoopbackScenarios(float dist) {
	  if (!curStoryLevel.usesScenarios) { return; }
	  for (int i = 0; i < scenarioSetups.Length; i++) {
	    if (scenarioSetups[i].startDist >= dist) {	     
	      scenarioNumber = i;
	      SetNextScenario(false);
		  break;
	    }
	  }
	}

	/// <summary>
	/// Queues the next scenario. Entering a frenzy with the pending setup within 75 units skips one
	/// index, and leaving the frenzy steps back one. Pending index k with scenarioNumber k+1: when
	/// close, setup k+1 is next; when not close, setup k is queued again.
	/// </summary>
	public virtual void SetNextScenario(bool coinFrenzy) {	
	  if (!curStoryLevel.usesScenarios) { return; }
	  scenarioActive = false;
	  
	  if (inCoinFrenzy) {
	    inCoinFrenzy = false;
	    if (scenarioNumber > 0) {
	      scenarioNumber--;
        }
      }
	  
	  // Survival mode with every setup used, and no frenzy requested, parks the state machine in
	  // Hold.
	  if (curGameMode == (int)GameMode.SURVIVAL && scenarioNumber >= scenarioSetups.Length && !coinFrenzy) {
	    scenarioState = ScenarioStates.Hold;
	  } else {
	    if (curGameMode == (int) GameMode.STORY) {
	      if (CheckEndLevel()) {
		    return;
		  }
	    }
	    if (coinFrenzy) {
	      inCoinFrenzy = true;
	      if ((playerObject.distanceTraveled + 75) > curScenarioSetup.startDist) {
	        Debug.Log("Skipping");
	        scenarioNumber++;
	      }
	      curScenarioSetup = frenzySetups[0];
	    } else {
	      curScenarioSetup = scenarioSetups[scenarioNumber];
	      scenarioNumber++;
	    }
	  
	    if (scenarioSetups.Length == 0) {
	      return;
	    }
	  
	    // Random chance to set no scenario next
	    RandomCategory randCategory = RandomCategory.Scenarios;
	    if (curScenarioSetup.scenarioDataType == ScenarioDataType.Cop) {
	      randCategory = RandomCategory.Cops;
	    }
		// A successful no-scenario roll skips this setup and recurses. Each recursion advances
		// scenarioNumber, so it ends at Hold in survival mode or at the finish line in story mode.
		if (globalState.LessRandomRoll(randCategory, curScenarioSetup.noScenarioProbability)) {
		  SetNextScenario(false);
		  return;
		}

	    // Get scenario prefab to copy
	    if (curScenarioSetup.useRandomScenarioProbability) {
	      // Weighted pick over the running totals. For example, with totals {2,7,7}, a roll of 5.3
	      // selects index 1.
	      float randPick = Random.Range(0f, curScenarioSetup.scenarioChanceSum);
	      int scenarioIndex = 0;
	      foreach (int chance in curScenarioSetup.scenarioChanceSumArray) {
	        if (randPick < chance) {
	          curScenarioPick = curScenarioSetup.scenarioNames[scenarioIndex];
	          break;
	        }
	        scenarioIndex++;
	      }
	    } else {
	      curScenarioPick = curScenarioSetup.scenarioNames[Random.Range(0, curScenarioSetup.scenarioNames.Length)];
	    }
	    curScenarioDist = curScenarioSetup.startDist;
	    setNextDifficulty = curScenarioSetup.changesDifficulty;
	    changeSceneNext = curScenarioSetup.changesScenery;

	    startedWarning = false;
	    // SetCurrentScenario looks up curScenarioPick, so the pick has to be stored first.
	    SetCurrentScenario(curScenarioPick);
	    StartCoroutine(CheckTutorialThumbs());
	    scenarioState = ScenarioStates.PrepareScenario;
      }
	}

	/// <summary>
	/// Finds the first scenario whose prefab name equals curScenarioPick. If none matches, an error
	/// is logged and curScenario keeps its previous value.
	/// </summary>
	public virtual void SetCurrentScenario(string scenario) {
	  foreach (ScenarioDef scenarioSetting in scenarios) {
	    if (scenarioSetting.scenarioPrefab.name == curScenarioPick) {
	      curScenario = scenarioSetting;
	      return;
	    }
	  }
	  Debug.LogError("Could not find " + curScenarioPick + " Which is defined in scenario setups but may not be in scenarios");
	}

	// Regarding whether or  not we should even change lanes
	public virtual bool LaneIsBlocked(int lane, float carLength, float carSpawnOffset, float spawnDist) {
	  // A lane with a warning is blocked unless the trick zone is active, and a lane with no
	  // tracked front car is free.
	  if (warningIcon.laneWarningTypes[lane] != LaneTypes.None && !trickZoneActive) {
	    return true;
	  } else if (frontCars[lane] == null) {
	    return false;
	  }
	
	  // Add player position
	  // {cardist} = {playerPos}
	
	  // This will be how far the car spawned before the player, so it will change
	  // if our cars are not able to spawn at exact times
	  // {cardist} - {playerDifference}
	
	  // add the player's current position to how far the car spawned before the player
	  // {cardist} + (player travel - {playerDifference}) 
	
	  // add how long the car is, as well as any time we don't allow this lane to switch on
	  // {cardist} + (player travel) - {playerDifference} + {bufferDist}
	
	  // By spawning our cars relative to the player, we can account for any lag of the
	  // player script or car movement script

	  float z = frontCars[lane]._renderer.bounds.center.z - frontCars[lane]._renderer.bounds.extents.z;
      // Free only if the new car's far end plus a 0.5 gap stays behind the front car's rear edge.
      // For example, -36 + 0 offset + 2 units late + length 4 + 0.5 gives -29.5, which is free if
      // the rear edge is at -25.
      if (carSpawnZ + carSpawnOffset + (playerObject.distanceTraveled - spawnDist) + carLength + 0.5f <= z) {
        return false;
      } else {
        return true;
      }
    }

	// This function uses cached objects unless gameObj has a value
	public virtual void SpawnCar(CarType carType, GameObject gameObj, int lane, float laneOffset, float spawnDistance, float speed, bool allowLaneChange, Vector3 rotation, float destroyZ, GameConeType coneType, ConeOrientation coneOrientation, float slalomValue, bool useAudio, bool disableSlalom, bool setGlobalSpeed, bool sameDistanceAsPreviousCar, float hoverHeight) 
	{
	  // Abort the spawn if there is a police car scenario
	  // Or it's not time to spawn cars again yet
	  bool objectPool = false;
      // During a helicopter chase only pickups spawn, and during a frenzy only types allowed in
      // frenzies spawn.
      if (carType != null) 
	  {
	    if (playerObject.helicopterChase && carType.pickupType == PickupType.None) 
		{
	      return;
	    }
	    if (inCoinFrenzy && !carType.canSpawnDuringFrenzy) 
		{
	      return;
	    }
	  }

	  // Don't spawn a car if we used up all our cache, and this is not a car in the resources folder
	  
	  GameObject newCar = null;
	  if (carType != null && carType.carPrefab != null) 
	  {
	    // Pooled types take a free pool object. If the pool is exhausted, newCar is null and
	    // nothing spawns.
	    newCar = carType.GetFreeCar();
	    objectPool = true;
	  } else 
	  {
	    newCar = gameObj;
	  }
	  if (newCar == null) { return; }

	  // Move object into position - needs to be after the call to GetFreeCar()
      
      // DailyBonusPickup recall OnSpawn
      DailyBonusPickup bonusCoin = newCar.GetComponent(typeof(DailyBonusPickup)) as DailyBonusPickup;
      if (bonusCoin != null) {
        // Daily bonus pickups reset their own state each time they spawn.
        bonusCoin.OnSpawn();
      }

      ObjectPhysics objPhysics = newCar.GetComponent(typeof(ObjectPhysics)) as ObjectPhysics;
	  // Cone type, orientation and deactivate Z are written only when a non-default value was
	  // given.
	  if (coneType != GameConeType.None) {
	    ConeType newConeType = newCar.GetComponent(typeof(ConeType)) as ConeType;
	    if (newConeType != null) {
	      newConeType.curConeType = coneType;
	    }
	  }

	  if (coneOrientation != ConeOrientation.None) { 
	    if (objPhysics != null) {
	      objPhysics.curConeOrientation = coneOrientation;
	    }
	  } 
	  
	  if (destroyZ > 0) {
	    if (objPhysics != null) {
	      objPhysics.deactivateOnPosZ = destroyZ;	
	    }
	  }

	  // Physics objects get slalom here whenever the current scenario enables slalom items. Inside
	  // an active scenario, the switch below decides again.
	  if (slalomScenarioItems) {
	    if (objPhysics != null) {
	      objPhysics.AllowSlalom();
	      objPhysics.slalomValue = slalomValue;
	    }
	  }

	  if (curScenarioSetup != null && curScenarioSetup.scenarioDataType != ScenarioDataType.None) {
	    ScenarioDataType dataType = curScenarioSetup.scenarioDataType;
	    switch (dataType) {
	      case ScenarioDataType.Cop:
		    if (copLightsScript == null) {
		      Debug.LogWarning("Could not set cop catchup and getaway variables, make sure levels you are setting cop light variables contains a cop scenario");
		      break;
		    }
		    // Cop setups must carry at least two values: index 0 is the getaway value and index 1
		    // is the catchup value.
		    if (curScenarioSetup.scenarioData.Length < 2) {
		      Debug.LogWarning("Could not set cop catchup and getaway variables due to improper formatting on it's scenario");
		      break;
		    }

		    copLightsScript.getawayVar = curScenarioSetup.scenarioData[0];
		    copLightsScript.catchupVar = curScenarioSetup.scenarioData[1];
		    break;
	    }
	  }

	  carBehavior carB = newCar.GetComponent(typeof(carBehavior)) as carBehavior;
	  // Cars in an active scenario use the scenario-wide offset, and other cars use their own.
	  // Objects without a carBehavior keep whatever value the field last held.
	  if (scenarioActive && carB) {
	    spawnOffset = curScenario.scenarioSpawnOffset;
	  } else if (carB) {
        spawnOffset = carB.spawnOffset;
      }

      float localLanePos = lanePositions[lane];
      float laneXOffset = localLanePos + laneOffset;

      // Set position
      float zPos = carSpawnZ + (playerObject.distanceTraveled - spawnDistance) + spawnOffset;
      Vector3 position = new Vector3(laneXOffset, hoverHeight, zPos);
      Transform objTransform = newCar.transform;
      objTransform.position = position;
      objTransform.rotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
      // Hovering objects keep their shadow just above the ground.
      if (hoverHeight > 0) {
        Transform shadowT = newCar.transform.FindChild("Shadow");
        if (shadowT != null) {
          Vector3 shadowPos = shadowT.position;
          shadowPos.y = 0.02f;
          shadowT.position = shadowPos;
        }
      }
  
      // The slalom type decides whether cars, physics objects, both or neither slalom. A car's
      // disableSlalom flag overrides its own slalom.
      if (scenarioActive) {
	    switch (scenarioSlalomType) {
	      case ScenarioSlalomType.None:
	        if (carB != null) {
      		  carB.slalomActive = false;
    		}
    		if (objPhysics != null) {
    		  objPhysics.DeactivateSlalom();
    		}
    		break;
    	  case ScenarioSlalomType.All:
    	    if (carB != null) {
      		  if (disableSlalom) {
      		    carB.slalomActive = false;
      		  } else {
      		    carB.slalomActive = true;
      		  }
    		}
    		if (objPhysics != null) {
    		  objPhysics.AllowSlalom();
    		  objPhysics.slalomValue = slalomValue;
    		}
    		break;
    	  case ScenarioSlalomType.CarsOnly:
    	    if (carB != null) {
      		  if (disableSlalom) {
      		    carB.slalomActive = false;
      		  } else {
      		    carB.slalomActive = true;
      		  }
    		}
    		if (objPhysics != null) {
    		  objPhysics.DeactivateSlalom();
    		}
    		break;
    	  case ScenarioSlalomType.ObjectsOnly:
    	    if (carB != null) {
      		  carB.slalomActive = false;
    		}
    		if (objPhysics != null) {
    		  objPhysics.AllowSlalom();
    		  objPhysics.slalomValue = slalomValue;
    		}
    		break;
    	}
      }
  
      if (carB != null)
      {
	    if (!useAudio) {
	      carB.useAudio = false;
        } else {
          carB.useAudio = true;
        }
        if (destroyZ > 0) {
		  carB.destroyZ = destroyZ;
	    }
	    
	    carB.myLaneIndex = lane;
        carB.myLanePosition = localLanePos;
        // Only the listed car names take the given speed; any other name keeps the speed from its
        // prefab.
        switch (carB.carName) {
  		  case CarName.Sedan:
	      case CarName.Tahoe:
	      case CarName.Mustang:
	      case CarName.Lotus:
	      case CarName.Semi:
	      case CarName.Hurst:
	        carB.mySpeed = speed;
	        break;
          case CarName.EnemyMoto:
  		    carB.mySpeed = speed;
  		    break;
	      case CarName.Bus:
  		    if (curCharacter == CurrentCharacter.ScaryHarry)
  		    {
  			    // While a trick zone is active, a pose multiplier is 3 or more, or the player is
  			    // boosting, the bus spawn is dropped. The object is left inactive and the spawn is
  			    // retried next frame.
  			    if (trickZoneActive || globalState.playerObject.bikeState.poseMultiplier >= 3 || playerObject.boostState != BoostState.None)
  			    {
  				    nextSpawnDist = playerObject.distanceTraveled;
  				    return;
  			    }

                TourBus tourBus = newCar.GetComponent(typeof(TourBus)) as TourBus;
                if (tourBus != null)
                {
                    tourBus.Restart();
                    globalState.playerObject.bikeState.curTourBus = tourBus;
                }

  			    // With this character the bus opens a trick zone, and TrySpawnNextCar then thins
  			    // lanes 1 and 2.
  			    trickZoneActive = true;
  			    laneThinner = 0;
  		    }
  		    else
  		    {
              carB.mySpeed = speed;
  		    }
  		    break;
	    }
    
   	    newCar.SetActive(true);
        // Restart runs after activation, and the difficulty tweaks below come after Restart so
        // they are not overwritten.
        carB.Restart();
	  
   	    // Do difficulty progression after we've restarted
	    if (scenarioState == ScenarioStates.Hold || scenarioState == ScenarioStates.PrepareScenario) {
	      // Do not tamper with bike speeds if car is drunk
	      if (carB.isDrunk) {
	        carB.laneChangeChance *= Random.Range(10, 20);
	        carB.turnSignalWarningTime = 0;
	      } else {
	        dp.AdjustCarBehavior(carB);
          }
	    }

        // The lane-change chance survives only if changes are allowed and no lane warnings are
        // showing; otherwise it is zeroed.
        if (allowLaneChange && !warningIcon.lanesAreActive) {
		  // Do nothing - I never gave cars delayed lane change
	    } else {
  	      carB.laneChangeChance = 0;
	    }
	    
	    // Records the car as its lane's front car for LaneIsBlocked.
	    frontCars[lane] = carB;
	  }
	  else if (objPhysics != null)
      {
		newCar.SetActive(true);
        objPhysics.Restart();
	  }
	  else
	  // ScenarioObjectMover object
	  {
	    ScenarioObjectMover mover = newCar.GetComponent(typeof(ScenarioObjectMover)) as ScenarioObjectMover;
	    if (mover) {
	      if (setGlobalSpeed) {
		    mover.speed = speed;
	      }
	      if (mover.isCoin) {
	        // Coins at the same distance as the previous item share a row, so the tracker advances
	        // only once per row.
	        if (!sameDistanceAsPreviousCar) {
	          coinValueTracker++;
	        }
	        PickNextCoinValue();
	      }
	    } 
        newCar.SetActive(true);
      }
      
	  if (carType != null) {
        carType.numSpawned ++;
        carType.lastSpawnTime = GlobalState.time;
      }

      // The spawn Z is recorded so ExecuteScenario can measure how far this object has since
      // moved.
      lastObjSpawnedZ = objTransform.position.z;
      lastObjSpawned = newCar;
	}   
	
	/// <summary>
	/// For example, upgrade level 2, level index 5 and tracker 9 give row max(5-2,0)=3 and column
	/// 3, which is table[2][3][3] = 1. Level indexes of 2 or less always use row 0, and rows past
	/// the end use the last row.
	/// </summary>
	public virtual void PickNextCoinValue() {
	  int lvlIndex = dp.GetNextLevelIndex();
      int levelArrayIndex = (int)(coinValueTracker % 6);
      int clampedLvlIndex = Mathf.Max(lvlIndex - 2, 0);
      nextCoinValue = (CoinValue)coinGroupsForLevel[coinUpgradeLevel][Mathf.Min(clampedLvlIndex, coinGroupsForLevel[coinUpgradeLevel].Length - 1)][levelArrayIndex];
	}
	
	/// <summary>
	/// Moves into ExecuteScenario and loads the setup's slalom mode. Slalom and cone bonuses reset
	/// unless the setup chains slalom. The scenario's item index and start distance are reset.
	/// </summary>
	public virtual void StartScenario() {
	  scenarioActive = true;
	  scenarioState = ScenarioStates.ExecuteScenario;
	  spawnedFirstCar = false;
	  
	  if (curScenarioSetup != null) {
	    slalomScenarioItems = curScenarioSetup.slalomScenarioItems;
	  }
	  if (slalomScenarioItems) {
	    if (!curScenarioSetup.chainSlalomWithLastScenario) {
	      playerObject.ResetSlalomBonus();
	    }
	    scenarioSlalomType = curScenarioSetup.scenarioSlalomType;
	  } else {
	    scenarioSlalomType = ScenarioSlalomType.None;
	  }

	  playerObject.ResetConeBonus();

	  curScenario.currentIndex = 0;
	  curScenario.scenarioStartDist = playerObject.scenarioDistanceTraveled;
	}

	public virtual void SpawnFirstCar(ScenarioItem item) {
	  spawnedFirstCar = true;
	  PreSpawnScenarioCar(item, false);

	  if (curScenarioSetup.evadesCop && !evadingCop) {
	    // The evade deadline is 2 times (1 - distancePercent) seconds away; for example, 0.25
	    // gives 1.5 seconds.
	    copEvadeTime = GlobalState.time + (2 * (1 - copLightsScript.distancePercent));
        evadingCop = true;
      }
	}

	public virtual void UpdateScenario() {
	  switch (scenarioState) {
	    // Hold while we wait for the player to die
	    case ScenarioStates.Hold:
	      return;
	    // Used to set up the scenario
	    case ScenarioStates.PrepareScenario:
	      // Preparation pauses while there is no scenario or the witch is active.
	      if (curScenario == null || playerObject.witchIsActive) {
	        break;
	      } else if (playerObject.scenarioDistanceTraveled >= curScenarioDist && !startedWarning) {
	        // Start warning
	        startedWarning = true;
            scenarioWarningStamp = playerObject.scenarioDistanceTraveled;

	        // Put warning icons on the road
	        if (curScenarioSetup.overrideLaneWarnings) {
	          // Skip warning if the setup has no warning
	          if (curScenarioSetup.scenarioWarningText.Length <= 0 && curScenarioSetup.warningLaneTypes.Length < 3) {
	            StartScenario();
	            break;
	          }
	          warningIcon.SetLaneWarnings(curScenarioSetup.warningLaneTypes, curScenarioSetup.scenarioWarningText, false);
	        } else {
	          if (curScenario.scenarioGlobalSettings != null) {
	            // Skip warning if the level has no warning
	            if (curScenario.scenarioGlobalSettings.scenarioWarningText.Length <= 0 && curScenario.scenarioGlobalSettings.warningLaneTypes.Length < 3) {
	              StartScenario();
	              break;
	            } 
	            warningIcon.SetLaneWarnings(curScenario.scenarioGlobalSettings.warningLaneTypes, curScenario.scenarioGlobalSettings.scenarioWarningText, curScenario.scenarioGlobalSettings.isJumpScenario);
	          }
	          else {
	            // Put the scenario right into effect
	            StartScenario();
	            break;
	          }
	        }
	      } else if (startedWarning) {
	        if (curScenarioSetup.overrideLaneWarnings) {
	          if ((playerObject.scenarioDistanceTraveled > scenarioWarningStamp + laneWarningDistance)) {
                warningIcon.DisableLaneWarnings(false);
                StartScenario();
	          }
          } else {
	        if (curScenario.scenarioGlobalSettings != null) {
	          if ((playerObject.scenarioDistanceTraveled > scenarioWarningStamp + laneWarningDistance)) {
                warningIcon.DisableLaneWarnings(false);
                StartScenario();
	          }
	        } 
            else
            {
              // Put the scenario right into effect
              warningIcon.DisableLaneWarnings(false);
              StartScenario();
            }
          }
        }
	      break;
	    // Checks if it is time to spawn cars
	    case ScenarioStates.ExecuteScenario:
	      // Items spawn in order. The first waits for the start buffer; each later item waits
	      // until the last object has moved the gap between spawn distances. For example, items at
	      // 10 and 25 need 15 units of movement.
	      if (curScenario.currentIndex < curScenario.items.Length) {
	        ScenarioItem nextSpawn = curScenario.items[curScenario.currentIndex];
	      
	        // See if we need to start spawning the first car
	        if (!spawnedFirstCar) {
	          // Since we might have a start buffer, check that first
	          if (playerObject.scenarioDistanceTraveled - curScenario.scenarioStartDist > curScenarioSetup.startBuffer) {
	            SpawnFirstCar(nextSpawn);
	          }	        
	        } else {
	          // Check if enough time has passed to continue spawning cars
	          if (lastObjSpawned.transform.position.z - lastObjSpawnedZ >= nextSpawn.spawnDistance - lastSpawnDist) {
	            // Spawn next car
	            PreSpawnScenarioCar(nextSpawn, false);
	            // Spawn any cars with the same spawn distance
	            for (int i = curScenario.currentIndex; i < curScenario.items.Length; i++) {
	              ScenarioItem next = curScenario.items[i];
	              if (next.spawnDistance == nextSpawn.spawnDistance) {
	                PreSpawnScenarioCar(next, true);
	              } else {
		            break;
		          }
	            }
	          }
	        }
	      } 
	      else 
	      {
	        if (curScenario.scenarioGlobalSettings)
	        {
	          // With this setting, random traffic resumes and the next scenario is queued as soon
	          // as spawning ends, with no end buffer.
	          if (curScenario.scenarioGlobalSettings.spawnTrafficImmediatlyAfterScenario)
	          {
	            nextSpawnDist = playerObject.distanceTraveled + Random.Range(carFrequencyRange.x, carFrequencyRange.y);
	            totalScenariosSpawned++;
	            SetNextScenario(false);
	          }
	          else
	          {
				scenarioState = ScenarioStates.CheckEndScenario;
              }
	        }
	        else 
	        {
	          scenarioState = ScenarioStates.CheckEndScenario;
            }
	      }
	      break;
	    // Used for setting the finishing distance when we are done spawning
	    case ScenarioStates.CheckEndScenario:
	      // Story mode moves the road strips to the next difficulty or scenery once per scenario,
	      // as flagged.
	      if (curGameMode == (int)GameMode.STORY) {
	        if (setNextDifficulty) {
		      setNextDifficulty = false;
		      rsg.SetNextDifficulty();
		    }
		    if (changeSceneNext) {
		      changeSceneNext = false;
		      rsg.NextInSequence(0);
		    }
	      }

	      endDistance = playerObject.scenarioDistanceTraveled;
          scenarioState = ScenarioStates.FinishScenario;
          break;
	    // Since we are done setting up the scenario, we can now continue spawning random cars
	    case ScenarioStates.FinishScenario:
	      // Waits for the end buffer and for the last spawned object to be gone, then schedules
	      // random traffic and the next scenario.
	      if (playerObject.scenarioDistanceTraveled - endDistance > curScenarioSetup.endBuffer && !lastObjSpawned.activeSelf) {
	        nextSpawnDist = playerObject.distanceTraveled + Random.Range(carFrequencyRange.x, carFrequencyRange.y);
	        totalScenariosSpawned++;
	        SetNextScenario(false);
          }
	      break;
	    // Spawn first car in scenario, which is the finish line
	    case ScenarioStates.SpawnFinishLine:
	      // The finish line is the scenario's first item.
	      PreSpawnScenarioCar(curScenario.items[0], false);
	      scenarioState = ScenarioStates.FinishLevel;
	      break;
	    // When the finish line gets to you, finish the story level
	    case ScenarioStates.FinishLevel:
	      // Once the finish buffer has been covered, the level ends and the road is cleared.
	      if (playerObject.scenarioDistanceTraveled - endDistance > finishLineBuffer) {
	        playerObject.EndStoryLevel();
            DisableCars();
            scenarioState = ScenarioStates.Hold;
	      }    
	      break;
	  }
	}

	// If the cop has gauged we are no longer with him, put him away
	public virtual void CheckEvadeCop() {
	  if (evadingCop) {
	    if (GlobalState.time >= copEvadeTime) {
	      if (!playerObject.isAlive) {
	        return;
	      }
	      if (copLightsScript.gameObject.activeInHierarchy) {
	        StartCoroutine(copLightsScript.CrashCop());
	      }
          evadingCop = false;
        }
	  }
	}

	/// <summary>
	/// The lane speed wins when useLaneSpeed is set; otherwise the item's own speed is used.
	/// </summary>
	public virtual float GetSpeed(ScenarioItem item) {
	  if (item.useLaneSpeed) {
	    return laneSpeeds[item.laneIndex];
	  } else {
	    return item.speed;
	  }	
	}

	/// <summary>
	/// Uses the current distance as the intended spawn distance, so scenario objects are placed
	/// with no lateness shift. A global speed from the scenario overrides each item's speed.
	/// </summary>
	public virtual void PreSpawnScenarioCar(ScenarioItem item, bool sameDistanceAsPreviousCar) {
	  float speed;
	  bool globalSpeed;
      if (curScenario.scenarioGlobalSettings) {
        if (curScenario.scenarioGlobalSettings.useGlobalSpeed) {
          globalSpeed = true;
          speed = curScenario.scenarioGlobalSettings.speed;
        } else {
          globalSpeed = false;
          speed = GetSpeed(item);
        }
      } else {
        speed = GetSpeed(item);
        globalSpeed = false;
      } 
	  
	  // Stored so the next item's gap is measured from this one.
	  lastSpawnDist = item.spawnDistance;

	  string name = "NULL cartype";
	  if (item.carType != null) {
	    if (item.carType.carPrefab == null) {
	      name = "(null prefab in cartype)";
	    } else {
	      name = item.carType.carPrefab.name;
	    }
	  }
	  
	  SpawnCar(item.carType, item.gameObj, item.laneIndex, item.laneOffset, playerObject.distanceTraveled, speed, item.allowLaneChange, item.carRotation, item.destroyCarZ, item.coneType, item.coneOrientation, item.slalomValue, item.useAudio, item.disableSlalom, globalSpeed, sameDistanceAsPreviousCar, 0);
	  curScenario.currentIndex++;
	}

	public virtual void UpdateFrontCars() {
      for (int i = 0; i < 3; i++) {
        if (frontCars[i] == null) {
          continue;
        }

        // A car stops blocking its lane once it reaches Z 0 or is deactivated.
        if (frontCars[i]._transform.position.z >= 0 || frontCars[i]._gameObject.activeInHierarchy == false) {
          frontCars[i] = null;
		}
      }
	}

	public virtual bool IsHeavyTraffic() {
	  // Heavy means a wide maximum gap, or a tunnel with cars turned off in it.
	  return carFrequencyRange.y > 30 || (inTunnel && noCarsInTunnel);
	}

	/// <summary>
	/// Skipped during a frenzy or a coin scenario. Each call past the distance gate spawns one
	/// pattern position in the middle lane, offset by ±1.5, or ends the pattern and waits a random
	/// end buffer.
	/// </summary>
	public virtual void SpawnRandomCoins() {
	  if (inCoinFrenzy) {
	    return;
	  }
      if (scenarioActive && curScenarioSetup.isCoinScenario) {
		return;
      }

      // Use "nextCoinSpawnDist" for endbuffer distance
      if (nextCoinSpawnDist > playerObject.distanceTraveled) {
        return;
      }

      if (curRandomCoinScenario == null) {
        int chanceSum = 0;

        foreach (RandomCoinScenario scenario in randomCoinScenarios)
        {
			chanceSum += scenario.chance;
        }
        
        // Weighted pick: an integer roll below the running total selects that pattern.
        int rand = Random.Range(0, chanceSum);
        int runningSum = 0;
        foreach (RandomCoinScenario scenario in randomCoinScenarios)
		{
		  runningSum += scenario.chance;
          if (rand < runningSum) {
            curRandomCoinScenario = scenario;
            break;
          }
        }
        randomCoinScenarioIndex = 0;
      }

      if (randomCoinScenarioIndex == curRandomCoinScenario.positions.Length) {
        nextCoinSpawnDist = playerObject.distanceTraveled + Random.Range(curRandomCoinScenario.endBufferMin, curRandomCoinScenario.endBufferMax);
        curRandomCoinScenario = null;
      } else {
	    float offset = curRandomCoinScenario.positions[randomCoinScenarioIndex];
	    if (offset < N) {
	      // The coin uses nextCoinSpawnDist as its intended distance, so a late coin is shifted
	      // forward like a late car.
	      SpawnCar(coinCarType, null, 1, offset, nextCoinSpawnDist, 0, false, Vector3.zero, 0, GameConeType.None, ConeOrientation.None, 0, true, true, true, false, 0);
	    }
        randomCoinScenarioIndex++;
        nextCoinSpawnDist = playerObject.distanceTraveled + curRandomCoinScenario.spacing;
      }
	}

	/// <summary>
	/// Update runs the magnet, scenarios and coins even when the player is down. Car spawning and
	/// cop checks stop while the player is dead, busted, continuing or pulling out, or while in a
	/// tunnel with cars turned off.
	/// </summary>
	public virtual void Update() {
	  if (globalState.IsFrozen()) { return; }

      if (isMagnetized) {
        // Deactivate magnetized attraction after duration has elapsed
        if (GlobalState.time >= magnetFadeStartTime) {
          if (!magnetSetFadeTimestamp) {
            magnetFadeTimestamp = GlobalState.time;
            magnetSetFadeTimestamp = true;
          }
          
          // Fade over two seconds
          float t = Mathf.Clamp01((GlobalState.time - magnetFadeTimestamp) / 2.0f);
          
          if (playerObject.isAlive) {
            magnetAudio.volume = Mathf.Clamp01(1.0f - t);
          }

          float newAlpha = Mathf.Clamp01((1.0f - t) * magnetStartAlpha);
          Color color = magnetFlareRend.material.color;
          color.a = newAlpha;
          magnetFlareRend.material.color = color;
          
          if (t >= 1.0f) {
            isMagnetized = false;
            magnetFlare.SetActive(false);
            magnetAudio.Stop();
          }
        }
        // Maintain maximum hum volume
        else {
          if (playerObject.isAlive) {
            magnetAudio.volume = 1.0f;
          }
          else {
            magnetAudio.volume = 0.0f;
          }
        }
      }

      UpdateScenario();
      SpawnRandomCoins();

      // Check if we are no longer spawning cars (eg: Blocking scenario)
      if ((noCarsInTunnel && inTunnel) || !playerObject.isAlive || playerObject.busted || playerObject.continuing || playerObject.pullOut) {
        // Pinning the gate to the current distance makes the spawn happen as soon as the
        // conditions clear, with no lateness.
        nextSpawnDist = playerObject.distanceTraveled;
        return;
      }

      CheckEvadeCop(); // Use this bad boy just to work with the police car
      UpdateFrontCars();

      if (noRandomCars) {
  	    return;
      }
      // Random cars stay off during a scenario, unless it is a coin frenzy.
      if (scenarioActive && !inCoinFrenzy) {
        return; 
      }

      // Check if it is time to add a new car
      if (playerObject.distanceTraveled >= nextSpawnDist) {
        TrySpawnNextCar();
      }
	}

	/// <summary>
	/// Builds running totals of chance. For example, chances 5, 3 and 2 give sums 5, 8 and 10, with
	/// totalSum 10. It also totals each type's lane chances.
	/// </summary>
	public virtual void UpdateProbabilities() {
	  int runningSum = 0;
	  totalSum = 0;
	  foreach (CarType carType in carTypes) {
        totalSum += carType.chance;
        carType.chanceSum = totalSum;

        carType.laneSum = 0;
        foreach (int lanechance in carType.laneChances) {
          carType.laneSum += lanechance;
        }
      }
	}

	public virtual CarType PickRandomCar() {
	  GameObject objectToSpawn = null;
      // An integer roll from 0 to totalSum - 1 selects the first type whose running total exceeds
      // it; with the example above, a roll of 6 selects the second type.
      int rand = Random.Range(0, totalSum);
      foreach (CarType carType in carTypes) {
        if (rand < carType.chanceSum) {	
          return carType;
        }
      }
      return null;
	}

	/// <summary>
	/// Picks a type and a lane, then aborts on blocked lanes, spawn timing, trick-zone thinning or
	/// pickup limits. Timing and onlyOneActive aborts leave nextSpawnDist alone, so the attempt
	/// repeats on the next frame.
	/// </summary>
	public virtual void TrySpawnNextCar() {	
      CarType carType = PickRandomCar();	// The car we are attempting to spawn

      // Error
      if (carType.carPrefab == null) { return; }

      // Abort the spawn if it is too early to spawn this car
      if (carType.numSpawned > 0 && GlobalState.time - carType.lastSpawnTime < carType.minimumTimeBetweenSpawns) { return; }
	
      // Abort the spawn if this car type should only be active once
	  // and is currently active
      if (carType.onlyOneActive && carType.IsCarActive()) { return; }

      // Roll for each lane
      // Give each lane a chance to spawn
      int roll = Random.Range(0, carType.laneSum);
      int selectedLane = 0;
      int chance = 0;

	  // set chance to the sum of all lane chances
  	  // calculate which lane has been rolled, based on the sum of the chances
      for (int i = 0; i < 3; i++) {
        // Walks the lane running totals. For example, lane chances {1,2,1} with a roll of 2 stop
        // at lane 1, where the total is 3.
        chance += carType.laneChances[i];
        if (roll < chance) {
          selectedLane = i;
          if (LaneIsBlocked(selectedLane, carType.carLength, carType.spawnOffset, nextSpawnDist)) { 
			nextSpawnDist = playerObject.distanceTraveled;
			return;
          }
		  break;
        }
      }
      
      // In a trick zone, lane 2 never spawns and lane 1 spawns only on every sixth roll.
      if (trickZoneActive) {
        if (selectedLane == 2) {
          nextSpawnDist = playerObject.distanceTraveled;
          return;
        } else if (selectedLane == 1) {
          laneThinner ++;
          if (laneThinner <= 5) {
            nextSpawnDist = playerObject.distanceTraveled;
            return;
          } else {
            laneThinner = 0;
          }
        }
      }

      float laneOffset = 0;
      // Spawn object
      if (carType.pickupType == PickupType.BonusDailyCoin) {
        // Abort spawn if special coin isn't active
        if (!DailyBonus.IsActive()) { return; }
      } else if (carType.pickupType == PickupType.BonusMagnet) {
	    // A magnet is offered only when none is pending or active and the difficulty is below its
	    // last level. It goes to a random side.
	    if (!spawnedMagnet && !isMagnetized && dp.difficultyLevel < dp.difficultyLevels.Length - 1) {
	      spawnedMagnet = true;
    	  int _rand = Random.Range(0, 2);
	      if (_rand == 0) {
	        laneOffset = 1.5f;
	      } else {
	        laneOffset = -1.5f;
	      }
	    } else {
          return;
	    }
	  } else if (carType.pickupType == PickupType.BonusFrenzy) {
	    if (!spawnedFrenzy && !inCoinFrenzy) {
	      spawnedFrenzy = true;
		  // Random.Range(0, 4) gives 0 to 3, so only 3 puts the frenzy at +1.5, a one-in-four
		  // chance.
		  int _rand = Random.Range(0, 4);
	      if (_rand > 2) {
	        laneOffset = 1.5f;
	      } else {
	        laneOffset = -1.5f;
	      }
	    } else {
	      return;
	    }
	  } else if (carType.pickupType == PickupType.BonusScoreMultiplier) {
		spawnedMultiplier = true;
		int _rand = Random.Range(0, 2);
	    if (_rand == 0) {
	      laneOffset = 1.5f;
	    } else {
	      laneOffset = -1.5f;
	    }
      } else if (carType.pickupType == PickupType.BonusMegaCoin) {      
		int _rand = Random.Range(0, 2);
	    if (_rand == 0) {
	      laneOffset = 1.5f;
	    } else {
	      laneOffset = -1.5f;
	    }
	  } else {
	    laneOffset = 0;
	  }

	  // Normal spawns face 180 on Y. Rocket parts stay unrotated and hover at height 3.
	  Vector3 rotation = new Vector3(0, 180, 0);
      float hoverHeight = 0;
	  if (carType.pickupType == PickupType.RocketPart) { 
	    rotation = Vector3.zero;
	    hoverHeight = 3;
	  }
	  if (carType.pickupType == PickupType.BonusScoreMultiplier) {
		rotation = Vector3.zero;
	  }

      SpawnCar(carType, null, selectedLane, laneOffset, nextSpawnDist, laneSpeeds[selectedLane], true, rotation, 0, GameConeType.None, ConeOrientation.None, 0, true, false, false, false, hoverHeight);
      // The next random gap is measured from where the player is now.
      nextSpawnDist = playerObject.distanceTraveled + Random.Range(carFrequencyRange.x, carFrequencyRange.y);
      lastSpawnTime = GlobalState.time;
	}

	/// <summary>
	/// Destroys every pooled object. The pool arrays still point at the destroyed objects until
	/// SetupCars rebuilds them.
	/// </summary>
	public virtual void DestroyOldCars() {
	  foreach (CarType cartype in carTypes) {
	    if (cartype.pool == null) {
	      continue;
	    }

	    for (int i = 0; i < cartype.pool.Length; i++) {
	      Destroy(cartype.pool[i]);
	    }
	  }
	  setupCars = false;
	}

    // Called by playerScript to reset forward momentum and avoid artificial slowdown due
    // to forward motion enabled in playerScript's crash state
    public virtual void HideAllCars()
    {
 	  // Free all of our spawned cars
      foreach (CarType cartype in carTypes)
	    {
        if (cartype.pool == null) {
          continue;
        }

        for (int i = 0; i < cartype.pool.Length; i++) {
          // Deactivates every pooled object, ends a running frenzy, and skips a running scenario
          // straight to its end-buffer wait.
          if (cartype.pool[i].activeSelf) {
            cartype.pool[i].SetActive(false);
          }
        }
      }

	  // Deactive coin frenzy
	  if (inCoinFrenzy) {
	    SetNextScenario(false);
	  } else if (scenarioState == ScenarioStates.ExecuteScenario || scenarioState == ScenarioStates.CheckEndScenario) {
        scenarioState = ScenarioStates.FinishScenario;
      }

      warningIcon.DisableLaneWarnings(false);
	}

	// We'll preload cars so that we can reference their carBehaviors
	// Better to have this here so we can turn on and off setup during gameplay
    public virtual void SetupCars() {
	  // Builds each pool of inactive copies parked at 1000. carLength, which LaneIsBlocked uses,
	  // is measured from the first copy's renderer or from its Renderer child, so poolSize must be
	  // at least 1.
	  foreach (CarType cartype in carTypes) {
        cartype.pool = new GameObject[cartype.poolSize];

        for (int i = 0; i < cartype.pool.Length; i++) {
		  cartype.pool[i] = Instantiate(cartype.carPrefab, new Vector3(1000, 1000, 1000), Quaternion.identity) as GameObject;
	      cartype.pool[i].SetActive(false);
        }

        // Assuming everything we are spawning is a car
        if (cartype.pool[0].renderer != null) {
          cartype.carLength = cartype.pool[0].renderer.bounds.size.z;
        } else {
          cartype.pool[0].SetActive(true);
          Transform rendT = cartype.pool[0].transform.Find("Renderer");
          if (rendT) {
            cartype.carLength = rendT.renderer.bounds.size.z;
          }
        } 
      }
      setupCars = true;
    }
    /// <summary>
    /// The tunnel flag and noCarsInTunnel together stop spawning in Update.
    /// </summary>
    public virtual void OnEnterTunnel() { inTunnel = true; }    
    public virtual void OnExitTunnel() { inTunnel = false; }
}
