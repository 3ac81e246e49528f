/*
 * Drives a short-lived floating text label in 3D. SetText fills in the text, colour, scale, motion
 * and an optional sound, then activates the object. Update waits for the start delay, then moves
 * the label and, when fading is set, lowers its alpha until lifeTime runs out and the object
 * deactivates.
 */
using UnityEngine;

[System.Serializable]
public class FloatingText3D : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake so SetText and Update avoid repeated component lookups.
	/// </summary>
	[HideInInspector]
	public Renderer _renderer;
	[HideInInspector]
	public Transform _transform;
	
	private TextMesh textMesh;
	
	private float lifeTime;
	
	private Vector3 vel;
	
	private float startTime;
	private bool fade;
	private Color col;
	private float scale;
	
	private BigFontSelector bigFontSelector;
	
	private AudioSource normalAudio;
	private AudioSource pitchedAudio;
	
    public virtual void Awake()
    {
		_renderer = this.renderer;
		_transform = this.transform;
		
		pitchedAudio = GlobalState.GetInstance().pitchedBonusAudio;
		normalAudio = GlobalState.GetInstance().normalBonusAudio;
		
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		
		bigFontSelector = (BigFontSelector)GetComponent(typeof(BigFontSelector));
	}
	
    /// <summary>
    /// startTime is GlobalState.time plus _delay, and all later timing is measured from it rather
    /// than from this call.
    /// </summary>
    public virtual void SetText(string txt, Vector3 _vel, float _lifeTime, Color _color, bool _fade, float _scale, AudioClip audioClip, float audioPitch, float _delay)
    {
		textMesh.text = txt;
		vel = _vel;
		lifeTime = _lifeTime;
		fade = _fade;
		startTime = GlobalState.time + _delay;
		col = _color;
		scale = _scale;
		_renderer.material.color = col;
		_transform.localScale = new Vector3(scale, scale, scale);
		
		if (audioClip != null)
        {
			// The shared pitched source is restarted with the new pitch, while any other clip
			// plays as a one-shot on the normal source so it can overlap.
			if (audioClip == pitchedAudio.clip)
            {
				pitchedAudio.pitch = audioPitch;
				pitchedAudio.Play();
			}
			else
            {
				normalAudio.PlayOneShot(audioClip);
			}
		}
		
		// A delayed label stays hidden until Update sees its start time.
		if (_delay > 0)
			_renderer.enabled = false;
		
		this.gameObject.SetActive(true);
	}
	
    public virtual void Update()
    {
		if (GlobalState.time < startTime)
			return;
		
		if (!_renderer.enabled)
			_renderer.enabled = true;
		
		// Example: lifeTime 2 and 1 second past startTime gives lerp 0.5, so a fading label has
		// alpha 0.5.
		float lerp = MathS.Clamp01((GlobalState.time - startTime) / lifeTime);
		
		// With lifeTime 0 the label deactivates on its first active frame, so the lerp value is
		// never used.
		if (GlobalState.time >= startTime + lifeTime)
        {
			this.gameObject.SetActive(false);
		}
		else
        {
			_transform.localPosition += (vel * GlobalState.deltaTime);
			if (fade)
				_renderer.material.color = new Color(col.r, col.g, col.b, 1 - lerp);
		}
	}
    
    public virtual void Main() {}
}
