using UnityEngine;

/// <summary>
/// Which items of a scenario count for the slalom bonus.
/// </summary>
public enum ScenarioSlalomType {
	None,
	All,
	CarsOnly,
	ObjectsOnly
};
