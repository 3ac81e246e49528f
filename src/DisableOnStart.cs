/*
 * Deactivates its own GameObject on Start, so it stays active only until then.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DisableOnStart : MonoBehaviour
{
	public virtual void Start()
	{
		gameObject.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
