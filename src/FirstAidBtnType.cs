using UnityEngine;

/// <summary>
/// Action of a first-aid-kit button.
/// </summary>
public enum FirstAidBtnType {
	USE_FIRST_AID,
	DECLINE_FIRST_AID
};
