using UnityEngine;

/// <summary>
/// Action of a MiscButtonFunctions button.
/// </summary>
public enum MiscButtonFunctionType {
	GetMoreCoins,
	ViewFeaturedApp
};
