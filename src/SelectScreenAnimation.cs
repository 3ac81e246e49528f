/*
 * When Start runs, slides the object's local y from 1 down to 0 and keeps x and z.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SelectScreenAnimation : MonoBehaviour
{
	public virtual IEnumerator DoIntroAnimation()
	{
		float y = 1.0f;
		
		while(y > 0)
		{
			// At three units per second this takes about a third of a second, and MoveTowards
			// lands exactly on 0, so the loop ends.
			y = Mathf.MoveTowards (y, 0.0f, Time.deltaTime * 3);
			var pos = transform.localPosition;
			pos.y = y;
			transform.localPosition = pos;
			
			yield return null;
		}
	}
	
	public virtual void Start()
	{
		StartCoroutine(DoIntroAnimation());
	}
}
