using UnityEngine;

/// <summary>
/// Available play modes, as stored in the "GameMode" pref: 1 is story, 0 is survival.
/// </summary>
public enum GameMode {
	Story = 1,
	Survival = 0,
	STORY = Story,
	SURVIVAL = Survival
};
