using UnityEngine;

/// <summary>
/// Action of a game-over CharacterReselect button.
/// </summary>
public enum EndGameButtonType {
	CharSelect,
	Store
};
