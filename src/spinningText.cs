/*
 * Animates a TextMesh pop-up: StartAnimation sets the text and the start time, then each Update
 * scales it from startScale to endScale and turns it about z from startSpin to endSpin over 1/spd
 * seconds, then holds it there.
 */
using System;
using UnityEngine;

[Serializable]
public class spinningText : MonoBehaviour
{
	public float startScale;
	public float endScale = 0.3f;
	public float startSpin;
	public float endSpin;
	public float startTime;
	public float spd = 3.0f;
	public TextMesh textMesh;
	
	public virtual void Update()
	{
		// An empty text skips the animation entirely.
		if (textMesh.text == string.Empty) return;
		float deltaTime = GlobalState.time - startTime;
		// With spd 3 the animation completes one third of a second after StartAnimation.
		float nCur = MathS.Clamp(deltaTime * spd, 0, 1);
		
		Vector3 startV = new Vector3(startScale, startScale, startScale);
		Vector3 endV = new Vector3(endScale, endScale, endScale);
		float spin = MathS.LerpUnclamped (startSpin, endSpin, nCur);
		
		transform.localScale = MathS.Vector3Lerp (startV, endV, nCur);
		transform.localEulerAngles = new Vector3(0, 0, spin);
	}
	
	public virtual void Start()
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
	}
	
	public virtual void StartAnimation(string txt)
	{
		transform.localScale = new Vector3(startScale, startScale, startScale);
		startTime = GlobalState.time;
		textMesh.text = txt;
	}
}
