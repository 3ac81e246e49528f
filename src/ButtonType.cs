using UnityEngine;

/// <summary>
/// Action of a playTextMenu button.
/// </summary>
public enum ButtonType {
	Play,
	Store
};
