/*
 * When spawned, shows either the coin or the first-aid model, depending on whether the current
 * daily bonus is first aid.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DailyBonusPickup : MonoBehaviour
{
	public GameObject coinObject;

	public GameObject firstAidObject;

	public virtual void OnSpawn()
	{
		var isFirstAid = DailyBonus.IsCurrentBonusFirstAid();
		coinObject.SetActive(!isFirstAid);
		firstAidObject.SetActive(isFirstAid);
	}

	public virtual void Main()
	{
	}
}
