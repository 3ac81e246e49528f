using UnityEngine;

/// <summary>
/// Setting for one bike particle effect in playerScript.SetBikeFX: on, off, or left as it is.
/// </summary>
public enum BikeFXState {
	On,
	Off,
	Ignore
};
