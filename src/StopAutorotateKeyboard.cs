/*
 * An empty component: its Start and Update callbacks do nothing.
 */
using UnityEngine;

[System.Serializable]
public class StopAutorotateKeyboard : MonoBehaviour 
{
	public virtual void Update()
	{
	}

	public virtual void Start()
	{
	}
}
