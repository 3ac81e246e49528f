/*
 * Slides the object along local x between -0.07 and 0 over 0.15 s with smoothstep easing, each
 * call starting its own coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScrollPause : MonoBehaviour
{
	public virtual void Update()
	{
	}
	
	public virtual IEnumerator Scroll(float start, float end, float duration, bool smooth)
	{
		float startTime = Time.timeSinceLevelLoad;
		for(;;)
		{
			// Elapsed fraction clamped to 0..1, so the final frame lands exactly on end before the
			// loop exits.
			float t = MathS.Clamp((Time.timeSinceLevelLoad - startTime) / duration, 0, 1); 
			
			var pos = transform.localPosition;
			if(smooth)
				pos.x = MathS.SmoothStep(start, end, t);
			else
				pos.x = MathS.Lerp(start, end, t);
			transform.localPosition = pos;
			
			if(t >= 1.0f)
				break;
			
			yield return null;
		}
	}
	
	public virtual void ScrollOut()
	{
		StartCoroutine(Scroll(-0.07f, 0, 0.15f, true));
	}
	
	public virtual void ScrollBack()
	{
		StartCoroutine(Scroll(0, -0.07f, 0.15f, true));	
	}
}
