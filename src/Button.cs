/*
 * A touch button driven by its OnFinger methods. Plain buttons scale up by buttonScaleMultiplier
 * while pressed and go back to startScale on release or when the finger leaves, with optional
 * sounds. Radio buttons skip this and hand selection to their RadioButtonController, while
 * OnRadioSelect and OnRadioUnselect set their scale and highlight colour. Back buttons publish
 * themselves in a static field while they are visible.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
	Transform _transform;
	
	public AudioSource _audio;
	
	public AudioClip buttonUpSound;
	public AudioClip buttonDownSound;
	
	Renderer _renderer;
	
	public bool useScalingFX = true;
	public bool reverseRadioButtonScale = false;
	public float buttonScaleMultiplier = 1.25f;
	
	public bool radioButton = false;
	
	public bool useAudio = true;
	
	Vector3 startScale;
	
	public Color startColor = new Color(1.0f, 1.0f, 1.0f);
	public Color highLightColor = new Color(1.0f, 0.419f, 0.027f);
	
	public RadioButtonController radioButtonController;
	
	public bool isBackButton = false;
	
	[System.NonSerialized]
	public static Button currentBackButton;
	
	void Awake()
	{
		_transform =  transform;
		
		// Falls back to the main camera's AudioSource when no source is assigned.
		if(Camera.main != null && !_audio)
		{
			_audio = Camera.main.GetComponent(typeof(AudioSource)) as AudioSource;
		}
		
		_renderer = renderer;
		startScale = _transform.localScale;
	}

	void Start ()
	{
	}
	
	public virtual void OnFingerUp()
	{
		// Radio buttons keep their selection scale after the finger is released.
		if(radioButton)
			return;
		
		if(useScalingFX)
		{
			Vector3 pos = _transform.position;
			_transform.localScale = startScale;
			_transform.position = pos;
		}
		
		if(useAudio && buttonUpSound)
			_audio.PlayOneShot(buttonUpSound);
	}

	public virtual void OnFingerDown()
	{
		if(useAudio && buttonDownSound)
			_audio.PlayOneShot(buttonDownSound);
		
		if(radioButton)
		{
			radioButtonController.SelectRadioButton(this);
		}
		else
		{
			if(useScalingFX)
			{
				Vector3 pos = _transform.position;
				_transform.localScale = startScale * buttonScaleMultiplier;
				_transform.position = pos;
			}
		}
	}
	
	public virtual void OnFingerOut ()
	{	
		if (radioButton)
			return;
		
		if(useScalingFX)
		{
			Vector3 pos = _transform.position;
			_transform.localScale = startScale;
			_transform.position = pos;
		}
	}
	
	public virtual void OnFingerUpButOut()
	{
		OnFingerOut();
	}
	
	public virtual void OnRadioSelect ()
	{
		Vector3 pos = _transform.position;
		
		// By default the selected button sits at startScale and unselected ones at startScale
		// times the multiplier, e.g. 1.25; this flag swaps the two.
		if(reverseRadioButtonScale)
			_transform.localScale = startScale * buttonScaleMultiplier;
		else
			_transform.localScale = startScale;
		
		_transform.position = pos;
		_renderer.material.color = highLightColor;
	}
	
	public virtual void OnRadioUnselect ()
	{	
		Vector3 pos = _transform.position;
		
		if(reverseRadioButtonScale)
			_transform.localScale = startScale;
		else
			_transform.localScale = startScale * buttonScaleMultiplier;
		
		_transform.position = pos;
		_renderer.material.color = startColor;
	}
	
	void OnBecameVisible()
	{	
		if(!isBackButton)
			return;
		
		currentBackButton = this;
	}

	void OnBecameInvisible()
	{	
		if(!isBackButton)
			return;
		
		if(currentBackButton == this)
			currentBackButton = null;
	}

	void OnDisable()
	{
		if(currentBackButton == this)
			currentBackButton = null;
	}
}
