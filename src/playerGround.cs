/*
 * Each frame, moves this object vertically to the player's physics ground height plus offset,
 * keeping x and z unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class playerGround : MonoBehaviour
{
	public float offset = 0.1f;
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		var st = GlobalState.GetInstance();
		var groundHeight = st.playerObject.PhysicsGround() + offset;
		var p = transform.position;
		p.y = groundHeight;
		transform.position = p;
	}
}
