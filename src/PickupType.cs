using UnityEngine;

/// <summary>
/// What a spawned object gives the player when picked up; None for ordinary traffic.
/// </summary>
public enum PickupType {
	None,
	Gift,
	Coin,
	Pumpkin,
	BonusScoreMultiplier,
	BonusFrenzy,
	BonusMagnet,
	BonusMegaCoin,
	BonusDailyCoin,
	RocketPart
};
