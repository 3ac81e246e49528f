using UnityEngine;

/// <summary>
/// Meaning of a scenario setup's extra data.
/// </summary>
public enum ScenarioDataType {
	None,
	Cop
};
