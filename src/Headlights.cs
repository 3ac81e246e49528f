/*
 * Disables the object on Start with odds of two in five.
 */
using System;

using UnityEngine;

public class Headlights : MonoBehaviour
{
	public virtual void Start()
	{
		// The int overload excludes 5, so rnd is 0 to 4, and only 3 and 4 disable.
		int rnd = UnityEngine.Random.Range(0, 5);
		if(rnd > 2)
			gameObject.SetActive(false);
	}
}
