using UnityEngine;

/// <summary>
/// Player value a PlayerVarTextDisplay shows.
/// </summary>
public enum PlayerVariable {
	Score,
	HighScore,
	StoryHighScore,
	WheelieTime,
	PoseTime,
	GameTime,
	CopDistance,
	CoinAmount
};
