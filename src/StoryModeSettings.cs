/*
 * Serializable settings containers for story mode: rider pose animation bundles, per-level
 * difficulty, scenario and road settings, and mode-wide options. StoryModeSettings.GetStoryLevel
 * maps a level number through storyIndexes to an entry in storyLevelSettings. This lets several
 * levels share one settings entry and lets the play order differ from the array order.
 */
using System;
using UnityEngine;


[Serializable]
public class WheeliePoseAnimationBundle : System.Object
{
    public string poseName;

    public float poseSensitivity;

    public bool duringWheelie;

    public bool duringDriving;

    public AnimationClip startAnimation;

    public AnimationClip loopAnimation;

    public AnimationClip endAnimation;
}

[Serializable]
public class StoryLevelSettings : System.Object
{
    public DifficultyLevel[] difficultyLevels;

    public int loopbackLevel;

    public bool usesScenarios;

    public ScenarioDef[] scenarios;

    public ScenarioSetup[] scenarioSetups;

    public RoadSequence roadSequence;

    public float award1Value;

    public float award2Value;

    public bool overrideStartingDifficulty;

    public float startingDifficulty;
}

[Serializable]
public class StoryModeSettings : System.Object
{
    public bool canJump;

    public JumpingCharacterType jumpingCharacterType;

    public float jumpSensitivity;

    public bool receivesGifts;

    public AudioClip[] giftSounds;

    public GiftType[] gifts;

    public bool riderUsesWheelieAnimations;

    public WheeliePoseAnimationBundle[] riderPoseAnimations;

    public bool hasHornCapability;

    public AudioClip hornHonkSound;

    public GameObject storyMap;

    public bool usesAdditionalCarEntries;

    public CarDifficultyEntry[] additionalCarEntries;

    public StoryLevelSettings[] storyLevelSettings;

    public int[] storyIndexes;

    public StoryModeSettings() => this.jumpSensitivity = 0.5f;

    /// <summary>
    /// Example: with storyIndexes {0, 2, 2}, level 1 returns storyLevelSettings[2]; level 3 or
    /// above logs a warning and returns null, so callers must handle null.
    /// </summary>
    public virtual StoryLevelSettings GetStoryLevel(int level)
    {
        if (level >= this.storyIndexes.Length)
        {
            Debug.LogWarning("Attempting to access level " + level + " on storyIndexes but does not exist, check to see that levels are properly formatted");
            return null;
        }
        else
        {
            // Each value in storyIndexes must be a valid index into storyLevelSettings, or this
            // access throws.
            return this.storyLevelSettings[this.storyIndexes[level]];
        }
    }
}
