/*
 * Draws a radial gauge that follows the player. LateUpdate keeps the parent at the player's
 * position plus posOffset, facing away from the camera's forward. SetPercent turns this object
 * about z and colours gageRenderer, and a rising value or a forced call starts a fade-in that
 * turns into a fade-out 1.5 seconds later. Update moves one shared alpha on both renderers.
 * FlashGage starts a cooldown that wiggles the parent and keeps the gauge shown; while it lasts,
 * SetPercent neither recolours nor restarts fades. Start must run first, because it caches the
 * parent and player before calling Restart.
 */
using System;
using UnityEngine;

[Serializable]
public class Gage : MonoBehaviour
{
	public Renderer gageRenderer;
	
	public Color upColor, downColor;
	
	public float percent;
	
	public bool burstStyle = false;
	
	public Vector3 posOffset = new Vector3(0, 1.8f, -2.5f);
	
	/// <summary>
	/// upRgb holds upColor and downRgb downColor as RGB, captured in Restart; later colour edits
	/// take effect only after Restart.
	/// </summary>
	private Vector3 upRgb, downRgb, curVector;
	
	private float fadeDuration = 1f;
	private float fadeOutTime;
	[HideInInspector]
	public float alpha;
	
	// Do our own updating of transform.forward because billboard script is somewhat broken
	private Transform parentTransform;
	
	// Needed for faster access
	private Transform _transform;
	private Renderer _renderer;
	
	private playerScript playerObject;
	private Transform mainCameraTransform;
	
	/// <summary>
	/// 0 means no cooldown, because GlobalState.time is already past it.
	/// </summary>
	private float cooldownEndTime = 0;
	
	private int fadeDir;
	
	public virtual void Start()
	{
		_transform = transform;
		// The gauge's own renderer, separate from gageRenderer; both take the same alpha.
		_renderer = renderer;
		parentTransform = _transform.parent;
		
		playerObject = GlobalState.GetInstance().playerObject;
		Restart();
	}
	
	public virtual void Restart()
	{
		upRgb = new Vector3(upColor.r, upColor.g, upColor.b);
		downRgb = new Vector3(downColor.r, downColor.g, downColor.b);
		// -140 degrees is the dial angle for percent 0.
		transform.localEulerAngles = new Vector3(
			transform.localEulerAngles.x, 
			transform.localEulerAngles.y, 
			-140);
		gageRenderer.material.color = downColor;
		
		gageRenderer.material.color = new Color(
			gageRenderer.material.color.r, 
			gageRenderer.material.color.g, 
			gageRenderer.material.color.b, 
			0);
		
		_renderer.material.color = new Color(_renderer.material.color.r, _renderer.material.color.g, _renderer.material.color.b, 0);
		
		_renderer.enabled = true;
		gageRenderer.enabled = true;
		fadeDir = 0;
		
		percent = 0;
		alpha = 0;
		// Cached here and not in Start, so LateUpdate relies on Restart having run.
		mainCameraTransform = Camera.main.transform;
		
		cooldownEndTime = 0;
		// Burst style.
		if (burstStyle)
			fadeDuration = 0.2f;
		else
			fadeDuration = 1f;
		
		// With cooldownEndTime at 0, this forced call sets fadeDir to 1, replacing the 0 set
		// above, so Restart makes the gauge fade in.
		SetPercent(0, true);
	}
	
	public virtual void SetPercent(float _percent, bool force)
	{
		bool up = false;
		_percent = MathS.Clamp01(_percent);
		if (percent == _percent && !force) return;
		
		if (_percent > percent) up = true;
		
		percent = _percent;
		
		// During a cooldown the gauge colour is left unchanged.
		if (GlobalState.time > cooldownEndTime)
		{
			if (percent < 0.5f)
				gageRenderer.material.color = new Color(downColor.r, downColor.g, downColor.b, alpha);
			else
			{
				// Above half it blends from downColor to upColor: percent 0.75 gives t 0.5,
				// halfway between them, and percent 1 gives upColor.
				curVector = Vector3.Lerp(downRgb, upRgb, (percent - 0.5f) * 2);
				gageRenderer.material.color = new Color(curVector.x, curVector.y, curVector.z, alpha);
			}
		}
		
		// A 280 degree sweep: percent 0 gives -140, 0.5 gives 0 and 1 gives 140.
		float angle = 280 * percent - 140;
		Vector3 vector = _transform.localEulerAngles;
		_transform.localEulerAngles = new Vector3(vector.x, vector.y, angle);
		
		// A falling value without force neither shows the gauge nor delays its fade-out.
		if (up || force) 
			if (GlobalState.time >= cooldownEndTime)
			{
				fadeDir = 1;
				fadeOutTime = GlobalState.time + 1.5f;
			}
	}
	
	public virtual void FlashGage(float cooldownTime)
	{
		cooldownEndTime = GlobalState.time + cooldownTime;
		StartCoroutine(GarletecUtils.CustomWiggle(_transform.parent, cooldownTime, 20));
		fadeDir = 1;
		// The fade-out starts when the cooldown ends.
		fadeOutTime = GlobalState.time + cooldownTime;
	}
	
	public virtual void LateUpdate()
	{
		// Runs in LateUpdate, so it uses the player's position after that frame's movement.
		parentTransform.forward = -mainCameraTransform.forward;
		parentTransform.position = playerObject.transform.position + posOffset;
	}
	
	public virtual void Update()
	{
		if (GlobalState.time >= fadeOutTime) fadeDir = -1;
		
		if (fadeDir == -1)
		{
			// alpha changes by 1/fadeDuration per second: a full fade takes 1 second, or 0.2 in
			// burst style.
			alpha -= GlobalState.deltaTime * (1 / fadeDuration);
			if (alpha < 0)
			{
				fadeDir = 0;
				alpha = 0;
			}
			Color color = _renderer.material.color;
			_renderer.material.color = new Color(color.r, color.g, color.b, alpha);
			Color gageColor = gageRenderer.material.color;
			gageRenderer.material.color = new Color(gageColor.r, gageColor.g, gageColor.b, alpha);
		}
		else if (fadeDir == 1)
		{
			alpha += GlobalState.deltaTime * (1 / fadeDuration);
			if (alpha > 1)
			{
				fadeDir = 0;
				alpha = 1;
			}
			
			Color color = _renderer.material.color;
			_renderer.material.color = new Color(color.r, color.g, color.b, alpha);
			Color gageColor = gageRenderer.material.color;
			gageRenderer.material.color = new Color(gageColor.r, gageColor.g, gageColor.b, alpha);
		}
	}
}
