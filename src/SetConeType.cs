/*
 * Holds per-cone settings for other scripts: type, orientation, slalom value and deactivation z,
 * defaulting to orange, 10 and 5.
 */
using System;
using UnityEngine;
[Serializable]
public class SetConeType : MonoBehaviour
{
	public GameConeType curConeType;

	public ConeOrientation curConeOrientation;

	public float coneSlalomValue;

	public float deactivateZ;

	public SetConeType()
	{
		curConeType = GameConeType.Orange;
		coneSlalomValue = 10f;
		deactivateZ = 5f;
	}

	public virtual void Main()
	{
	}
}
