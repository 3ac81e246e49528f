using UnityEngine;

/// <summary>
/// Warning shown for one lane before a scenario.
/// </summary>
public enum LaneTypes {
	None,
	Hazard,
	Bonus,
	Bus
};
