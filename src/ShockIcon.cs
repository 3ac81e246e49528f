/*
 * Scales the icon along y and tints it from startColor to endColor by a 0..1 percent, fades its
 * alpha in and out, and turns it to face away from the main camera every frame. SetPercent and
 * Alert start a fade-in and set fadeOutTime, and Update moves alpha by fadeDir until that time
 * passes. SpringUp is a coroutine that plays a green squash-and-wiggle; while it runs, SetPercent
 * only records futurePercent. Awake must run before Restart, because Restart reaches Update, which
 * uses the cached renderer and camera.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ShockIcon : MonoBehaviour
{
	// Scale from initial scale to target scale.
	public Color startColor = Color.white, 
		endColor = Color.red;
	public float initialScale = 1.0f;
	public float targetScale = 0.5f;
	
	// Needed for faster access
	private Transform _transform;
	private Renderer _renderer;
	
	/// <summary>
	/// Hidden in the Inspector; it is written only by SetPercent and SpringUp.
	/// </summary>
	[HideInInspector]
	public float percent;
	
	public float fadeInDuration = 0.5f;
	public float fadeOutDuration = 0.5f;
	// Fade dir. -1 == out; 0 == none; 1 == in.
	private int fadeDir = 1;
	/// <summary>
	/// Once GlobalState.time reaches this, Update switches fadeDir to -1.
	/// </summary>
	private float fadeOutTime;
	private float alpha;
	
	private Transform mainCameraTransform;
	
	// When pendingPercent is set, future setPercent calle will modify futurePercent instead
	// of instantly setting changing it.
	private float futurePercent;
	private bool pendingPercent;
	private bool springingUp;
	
	public virtual void Awake()
	{
		_transform = transform;
		// Assuming only 1 renderer
		_renderer = GetComponentInChildren(typeof(Renderer)) as Renderer;
		mainCameraTransform = Camera.main.transform;
	}
	
	public virtual void Start()
	{
		Restart();
	}
	
	public virtual void Restart()
	{
		// force is needed because percent already holds 0, and without it the scale and colour
		// would not be applied.
		SetPercent(0, true);
		fadeDir = 1;
		alpha = 0;
		// Called directly so the new alpha and camera facing apply before the first rendered
		// frame.
		Update();
	}
	
	public virtual void SetPercent(float _percent, bool force)
	{
		// While SpringUp runs, the value is stored and the scale is left alone.
		if (springingUp)
		{
			pendingPercent = true;
			futurePercent = _percent;
			return;
		}
		
		_percent = MathS.Clamp01(_percent);
		// An unchanged value without force returns early, so repeated calls do not push
		// fadeOutTime back.
		if (percent == _percent && !force) return;
		percent = _percent;
		
		// With the defaults, percent 0 gives y scale 1.0, 0.5 gives 0.75 and 1 gives 0.5; x and z
		// are kept.
		float scale = MathS.LerpUnclamped (initialScale, targetScale, percent);
		Vector3 scaleV = _transform.localScale;
		_transform.localScale = scaleV = new Vector3(scaleV.x, scaleV.y = scale, scaleV.z);
		// Color.Lerp also blends alpha, but fadeDir is set to 1 below, so the next Update
		// overwrites it with the fade alpha.
		_renderer.material.color = Color.Lerp(startColor, endColor, percent);
		
		fadeDir = 1;
		// The icon stays up about one second after its last change, then fades out.
		fadeOutTime = GlobalState.time + 1;
	}
	
	public virtual void Alert()
	{
		// && binds before ||, so the icon is shown again only while it fades out from below full
		// alpha or sits hidden and idle. A visible or fading-in icon keeps its current
		// fadeOutTime.
		if (alpha < 1 && fadeDir == -1 || alpha <= 0 && fadeDir == 0)
		{
			fadeDir = 1;
			fadeOutTime = GlobalState.time + 2;
		}
	}
	
	public virtual IEnumerator SpringUp()
	{
		// A second call while one is running ends at once, so the animations never overlap.
		if (springingUp) yield break;
		
		springingUp = true;
		alpha = 1;
		// fadeDir 0 holds alpha at 1 until fadeOutTime, two seconds later, then Update fades it
		// out.
		fadeDir = 0;
		fadeOutTime = GlobalState.time + 2;
		
		StartCoroutine(GarletecUtils.Wiggle(_transform));
		
		_renderer.material.color = Color.green;
		// iscale falls from 1 to 0 at four per second, about a quarter second. The y scale moves
		// from targetScale (0.5) back to initialScale (1.0).
		for (float iscale = 1.0f; iscale >= 0; iscale -= GlobalState.deltaTime * 4)
		{
			float scale = MathS.LerpUnclamped (initialScale, targetScale, iscale);
			Vector3 scaleV = _transform.localScale;
			_transform.localScale = scaleV = new Vector3(scaleV.x, scaleV.y = scale, scaleV.z);
			yield return null;
		}
		// Slam lol.
		for (float t = 0; t < 1; t += GlobalState.deltaTime)
		{
			// Holds y at initialScale for about one second of frames.
			float scale = initialScale;
			Vector3 scaleV = _transform.localScale;
			_transform.localScale = scaleV = new Vector3(scaleV.x, scaleV.y = scale, scaleV.z);
			yield return null;
		}
		
		// The y scale ends at 1 whatever initialScale is, and the colour ends white instead of a
		// percent-based tint.
		Vector3 endScale = _transform.localScale;
		endScale.y = 1.0f;
		_transform.localScale = endScale;
		
		_renderer.material.color = Color.white;
		springingUp = false;
		// In case there's been another set percent call while doing this
		if (pendingPercent)
		{
			pendingPercent = false;
			SetPercent(futurePercent, true);
		}
	}
	
	public virtual void Update()
	{
		// Passing fadeOutTime overrides any fade-in still in progress.
		if (GlobalState.time >= fadeOutTime) fadeDir = -1;
		
		if (fadeDir == -1)
		{
			// alpha drops by 1/fadeOutDuration per second, so the default 0.5 takes it from 1 to 0
			// in half a second.
			alpha -= GlobalState.deltaTime * (1 / fadeOutDuration);
			if (alpha < 0)
			{
				fadeDir = 0;
				alpha = 0;
			}
			Color color = _renderer.material.color;
			_renderer.material.color = color = new Color(color.r, color.g, color.b, alpha);
		}
		else if (fadeDir == 1)
		{
			alpha += GlobalState.deltaTime * (1 / fadeInDuration);
			if (alpha > 1)
			{
				fadeDir = 0;
				alpha = 1;
			}
			
			Color color = _renderer.material.color;
			_renderer.material.color = color = new Color(color.r, color.g, color.b, alpha);
		}

		// Points the icon opposite to the camera's forward each frame.
		_transform.forward = -mainCameraTransform.forward;
	}
}
