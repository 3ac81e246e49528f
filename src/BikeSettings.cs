/*
 * Holds one bike's tuning, sounds, camera and mode settings as a component on a prefab, and
 * statically picks which bike prefab is in use. GetBikeSettings chooses a name, either a temporary
 * override or the saved pref reset to "default" when that bike is neither bought nor on trial,
 * loads Prefabs/Bikes/<name> from Resources and keeps the result in a static cache.
 * SetTempBikeSettings and Cleanup both drop the cache, so the next cached call loads again;
 * CheckCurrentStoryModeReferences uses the cached bike to check that a story level and its
 * difficulty levels exist.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class BikeSettings : MonoBehaviour
{
	/// <summary>
	/// Defaults here hold only where the component is newly added; a bike loaded from its prefab
	/// carries the values saved in that prefab.
	/// </summary>
	public string tutorialText = "Touch for special ability!";
	public GameObject ragdollCharacter;
	public GameObject animatedCharacter;
	public Material characterMaterial;
	public string charName;
	public CurrentCharacter character;
	public GameObject bikeModel;
	public BonusMeter bonusMeter;
	public GameObject glowEffect;
	public GameObject animatedBikeModel;
	public Material altBikeMaterial;
	public bool withstandsSideClip;
	public float cornerClipCushion = 2f;
	public float maxSideClipVelocity = 6f;
	public GameObject playerHelmet;
	public Material guageMaterial;
	public Color guageUpColor = Color.white;
	public Color guageDownColor = Color.white;
	public Vector3 guageOffset = new Vector3(0f,1f,-2.5f);
	public bool hasBrakes;
	public bool canOverheat;
	public float overheatSpeed;
	public float overheatCooldownSpeed;
	public float overheatRecoveryDuration;
	public float overheatCooldownWaitDuration = 0.2f;
	public bool hasWheelieCapability = true;
	public bool wheelieIsUnstable = true;
	public float wheeliePitch = 40f;
	public float wheelieAcceleration = 40f;
	public float wheelieDeceleration = 7f;
	public float wheelieSpeed = 50f;
	public float maxAccelTarget = 3f;
	public bool useWheelieSpeedGage;
	public bool hasThrottleAnimation;
	public float wheelieSensitivity = 5f;
	public float wheelieMaxSensitivity = 10f;
	public float wheelieStability = 5f;
	public float wheelieMaxStability = 5f;
	public bool wheelieChangeOverTime;
	public float wheelieChangeDuration = 10f;
	public bool doWheelieEaseInOut;
	public bool usesBurst;
	public float burstDuration = 1f;
	public bool burstCanEndEarly;
	public float wheelieCooldownDuration = 0.5f;
	public bool giveWheelieBonus = true;
	public int wheelieBonusIncrement = 5;
	public int wheelieBonusMaxCombo = 10;
	public Vector3 cameraPosAdjust;
	public Vector3 cameraAngleAdjust;
	public bool allowZoomFX;
	public bool cameraShakeOnWheelie;
	public CameraShakeParams cameraShakeOnWheelieParams;
	public bool constantShakeOnWheelie;
	public CameraShakeParams constantShakeOnWheelieParams;
	public bool cameraZoomOnWheelie;
	public float cameraZoomOnWheelieValue = 1;
	public float cameraZoomOnWheelieDuration = 0.5f;
	public bool doWheelieAchievements = true;
	public float leanStrength = 110f;
	public float turnStrength = 110f;
	public float tunnelAcceleration = 7f;
	public float startOfGameAcceleration = 3.5f;
	public AudioClip wheelieStartSound;
	public AudioClip wheelieLoopSound;
	public AudioClip deaccelerateSound;
	public AudioClip suspensionShockSound;
	public AudioClip motorcycleLoopSound;
	public AudioClip motorcycleTakeoffSound;
	public AudioClip accellerateSound;
	public AudioClip jumpSound;
	public AudioClip landSound;
	public AudioClip[] voiceGiftPickupSound;
	public int voiceGiftPickupChance = 40;
	public AudioClip[] voiceJumpSound;
	public int voiceJumpChance = 50;
	public AudioClip[] voiceLandSound;
	public int voiceLandChance = 50;
	public AudioClip[] voicePulledOverSound;
	public int voicePulledOverChance = 75;
	public AudioClip[] voiceNailWarningSound;
	public int voiceNailWarningChance = 100;
	public AudioClip[] voiceNailDeathSound;
	public int voiceNailDeathChance = 100;
	public AudioClip[] voiceRocketBoostSound;
	public int voiceRocketBoostChance = 100;
	public AudioClip[] voiceRocketPickupSound;
	public int voiceRocketPickupChance = 50;
	public AudioClip[] voiceRocketBoostFinishedSound;
	public int voiceRocketBoostFinishedChance = 50;
	public AudioClip[] voiceCrashSound;
	public int voiceCrashChance = 50;
	public AudioClip[] voiceJumpBonusSound;
	public int voiceJumpBonusChance = 40;
	public AudioClip revSound;
	public AudioClip[] slamSounds;
	public AudioClip[] slamHitSounds;
	public float wheelieBlipDelay;
	public float characterCrashForceMultiplierMin = 1f;
	public float characterCrashForceMultiplierMax = 1f;
	public bool useWheelieBalanceCycle = true;
	public bool usesLeanAnimations;
	public float leanAnimMaxAngle = 15f;
	public StoryModeSettings storyModeSettings;
	public StoryLevelSettings survivalModeSettings;
	public int survivalModeLevelSet;
	public AudioClip[] cackleSounds;
	public Helicopter helicopter;
	public Material kryptonGlowMaterialGreen;
	public Material kryptonGlowMaterialBlack;
	public Material kryptonVillainMaterial;
	public GameObject kryptonHeroTransformFX;
	public GameObject kryptonVillainTransformFX;
	public AudioClip[] goodSmash;
	public AudioClip[] evilSmash;
	public AudioClip heroMusic;
	public CoinScenarios coinFrenzyScenarios;
	public TransitionFX powEffect;
	public TransitionFX muhahaEffect;
	public AudioClip flySound;
	public AudioClip gunShotSound;
	/// <summary>
	/// Cache of the last bike loaded through a cached call; a failed load stores null, which the !=
	/// null check treats as empty, so the next call tries the load again.
	/// </summary>
	[NonSerialized]
	public static BikeSettings currentInstance;
	
	/// <summary>
	/// Returns the survival settings set on this bike; unlike the story levels it takes no level
	/// index.
	/// </summary>
	public virtual StoryLevelSettings GetSurvivalLevel()
	{
		return survivalModeSettings;
	}
	
	/// <summary>
	/// Empty means the saved pref chooses the bike; any other text names the prefab to load and
	/// skips the purchase and trial check.
	/// </summary>
	[NonSerialized]
	public static string tempBikeSettings = string.Empty;
	
	/// <summary>
	/// Same as GetBikeSettings(true): returns the cached bike when there is one.
	/// </summary>
	public static BikeSettings GetBikeSettings()
	{
		return BikeSettings.GetBikeSettings(true);
	}
	
	/// <summary>
	/// Returns false after logging an error when the current bike's level for curLevel or its
	/// difficultyLevels are missing or empty, and true when both are there.
	/// </summary>
	public static bool CheckCurrentStoryModeReferences(int curLevel)
	{
		BikeSettings bikeSettings = BikeSettings.GetBikeSettings();
		// GetStoryLevel is only called once the bike, its story settings and a nonempty level
		// array all exist, so a gap anywhere in that chain leaves the level null and is caught by
		// the first check.
		StoryLevelSettings storyLevelSettings = (bikeSettings != null && bikeSettings.storyModeSettings != null && bikeSettings.storyModeSettings.storyLevelSettings != null && bikeSettings.storyModeSettings.storyLevelSettings.Length > 0) ? bikeSettings.storyModeSettings.GetStoryLevel(curLevel) : null;
		bool referencesValid;
		if (RuntimeServices.EqualityOperator(storyLevelSettings, null))
		{
			Debug.LogError("Error loading current level, check to see that level indexes are properly formatted to level settings for current bike");
			referencesValid = false;
		}
		else if (bikeSettings == null)
		{
			Debug.LogError("Error loading story mode settings due to bike settings, setting all levels to default");
			referencesValid = false;
		}
		else if (RuntimeServices.EqualityOperator(bikeSettings.storyModeSettings, null))
		{
			Debug.LogError("Error loading story mode settings due to " + bikeSettings.bikeModel + " storyModeSettings, setting all levels to default");
			referencesValid = false;
		}
		else if (RuntimeServices.op_Equality(bikeSettings.storyModeSettings.storyLevelSettings, null))
		{
			Debug.LogError("Error loading story mode settings due to " + bikeSettings.bikeModel + " storyModeSettings.storyLevelSettings, setting all levels to default");
			referencesValid = false;
		}
		else if (bikeSettings.storyModeSettings.storyLevelSettings.Length <= 0)
		{
			Debug.LogError("Error loading story mode settings due to " + bikeSettings.bikeModel + " storyModeSettings.storyLevelSettings, setting all levels to default");
			referencesValid = false;
		}
		else if (RuntimeServices.op_Equality(storyLevelSettings.difficultyLevels, null))
		{
			Debug.LogError("Error loading story mode settings due to " + bikeSettings.bikeModel + " storyModeSettings.storyLevelSettings.difficultyLevels, setting all levels to default");
			referencesValid = false;
		}
		else if (storyLevelSettings.difficultyLevels.Length <= 0)
		{
			Debug.LogError("Error loading story mode settings due to " + bikeSettings.bikeModel + " storyModeSettings.storyLevelSettings.difficultyLevels, setting all levels to default");
			referencesValid = false;
		}
		else
		{
			referencesValid = true;
		}
		return referencesValid;
	}
	
	/// <summary>
	/// Clearing the cache makes the next GetBikeSettings load the named prefab instead of returning
	/// the bike already in use.
	/// </summary>
	public static void SetTempBikeSettings(string bikeSettings)
	{
		BikeSettings.tempBikeSettings = bikeSettings;
		BikeSettings.currentInstance = null;
	}
	
	/// <summary>
	/// With useCachedValue false the load is always fresh and the cache is neither read nor
	/// written, though an unowned saved bike is still reset in the prefs.
	/// </summary>
	public static BikeSettings GetBikeSettings(bool useCachedValue)
	{
		BikeSettings result;
		if (BikeSettings.currentInstance != null && useCachedValue)
		{
			result = BikeSettings.currentInstance;
		}
		else
		{
			string text = null;
			if (BikeSettings.tempBikeSettings == string.Empty)
			{
				text = PlayerPrefs.GetString("CurActiveBikePrefab", "default");
				// A saved bike that is neither purchased nor allowed by the daily trial is written
				// back as "default", for example a saved "Scooter" with no purchase and no trial
				// loads Prefabs/Bikes/default and stays reset for later calls.
				if (!LaneSplitterPurchases.IsBikePurchased(text) && !DailyTrial.IsTrialAllowed(text))
				{
					PlayerPrefs.SetString("CurActiveBikePrefab", "default");
					text = "default";
				}
			}
			else
			{
				text = BikeSettings.tempBikeSettings;
			}
			// The name fills the path, so "default" loads Prefabs/Bikes/default; the as cast gives
			// null when nothing of that type is found.
			BikeSettings bikeSettings = Resources.Load(string.Format("Prefabs/Bikes/{0}", text), typeof(BikeSettings)) as BikeSettings;
			if (useCachedValue)
			{
				BikeSettings.currentInstance = bikeSettings;
			}
			result = bikeSettings;
		}
		return result;
	}
	
	/// <summary>
	/// Reads the saved pref directly, so it ignores the temporary override and the purchase check
	/// that GetBikeSettings applies.
	/// </summary>
	public static string GetBikeSettingsName()
	{
		return PlayerPrefs.GetString("CurActiveBikePrefab", "default");
	}
	
	/// <summary>
	/// Afterwards the next GetBikeSettings call reads the saved pref again and reloads the prefab.
	/// </summary>
	public static void Cleanup()
	{
		if (BikeSettings.currentInstance != null)
		{
			BikeSettings.currentInstance = null;
		}
		BikeSettings.tempBikeSettings = string.Empty;
	}
	
	public virtual void Main()
	{
	}
}
