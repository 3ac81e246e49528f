using UnityEngine;

/// <summary>
/// The playable character a BikeSettings belongs to.
/// </summary>
public enum CurrentCharacter {
	ScaryHarry,
	AgentNikita,
	Ricky,
	PocketMike,
	Kim
};
