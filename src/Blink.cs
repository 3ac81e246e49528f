/*
 * Switches this object's renderer on and off, each state lasting 1/blinkRate seconds of level
 * time.
 */
using UnityEngine;

public class Blink : MonoBehaviour {
	
	public float blinkRate = 1;

	private Renderer _renderer;

	public void Awake()
	{
		_renderer = renderer;
	}

	public void Update () {
		float rate = blinkRate;
		int number = Mathf.RoundToInt(Time.timeSinceLevelLoad * rate) % 2;
		_renderer.enabled = number == 0 ? false : true;
	}
}
