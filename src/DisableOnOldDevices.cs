/*
 * A component whose Start and Main are both empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DisableOnOldDevices : MonoBehaviour
{
	public virtual void Start()
	{		
	}

	public virtual void Main()
	{
	}
}
