using UnityEngine;

/// <summary>
/// States of trafficDirector's scenario state machine.
/// </summary>
public enum ScenarioStates {
	Hold,
	PrepareScenario,
	ExecuteScenario,
	CheckEndScenario,
	FinishScenario,
	SpawnFinishLine,
	FinishLevel
};
