using UnityEngine;

/// <summary>
/// Kinds of traffic vehicle.
/// </summary>
public enum CarName {
	Sedan,
	Tahoe,
	Mustang,
	Lotus,
	Semi,
	Hurst,
	EnemyMoto,
	Bus
};
