/*
 * Inspector settings for one scenario: per-lane warning types and text, jump and coin flags, an
 * optional shared speed and a scale factor. The three warning lanes default to None and speed
 * defaults to 10.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class ScenarioGlobalSettings : MonoBehaviour
{
	public LaneTypes[] warningLaneTypes = new[]{LaneTypes.None, LaneTypes.None, LaneTypes.None};
	
	public string scenarioWarningText;
	
	public bool isJumpScenario;
	
	public bool isCoinScenario;
	
	public bool useGlobalSpeed;
	
	public float speed = 10f;
	
	public bool spawnTrafficImmediatlyAfterScenario = false;

	public float scenarioScaleFactor = 1f;
	public ScenarioGlobalSettings() {
		this.warningLaneTypes = new[]{LaneTypes.None, LaneTypes.None, LaneTypes.None};
		this.speed = 10;
		this.scenarioScaleFactor = 1f;
	}
}
