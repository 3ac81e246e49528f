/*
 * Whenever the object is enabled, this turns it off again if halloween or debugObject is set.
 */
using System;
using UnityEngine;
[Serializable]
public class SpecialFeature : MonoBehaviour
{
	public bool halloween;

	public bool coinSystemRelated;

	public bool debugObject;

	public virtual void OnEnable()
	{
		if (halloween)
			this.gameObject.SetActive(false);
		else
		{
			if (debugObject)
				this.gameObject.SetActive(false);
		}
	}
}
