/*
 * Defines per-car spawn entries, difficulty levels, and a component that steps a run through those
 * levels. Restart picks the level table (one of two hard-coded survival tables, or the current
 * story level's table), builds the traffic director's car types from the car entries, and enters
 * the starting level with force. SetDifficultyLevel then applies a level: car type chances, car
 * frequency range, player speed and music pitch, plus banners and achievements. In survival mode
 * each tunnel entry calls NextLevel, which moves up one level or, past the last one, jumps back to
 * the loopback level and rewinds scenario distance to the distance recorded when that level was
 * first reached. Start reads the game mode before calling Restart, because Restart branches on it.
 */
using System;
using UnityEngine;

[Serializable]
public class CarDifficultyEntry
{
	public int poolSize = 12;
	/// <summary>
	/// The entry is active for levels from startLevel through lastLevel; a lastLevel of -1 means
	/// there is no upper bound.
	/// </summary>
	public int startLevel;
	public int lastLevel = -1;
	public GameObject carObject;
	/// <summary>
	/// When this is not empty, Restart sets disabled if the player's upgrade level is below
	/// upgradeRequirementLevel.
	/// </summary>
	public string upgradeRequirement;
	public int upgradeRequirementLevel;
	/// <summary>
	/// Becomes the car type's spawn chance while the entry is active; otherwise SetDifficultyLevel
	/// sets that chance to 0.
	/// </summary>
	public int probability = 100;
	/// <summary>
	/// Restart assigns this array to CarType.laneChances by reference, so both refer to the same
	/// array.
	/// </summary>
	public int[] laneProbabilities = new int[]{50, 50, 50};
	public PickupType pickupType;
	public bool canSpawnDuringFrenzy = true;
	public float minimumTimeBetweenSpawns;
	public bool onlyOneActive;
	
	/// <summary>
	/// Set by Restart; a disabled entry gets chance 0 at every level.
	/// </summary>
	internal bool disabled;
}

[Serializable]
public class DifficultyLevel
{
	public string stageName = string.Empty;
	public bool noRandomCars;
	/// <summary>
	/// The survival tables pass Vector3 values here, which convert implicitly to Vector2 and drop
	/// z. Restart copies y to the traffic director, and a y of 30 or less triggers an achievement
	/// when the level is left.
	/// </summary>
	public Vector2 carFrequencyRange = new Vector2(60,90);
	public float playerSpeed;
	/// <summary>
	/// AdjustCarBehavior multiplies a car's lane change chance by this value.
	/// </summary>
	public float laneChangeMultiplier = 1;
	/// <summary>
	/// AdjustCarBehavior scales the turn signal warning time by a random factor between this value
	/// and 1.
	/// </summary>
	public float laneChangeWarningTimeMultiplier = 1;

	/// <summary>
	/// Passed to the road director only on non-forced level changes in survival mode.
	/// </summary>
	public int roadstripSequence;
	public int windowGiftProbability;

	public DifficultyLevel(string _stageName, Vector2 _carFrequencyRange, float _playerSpeed, float _laneChangeMultiplier, float _laneChangeWarningTimeMultiplier, int _roadstripSequence, int _windowGiftProbability)
	{
		stageName = _stageName;
		carFrequencyRange = _carFrequencyRange;
		playerSpeed = _playerSpeed;
		laneChangeMultiplier = _laneChangeMultiplier;
		laneChangeWarningTimeMultiplier = _laneChangeWarningTimeMultiplier;
		
		roadstripSequence = _roadstripSequence;
		windowGiftProbability = _windowGiftProbability;
	}
}

[Serializable]
/**
 * Internal class for maintaining a system of difficulty levels.
 * This class controls the player speed, as well as traffic director settings.
 */
public class difficultyProgression : MonoBehaviour
{
	public GlobalState globalState;
	public trafficDirector td; // Reference to the traffic director
	public playerScript plyr; // Reference to the player
	
	[HideInInspector]
	public int difficultyLevel = -1; // Refers to the current difficulty level
	public int startingDifficulty; // Refers to the starting difficulty level
	
	public BikeState bikeState;
	public float musicPitch; // Refers to the pitch of the game
	
	/// <summary>
	/// Stored as a float and cast to int wherever it is used as an index.
	/// </summary>
	private float loopbackLevel; // Refers to the level at which it will restart difficulty
	public bool hasShownWheelieTip; // Refers to whether or not we've seen the wheelie tip
	private AudioSource _audio;
	public AudioClip speedUpSound; // Refers to the audio clip played when the speed goes up
	
	private BikeSettings bikeSettings;
	
	private bool receivesWindowGifts;
	[HideInInspector]
	public int curWindowGiftProbability;
	
	private bool achv_firstTunnel = false;
	private int totalCars;
	
	[HideInInspector]
	public int curGameMode; // Refers to the current game mode
	private int curLevel;
	private StoryLevelSettings curStoryLevel;
	
	/// <summary>
	/// The player's distanceTraveled the first time the loopback level is set in a run. NextLevel
	/// rewinds scenarios to this distance when it wraps.
	/// </summary>
	private float loopbackDistance;
	private bool gotLoopbackDistance = false;
	
	[HideInInspector]
	public int survivalLevelSet;
	public CarDifficultyEntry[] carEntries;
	/// <summary>
	/// Snapshot of the inspector entries taken in Awake. Array.Copy copies references, so the entry
	/// objects (and their disabled flags) are shared with carEntries.
	/// </summary>
	private CarDifficultyEntry[] defaultCarEntries;
	[HideInInspector]
	public DifficultyLevel[] difficultyLevels;
	
	/**
	 * Returns the speed of the bike at the current difficulty level
	 * 
	 * @returns the current speed of the bike based on difficulty level.
	 */
	public virtual float GetCurDifficultySpeed()
	{
		// Requires a level to have been applied; while difficultyLevel is -1 the index is out of
		// range.
		return difficultyLevels[difficultyLevel].playerSpeed;
	}
	
	public virtual void AdjustCarBehavior(carBehavior cb)
	{
		cb.laneChangeChance *= difficultyLevels[difficultyLevel].laneChangeMultiplier;
		// Random.Range with floats includes both ends. For example, a warning time of 2 with
		// multiplier 0.5 ends up between 1 and 2.
		cb.turnSignalWarningTime *= UnityEngine.Random.Range(difficultyLevels[difficultyLevel].laneChangeWarningTimeMultiplier, 1f);
	}
	
	/**
	 * Sets the current difficulty level. Internally, this automatically updates the player speed
	 * and traffic director settings.
	 * 
	 * @param level the index of the level in the levels array in the inspector. -1 is inherent.
	 * @param force whether or not this function is being used to restart the difficulty level
	 */
	public virtual void SetDifficultyLevel(int level, bool force)
	{
		// Out-of-range indices are ignored. This also means a loopback value outside the table
		// does nothing.
		if(level < 0 || level >= difficultyLevels.Length) return; // Invalid level
		if(level == difficultyLevel && !force) return; // Attempting to set the level to the current level
		if(!plyr.isAlive || plyr.busted) return; // Death state or busted
		// The distance is recorded only the first time the loopback level is reached, so later
		// wraps keep rewinding to the same point.
		if(level == loopbackLevel && !gotLoopbackDistance)
		{
			loopbackDistance = plyr.distanceTraveled;
			gotLoopbackDistance = true;
		}
		// Skipped while difficultyLevel is -1, so Restart's initial forced call never grants this
		// achievement.
		if(difficultyLevel != -1)
		{
            var oldDiff = difficultyLevels[difficultyLevel];

            if(oldDiff.carFrequencyRange.y <= 30) globalState.achievementUI.ShowAchievement("NavigateTraffic"); // Achievement
        }

        this.difficultyLevel = level;
		var diff = difficultyLevels[level];
		td.SetRandomCars(diff.noRandomCars);
		// Forced calls (Restart) do not advance the road strip sequence, so the starting level
		// leaves the road sequence where Restart put it.
		if(!force && curGameMode == (int)GameMode.Survival)
			globalState.roadDir.NextInSequence(diff.roadstripSequence);

		if(receivesWindowGifts)
            curWindowGiftProbability = diff.windowGiftProbability;
        
        // Level-based achievements are checked only while the player is authenticated.
        if(GameCenter.IsPlayerAuthenticated())
        {
			if(diff.stageName == "Top Speed!")
	    		globalState.achievementUI.ShowAchievement("TopSpeed"); // Achievement

		    if(level == 3 && !plyr.brokeSlalom && plyr.carsPassed > 1 && curGameMode == (int)GameMode.Survival)
	    		globalState.achievementUI.ShowAchievement("Slalom"); // Achievement
	    }
			
		// Setup car frequency
		
		var i=0;
		// Relies on td.carTypes being index-aligned with carEntries, as built in Restart. Example:
		// an entry with startLevel 4, lastLevel -1 and probability 100 gets chance 0 at level 3,
		// then 100 from level 4 onward.
		foreach(CarDifficultyEntry entry in carEntries)
		{
			if(level >= entry.startLevel && (entry.lastLevel == -1 || level <= entry.lastLevel) && !entry.disabled)
	    		td.carTypes[i].chance = carEntries[i].probability;
	    	else
	    		td.carTypes[i].chance = 0;
			
			++i;
	    }
	    
		td.carFrequencyRange = diff.carFrequencyRange;
		// Called after both the chances and the frequency range have changed, so the director
		// recomputes from the new level's values.
		td.UpdateProbabilities();
		
		// Setup player speed
		    if(level > 0)
		    {
		        // Speed is only touched above level 0; Restart sets the starting speed itself.
		        // When the speeds are equal, neither the accelerate nor the decelerate effect
		        // plays.
		        if(diff.playerSpeed > plyr.speed){
		            plyr.SetSpeed(diff.playerSpeed);
		            bikeState.Accelerate();
		        }
		        else if(diff.playerSpeed < plyr.speed)
		        {
		            plyr.SetSpeed(diff.playerSpeed);
		       		bikeState.Deaccel();
					
		        }
		        // Pitch rises 0.02 per applied level up to level 10. Restart sets musicPitch to 1
		        // after its forced call, which discards that call's increment. Loopback levels
		        // above 10 add nothing.
		        if(level <= 10)
		            musicPitch += 0.02f;
		        
		        // Banners show only on non-forced changes. While boosting, "Rocket Speed!"
		        // replaces the stage name.
		        if(!force)
		        {
			        if(plyr.boostState == BoostState.Boosting)
			        	globalState.bonusText.StartBonusEx("Rocket Speed!", _audio, speedUpSound, musicPitch, false, 0);
			        else
			        	globalState.bonusText.StartBonusEx(diff.stageName, _audio, speedUpSound, musicPitch, false, 0);
		    	}
				
		        
		        plyr.GetCurrentWheelieBalanceCycleTime();
		    }
	}
	/// <summary>
	/// Level 0 starts at 0, and each later level starts 1120 past the previous one from 800. For
	/// example, level 1 starts at 800 and level 3 at 800 + 1120*2 = 3040.
	/// </summary>
	public virtual int GetLevelStartDist(int levelNum)
	{
		if(levelNum == 0) return 0;
		return 800 + 1120*(levelNum-1);
	}
    /// <summary>
    /// Returns the same index NextLevel would choose, without applying it. For example, with the
    /// 23-level survival table it goes from 22 to 14.
    /// </summary>
    public virtual int GetNextLevelIndex()
	{
		if(difficultyLevel < difficultyLevels.Length-1)
		    return difficultyLevel+1;
		else
		    return (int)loopbackLevel;
	}
	/**
	 * Sets the difficulty level to the next difficulty level. This function is useful for
	 * other scripts which dont really know what the difficulty level is.
	 */
	
	public virtual void NextLevel()
	{
		// At the last level, NextLevel re-applies the loopback level and then rewinds both the
		// traffic director's scenarios and the player's scenario distance to the recorded loopback
		// distance.
		if(difficultyLevel >= difficultyLevels.Length-1)
		{
			SetDifficultyLevel((int) loopbackLevel, false);
			td.LoopbackScenarios(loopbackDistance);
			plyr.scenarioDistanceTraveled = loopbackDistance;
		}
		else
		       SetDifficultyLevel(difficultyLevel+1, false);
	}
	
	public virtual void Awake()
	{
		// The audio component is cached for Restart and the speed-up banners. The default entries
		// are copied before Restart can replace carEntries.
		_audio = audio;	
		defaultCarEntries = new CarDifficultyEntry[carEntries.Length];
		Array.Copy(carEntries, defaultCarEntries, carEntries.Length);
	}
	
	/// <summary>
	/// Starts from the bike's wheelie speed and takes the highest player speed found in any story
	/// level set's difficulty levels.
	/// </summary>
	public virtual void SetMaxSpeed()
	{
		var maxSpeed = bikeSettings.wheelieSpeed;
		var levels = bikeSettings.storyModeSettings.storyLevelSettings;
	
		for(var i=0;i<levels.Length;++i)
		{
			for(var j=0;j<levels[i].difficultyLevels.Length;++j)
			{
				if(levels[i].difficultyLevels[j].playerSpeed > maxSpeed)
					maxSpeed = levels[i].difficultyLevels[j].playerSpeed;
			}
		}	
	}
	
	public virtual void SetCurrentBikeLevels()
	{
		bikeSettings = BikeSettings.GetBikeSettings();
		curLevel = PlayerPrefs.GetInt("CurrentLevel", 0);
    	// The level table and loopback are replaced only in story mode with a resolved story
    	// level; otherwise the previous table stays.
    	if(curGameMode == (int)GameMode.Story && curStoryLevel != null)
    	{
    		difficultyLevels = curStoryLevel.difficultyLevels;
    		loopbackLevel = curStoryLevel.loopbackLevel;
			SetMaxSpeed();
    	}
    }
    
    /// <summary>
    /// Set 0 (dense traffic) has 23 levels and loops back to 14. Set 1 (spaced-out traffic) has 22
    /// levels and loops back to 13. Any other value leaves difficultyLevels unchanged. Constructor
    /// arguments: name, frequency range, speed, lane change multiplier, warning time multiplier,
    /// road strip sequence, gift probability.
    /// </summary>
    public virtual void SetSurvivalModeLevels()
	{
		bikeSettings = BikeSettings.GetBikeSettings();
		survivalLevelSet = bikeSettings.survivalModeLevelSet;
		
		// Setup difficulty
		if(bikeSettings.survivalModeLevelSet == 0) // Cars dense
    	{
			difficultyLevels = new DifficultyLevel[23];
			difficultyLevels[0] = new DifficultyLevel(String.Empty, new Vector3(120,150), 28, 1, 1, 0, 40);
			difficultyLevels[1] = new DifficultyLevel("Speeding Up!", new Vector3(80,100), 32, 1, 1, 0, 40);
			difficultyLevels[2] = new DifficultyLevel("Speeding Up!", new Vector3(50,80), 36, 1.4f, 1, 0, 30);
			difficultyLevels[3] = new DifficultyLevel("Traffic Ahead!", new Vector3(10,30), 28, 0, 1, 1, 10);
			difficultyLevels[4] = new DifficultyLevel("Traffic Cleared!", new Vector3(30,60), 40, 1.8f, 1, 0, 25);
			difficultyLevels[5] = new DifficultyLevel("Speeding Up!", new Vector3(25,55), 44, 2.2f, 1, 0, 25);
			difficultyLevels[6] = new DifficultyLevel("Speeding Up!", new Vector3(25,55), 48, 3, 1, 0, 20);
			difficultyLevels[7] = new DifficultyLevel("Traffic Ahead!", new Vector3(5,30), 28, 1, 1, 1, 10);
			difficultyLevels[8] = new DifficultyLevel("Traffic Cleared!", new Vector3(20,40), 48, 1, 1, 0, 15);
			difficultyLevels[9] = new DifficultyLevel("Speeding Up!", new Vector3(20,40), 52, 1.5f, 1, 0, 15);
			difficultyLevels[10] = new DifficultyLevel("Speeding Up!", new Vector3(20,40), 56, 2, 1, 0, 15);
			difficultyLevels[11] = new DifficultyLevel("Top Speed!", new Vector3(20,40), 60, 2.5f, .9f, 0, 15);
			difficultyLevels[12] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 3, .9f, 0, 10);
			difficultyLevels[13] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 3.5f, .8f, 0, 10);
			difficultyLevels[14] = new DifficultyLevel("Traffic Ahead!", new Vector3(5,25), 28, 10, 1, 1, 10);
			difficultyLevels[15] = new DifficultyLevel("More Traffic Ahead!", new Vector3(5,25), 28, 10, 1, 1, 10);
			difficultyLevels[16] = new DifficultyLevel("Traffic Cleared!", new Vector3(20,40), 56, 5, .8f, 0, 6);
			difficultyLevels[17] = new DifficultyLevel("Top Speed!", new Vector3(15,35), 60, 5, .8f, 0, 6);
			difficultyLevels[18] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 5, .7f, 0, 4);
			difficultyLevels[19] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 5, .6f, 0, 4);
			difficultyLevels[20] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 10, .4f, 0, 2);
			difficultyLevels[21] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 10, .3f, 0, 2);
			difficultyLevels[22] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 10, .2f, 0, 2);
			// After level 22, NextLevel returns here, so levels 14 to 22 repeat, starting with the
			// traffic stages at speed 28.
			loopbackLevel = 14;
		}
		else if(bikeSettings.survivalModeLevelSet == 1) // Cars spaced out
    	{
			difficultyLevels = new DifficultyLevel[22];
			difficultyLevels[0] = new DifficultyLevel(String.Empty, new Vector3(120,150), 28, 1, .75f, 0, 30);
			difficultyLevels[1] = new DifficultyLevel("Speeding Up!", new Vector3(80,100), 32, 1.2f, .75f, 0, 30);
			difficultyLevels[2] = new DifficultyLevel("Speeding Up!", new Vector3(50,80), 36, 1.6f, .65f, 0, 30);
			difficultyLevels[3] = new DifficultyLevel("Speeding Up!", new Vector3(30,60), 40, 1.8f, .65f, 0, 25);
			difficultyLevels[4] = new DifficultyLevel("Speeding Up!", new Vector3(25,55), 44, 2.2f, .65f, 0, 25);
			difficultyLevels[5] = new DifficultyLevel("Speeding Up!", new Vector3(25,55), 48, 3, .65f, 0, 20);
			difficultyLevels[6] = new DifficultyLevel("Traffic Ahead!", new Vector3(5,30), 28, 1, .65f, 1, 10);
			difficultyLevels[7] = new DifficultyLevel("Traffic Cleared!", new Vector3(20,40), 48, 1, .5f, 0, 15);
			difficultyLevels[8] = new DifficultyLevel("Speeding Up!", new Vector3(20,40), 52, 1.5f, .5f, 0, 15);
			difficultyLevels[9] = new DifficultyLevel("Speeding Up!", new Vector3(20,40), 56, 2, .5f, 0, 15);
			difficultyLevels[10] = new DifficultyLevel("Top Speed!", new Vector3(20,40), 60, 2.5f, .5f, 0, 15);
			difficultyLevels[11] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 3, .5f, 0, 10);
			difficultyLevels[12] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 3.5f, .5f, 0, 10);
			difficultyLevels[13] = new DifficultyLevel("Traffic Ahead!", new Vector3(5,25), 28, 10, .5f, 1, 10);
			difficultyLevels[14] = new DifficultyLevel("More Traffic Ahead!", new Vector3(5,25), 28, 10, .5f, 1, 10);
			difficultyLevels[15] = new DifficultyLevel("Traffic Cleared!", new Vector3(20,40), 56, 5, .5f, 0, 6);
			difficultyLevels[16] = new DifficultyLevel("Top Speed!", new Vector3(15,35), 60, 5, .5f, 0, 6);
			difficultyLevels[17] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 5, .5f, 0, 4);
			difficultyLevels[18] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 5, .5f, 0, 4);
			difficultyLevels[19] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 10, .4f, 0, 2);
			difficultyLevels[20] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 10, .3f, 0, 2);
			difficultyLevels[21] = new DifficultyLevel("Keep It Up!", new Vector3(15,35), 60, 10, .2f, 0, 2);
			loopbackLevel = 13;
		}
	}
	
	public virtual int FirstRoadstripSequence()
	{
		return difficultyLevels[0].roadstripSequence;
	}
	
	public virtual void Start()
	{
		// The mode is read before Restart, because Restart chooses survival tables or story levels
		// based on it.
		curGameMode = PlayerPrefs.GetInt("GameMode", (int)GameMode.Survival);
		Restart();
	}
	
	/**
	 * Restarts the system of difficulty levels. Automatically restarts the traffic director and
	 * player speed.
	 */
	
	public virtual void Restart()
	{
		bikeSettings = BikeSettings.GetBikeSettings();
		gotLoopbackDistance = false;
		loopbackDistance = 0;
		
		if(curGameMode == (int)GameMode.Survival)
    		SetSurvivalModeLevels();
    	else
    	{
			curLevel = PlayerPrefs.GetInt("CurrentLevel", 0);
			curStoryLevel = bikeSettings.storyModeSettings.GetStoryLevel(curLevel);
			// If the story references fail this check, the previous difficulty table is kept.
			if(BikeSettings.CheckCurrentStoryModeReferences(curLevel))
				SetCurrentBikeLevels();
    	}

		if(bikeSettings.storyModeSettings.receivesGifts)
			receivesWindowGifts = true;
		else
			receivesWindowGifts = false;
		
		// Old cars are cleared before td.carTypes is rebuilt below.
		td.DestroyOldCars();
    	// Additional entries go after the defaults, so default entries keep their indices. A null
    	// or empty list falls back to the defaults.
    	if(bikeSettings.storyModeSettings.usesAdditionalCarEntries)
    	{
    		var additionalEntries = bikeSettings.storyModeSettings.additionalCarEntries;
			if(additionalEntries != null && additionalEntries.Length > 0)
			{
				var newCarEntries = new CarDifficultyEntry[defaultCarEntries.Length + bikeSettings.storyModeSettings.additionalCarEntries.Length];
				Array.Copy(defaultCarEntries, 0, newCarEntries, 0, defaultCarEntries.Length);	
				Array.Copy(bikeSettings.storyModeSettings.additionalCarEntries, 0, newCarEntries, defaultCarEntries.Length, bikeSettings.storyModeSettings.additionalCarEntries.Length);
				
				carEntries = newCarEntries;
			}
			else
				carEntries = defaultCarEntries;
		}
		else
			carEntries = defaultCarEntries;
		
		// One new CarType per entry, in the same order, which SetDifficultyLevel's index loop
		// relies on.
		td.carTypes = new CarType[carEntries.Length];
		var i=0;

		foreach(CarDifficultyEntry uaa in carEntries)
		{
			td.carTypes[i] = new CarType();
			td.carTypes[i].poolSize = carEntries[i].poolSize;
			td.carTypes[i].carPrefab = carEntries[i].carObject;
			td.carTypes[i].laneChances = carEntries[i].laneProbabilities;
			td.carTypes[i].pickupType = carEntries[i].pickupType;
			td.carTypes[i].canSpawnDuringFrenzy = carEntries[i].canSpawnDuringFrenzy;
			td.carTypes[i].onlyOneActive = carEntries[i].onlyOneActive;
			td.carTypes[i].minimumTimeBetweenSpawns = carEntries[i].minimumTimeBetweenSpawns;
			// disabled is recomputed only for entries with a requirement. Because the entries are
			// shared objects, other entries keep whatever value they had before.
			if(uaa.upgradeRequirement != string.Empty)
			{
				var curLevel = AppStore.GetUpgradeLevel(uaa.upgradeRequirement, uaa.upgradeRequirementLevel);
				uaa.disabled = curLevel < uaa.upgradeRequirementLevel;
			}
			
	    	++i;
	    }
	    
		td.SetupCars();
		_audio.Stop();
		// Resetting to -1 makes the following forced call a fresh start and skips the
		// previous-level achievement check.
		difficultyLevel = -1;
		var difficultyToUse = startingDifficulty;
		
		// In story mode this reads curStoryLevel, which Restart resolved above.
		var levelSettings = curGameMode == (int)GameMode.Survival ? bikeSettings.survivalModeSettings : curStoryLevel;
		if(levelSettings.overrideStartingDifficulty)
			difficultyToUse = (int)levelSettings.startingDifficulty;

		// Forcing suppresses the road strip advance and the stage banner for the starting level.
		SetDifficultyLevel( difficultyToUse, true);
		musicPitch = 1;
		
		// Survival starts at the chosen level's speed. Story mode starts at the slowest speed
		// across all story level sets.
		if(curGameMode == (int)GameMode.Survival)
			bikeState.SetStartingSpeed(difficultyLevels[difficultyToUse].playerSpeed);
		else
			bikeState.SetStartingSpeed(GetSlowestSpeed());
		
		// Set directly, because SetDifficultyLevel changes speed only for levels above 0.
		plyr.SetSpeed(difficultyLevels[difficultyToUse].playerSpeed);
		achv_firstTunnel = false;
		
		if(curGameMode != (int)GameMode.Survival)
			bikeState.UpdatePitch();
		
		td.Restart();
	}
	
	public virtual float GetSlowestSpeed()
	{
		// Results above 100 are capped at 100, and 100 is also returned when there are no story
		// levels.
		var speed = 100f;
		for(var j=0;j<bikeSettings.storyModeSettings.storyLevelSettings.Length;++j)
		{
			for(var i=0;i<bikeSettings.storyModeSettings.storyLevelSettings[j].difficultyLevels.Length;++i)//goes through each diff lvl in each set
			{
				if(bikeSettings.storyModeSettings.storyLevelSettings[j].difficultyLevels[i].playerSpeed < speed)
					speed = bikeSettings.storyModeSettings.storyLevelSettings[j].difficultyLevels[i].playerSpeed;
			}
		}
		
	    return speed;
    }
	
	public virtual void OnEnterTunnel()
	{
		if(!globalState.playerObject.isAlive)
			return;
			
		// Only survival mode advances the level on tunnel entry.
		if(curGameMode == (int)GameMode.Survival)
			NextLevel();
		
		int playerHasWheelied = globalState.playerObject.playerHasWheelied;
		// A player who has not yet wheelied only marks the tip as shown; the flag is never cleared
		// here.
		if(playerHasWheelied == 0 && !hasShownWheelieTip) hasShownWheelieTip = true;
		
		// Granted once per run; Restart clears achv_firstTunnel.
		if(!achv_firstTunnel)
		{
			achv_firstTunnel = true;
			globalState.achievementUI.ShowAchievement("FirstTunnel");
		}
	}
}
