using UnityEngine;

/// <summary>
/// Look of a BonusMeter.
/// </summary>
public enum BonusMeterStyle {
	Bar,
	Mocha,
	Krypton
};
