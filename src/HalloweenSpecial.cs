/*
 * Plays a one-time fade on the assigned renderers when started: alpha is set to 0, then a 1 second
 * wait, a 2 second fade in at 0.5 per second, a 2 second hold and a 2 second fade out.
 */
using System;
using UnityEngine;

[Serializable]
public class HalloweenSpecial : MonoBehaviour
{
public Renderer[] renderers;
private Transform _transform;
public virtual System.Collections.IEnumerator DoAnim()
{
	float targetScale = 1.199383f;
	float initialScale = 30.0f;
	float scale = initialScale;
	float startTime = Time.timeSinceLevelLoad;
	float invSpeed = 0.25f;
	float alpha = 0;
foreach (var r in renderers)
{
	// Reading material gives each renderer its own material instance, so alpha changes stay on
	// these renderers.
	var c = r.material.color;
	c.a = 0;
	r.material.color = c;
}
yield return new WaitForSeconds(1);
	alpha = 0.0f;
	while (alpha < 1.0f)
	{
		alpha += Time.deltaTime * 0.5f;
		if (alpha > 1)
		{
			alpha = 1;
		}
		foreach (var r in renderers)
		{
			var c = r.material.color;
			c.a = alpha;
			r.material.color = c;
		}
		yield return null;
	}
	yield return new WaitForSeconds(2);
	alpha = 1.0f;
	while (alpha > 0.0f)
	{
		alpha -= Time.deltaTime * 0.5f;
		if (alpha < 0)
		{
			alpha = 0;
		}
		foreach (var r in renderers)
		{
			var c = r.material.color;
			c.a = alpha;
			r.material.color = c;
		}
		yield return null;
	}
}
public virtual void  Start()
{
	StartCoroutine(DoAnim());
}
public virtual void  Awake()
{
	_transform = transform;
}
}
