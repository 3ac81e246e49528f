/*
 * Copies a Unity Touch's finger id, phase, position and movement delta into plain serializable
 * fields.
 */
using UnityEngine;

[System.Serializable]
public class MyTouch {
	public int fingerId;
	public TouchPhase phase;
	public Vector2 position;
	public Vector2 deltaPosition;

	public MyTouch(Touch touch) {
		fingerId = touch.fingerId;
		phase = touch.phase;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
	}

	public MyTouch() {}
}
