using UnityEngine;

/// <summary>
/// The form the Krypton character is in.
/// </summary>
public enum KryptonStatus {
	Krypton,
	Hero,
	Villain
};
