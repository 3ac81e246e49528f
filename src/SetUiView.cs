/*
 * Holds two scale values set in the Inspector; Start does nothing.
 */
using UnityEngine;

[System.Serializable]
public class SetUiView : MonoBehaviour	
{
	public float scaleX;
	public float scaleY;
	
	public virtual void Start () 
	{
	}
}
