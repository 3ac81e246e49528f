using UnityEngine;

/// <summary>
/// Kinds of score award handled by playerScript.AddScoreEx.
/// </summary>
public enum BonusType {
	None,
	Bonus,
	Wheelie,
	Jump,
	JumpTrick,
	LandedJump,
	EnemyMotoNeutralized,
	RocketPickup,
	Slalom,
	BonusCone,
	HazardCone,
	Car,
	Gift,
	Coin,
	MegaCoin,
	DailyBonusCoin,
	DailyBonusFirstAid
};
