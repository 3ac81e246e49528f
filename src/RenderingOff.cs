/*
 * Hides this object's renderer when it starts and leaves the object itself active.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class RenderingOff : MonoBehaviour
{
	public virtual void  Start()
	{
		renderer.enabled = false;
	}
	public RenderingOff() {
	}
}
