using UnityEngine;

/// <summary>
/// States of the bike engine sound in BikeState.
/// </summary>
public enum BikeSoundState {
	NoSound,
	Start,
	MotoLoop,
	WheelieUp,
	WheelieDown,
	Deaccelerate,
	Accelerate,
	Jump,
	Land,
	Busted,
	BustedStop
};
