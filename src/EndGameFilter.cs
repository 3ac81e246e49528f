/*
 * Fades a renderer's material alpha from zero up to fadeDensity each time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EndGameFilter : MonoBehaviour
{
	public float localTime = 0;
	public float fadeDensity = 0.5f;
	public float fadeSpeed = 0.5f;
	
	/// <summary>
	/// Adds fadeSpeed alpha per second; with the defaults 0.5 and 0.5 the fade lasts about one
	/// second.
	/// </summary>
	public virtual IEnumerator LerpAlpha()
    {
		Color color = renderer.material.color;
		color.a = 0;
		renderer.material.color = color;
		while (renderer.material.color.a < fadeDensity)
        {
			color = renderer.material.color;
			color.a += Time.deltaTime * fadeSpeed;
			renderer.material.color = color;
			yield return 0;
		}
		// The last step can overshoot fadeDensity, so the alpha is set to exactly that value.
		color = renderer.material.color;
		color.a = fadeDensity;
		renderer.material.color = color;
	}
	
    public virtual void OnEnable() { StartCoroutine(LerpAlpha()); }
    
    public virtual void Main() {}
}
