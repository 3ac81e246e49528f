/*
 * Holds a scenario's warning data: per-lane types, text and a jump flag; three lanes default to
 * None.
 */
using System;
using UnityEngine;

[Serializable]
public class ScenarioWarnings : MonoBehaviour
{
    public LaneTypes[] warningLaneTypes;
    
    public string scenarioWarningText;
    
    public bool isJumpScenario;
    
    public ScenarioWarnings()
    {
        warningLaneTypes = new LaneTypes[] { LaneTypes.None, LaneTypes.None, LaneTypes.None };
    }
    
    public virtual void Main()
    {
    }
}
