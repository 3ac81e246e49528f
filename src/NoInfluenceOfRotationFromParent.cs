/*
 * Keeps this object at the world rotation it had at Start, whatever its parent does, by resetting
 * the rotation after each frame's updates.
 */
using UnityEngine;

[System.Serializable]
public class NoInfluenceOfRotationFromParent : MonoBehaviour
{
	private Quaternion initialRot;
	private Transform _transform;
	
	public virtual void Start ()
	{
		_transform = transform;
		initialRot = _transform.rotation;
	}

    public virtual void LateUpdate ()
	{
		_transform.rotation = initialRot;
	}
}
