/*
 * Slides the stats panel along x between -0.5 and 0. ScrollOut also refreshes StatWindow and sends
 * ActivatingUI; ScrollBack sends DeactivatingUI.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScrollTextUiStats : MonoBehaviour	
{
	
	public virtual IEnumerator Scroll(float start, float end, float duration, bool smooth) 
	{
		float startTime = Time.timeSinceLevelLoad;
		while (true)
		{
			float time = MathS.Clamp((Time.timeSinceLevelLoad - startTime) / duration, 0.0f, 1.0f);
			
			Vector3 position = transform.localPosition;
			if (smooth)
				position.x = MathS.SmoothStep(start, end, time);
			else
				position.x = MathS.Lerp(start, end, time);
			transform.localPosition = position;
			
			if (time >= 1.0f)
				break;
			
			yield return null;
		}
	}
	
	public virtual void ScrollOut() 
	{
		StartCoroutine(Scroll(-0.5f, 0, 0.15f, true));
		
		// The refresh starts as the slide begins, so the stats are current while they come into
		// view.
		StatWindow.GetInstance().RefreshStats();
		
		// Without DontRequireReceiver, Unity reports an error when no component on this object
		// handles the message.
		SendMessage ("ActivatingUI");
	}
	
	public virtual void ScrollBack() 
	{
		StartCoroutine(Scroll(0, -0.5f, 0.15f, true));
		
		SendMessage ("DeactivatingUI");
	}	
}
