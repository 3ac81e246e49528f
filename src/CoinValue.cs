using UnityEngine;

/// <summary>
/// Size of a coin pickup; the values match the numbers in trafficDirector's coin tables.
/// </summary>
public enum CoinValue {
	Small = 0,
	Medium = 1,
	Large = 2
};
