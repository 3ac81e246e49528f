using UnityEngine;

/// <summary>
/// Voice lines a character can play through BikeState.PlayVoiceDialog.
/// </summary>
public enum VocalSampleType {
	GiftPickup,
	Jump,
	Land,
	PulledOver,
	NailWarningVocals,
	NailDeathVocals,
	RocketBoost,
	RocketPickup,
	RocketBoostFinished,
	Crash,
	JumpBonus
};
