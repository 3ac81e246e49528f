/*
 * A component whose Awake and Main are both empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DevLoader : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	public virtual void Main()
	{
	}
}
