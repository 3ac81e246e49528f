/*
 * Serializable per-bike settings for lane changing and rider lean animation. The constructor sets
 * defaults: lane-change acceleration 2, lane-change velocity between 0.25 and 1, and a 15 degree
 * lean limit.
 */
using System;
using UnityEngine;

[Serializable]
public class MotorcycleControl
{
    public bool canLaneSplit;
    public float laneChangeAccel;
    public float laneChangeMaxVel;
    public float laneChangeMinVel;
    public Animation riderAnimations;
    public float leanAnimMaxAngle;
    public bool hasLeanAnims;
    public MotorcycleControl()
    {
        laneChangeAccel = 2f;
        laneChangeMaxVel = 1f;
        laneChangeMinVel = 0.25f;
        leanAnimMaxAngle = 15f;
    }
}
