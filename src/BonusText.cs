/*
 * Shows short animated bonus messages on this object's TextMesh. StartBonus and StartBonusEx
 * either queue a request or start it at once through _StartBonus, which resets position, scale and
 * colour, records the start time and plays an optional sound. With the queue on, ProcessBonuses
 * runs at the top of each Update and starts at most one queued message every two seconds. Update
 * animates scale, rotation or alpha by style and clears the text once bonusDuration has passed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the arguments of one deferred _StartBonus call while it waits in the queue.
/// </summary>
public class BonusTextParams
{
	public string txt;
	public AudioSource audioSource;
	public AudioClip sound;
	public float pitch;
	public bool changeYPos;
	public float posY;
	
	public BonusTextParams(string _txt, AudioSource _audioSource, AudioClip _sound, float _pitch, bool _changeYPos, float _posY)
	{
		txt = _txt;
		audioSource = _audioSource;
		sound = _sound;
		pitch = _pitch;
		changeYPos = _changeYPos;
		posY = _posY;
	}
}

public class BonusText : MonoBehaviour
{
	TextMesh textMesh;
	
	float bonusStartTime;
	float bonusDuration = 1.0f;
	
	public bool useQueue = true;
	public float pulseDuration = 1.4f;
	public float pulseAmplitude = 0.15f;
	public float stayDuration = 1.0f;
	public float fadeDuration = 0.5f;
	
	public int style = 0;
	
	public Color color = new Color(0.5f, 1.0f, 0.5f);
	
	Vector3 startPos;
	
	Color startColor;
	
	public Vector3 startScale;

	string noText = string.Empty;
	
	public BigFontSelector bigFontSelector;
	
	[HideInInspector]
	public Transform _transform;
	
	Renderer _renderer;
	
	public AudioSource _audio;
	
	void Awake ()
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		_transform =  transform;
		_renderer = renderer;
		bigFontSelector = (BigFontSelector)GetComponent(typeof(BigFontSelector));
		startPos = _transform.localPosition;
		Restart();
	}
	
	bool gotInitialCharScale = false;
	float initialCharScale = 1.0f;
	
	/// <summary>
	/// The first call records the current character size, and later calls scale from that recorded
	/// value, so repeated calls don't compound; e.g. an initial size of 0.1 with scale 0.5 gives
	/// 0.05.
	/// </summary>
	public void AdjustTextScale(float scale)
	{
		if(!gotInitialCharScale)
		{
			initialCharScale = textMesh.characterSize;
			gotInitialCharScale = true;
		}
		
		textMesh.characterSize = scale * initialCharScale;
	}
	
	void Update ()
	{
		ProcessBonuses();
		
		float deltaTime = GlobalState.time - bonusStartTime;
		
		if(deltaTime <= bonusDuration || textMesh.text == noText)
		{
			float scale;
			
			if(style == 0)
			{
				float angle = 0;
				
				if (deltaTime < pulseDuration)
				{
					// A sine wobble whose amplitude decays linearly from pulseAmplitude to zero
					// over pulseDuration.
					scale = 1 + Mathf.Sin(deltaTime * 20) * MathS.LerpUnclamped(pulseAmplitude, 0, deltaTime / pulseDuration);
					angle = Mathf.Sin(deltaTime * 10) * MathS.LerpUnclamped(pulseAmplitude * 5, 0, deltaTime / pulseDuration);
				}
				else
				{
					// After the pulse the text shrinks and spins; e.g. with fadeDuration 0.5, at
					// 0.25 s past the pulse the scale is 0.5.
					scale = 1 - (deltaTime - pulseDuration) / fadeDuration;
					angle = (deltaTime - pulseDuration) * 500;
				}
				
				_transform.localScale = new Vector3(scale, scale, scale);
				_transform.localEulerAngles = new Vector3(0, 0, angle);
			}
			else if(style == 1)
			{
				// Grows linearly to 1 plus pulseAmplitude by the end, and fades alpha once
				// pulseDuration has passed.
				float t = deltaTime / bonusDuration;
				scale = 1 + t * pulseAmplitude;
				
				_transform.localScale = new Vector3(scale, scale, scale);
				
				if (deltaTime > pulseDuration)
				{
					float alpha = Mathf.Clamp(1 - (deltaTime - pulseDuration) / fadeDuration, 0, 1);
					
					Color col = _renderer.material.color;
					col.a = alpha;
					_renderer.material.color = col;
				}
			}
			else if(style == 2)
			{
				// Grows from zero with smoothstep, holds full size for stayDuration, then fades
				// alpha.
				if (deltaTime < pulseDuration)
				{
					scale = MathS.SmoothStep(0, 1, deltaTime / pulseDuration);
					
					_transform.localScale = new Vector3(scale, scale, scale);
				}
				else if(deltaTime < pulseDuration + stayDuration)
				{
					_transform.localScale = Vector3.one;
				}
				else
				{
					_transform.localScale = Vector3.one;
					
					float alpha = Mathf.Clamp(1 - (deltaTime - (pulseDuration + stayDuration)) / fadeDuration, 0, 1);
					
					Color col = _renderer.material.color;
					col.a = alpha;
					_renderer.material.color = col;
				}
			}
		}
		else
		{
			textMesh.text = noText;
		}
	}
	
	Queue<BonusTextParams> queue = new Queue<BonusTextParams>();
	float nextBonusTime;
	
	public void ProcessBonuses()
	{
		if(!useQueue)
			return;
		
		if(queue.Count == 0)
			return;
		
		if(GlobalState.time >= nextBonusTime)
		{
			BonusTextParams bonus = (BonusTextParams)queue.Dequeue();
			nextBonusTime = GlobalState.time + 2.0f;
			_StartBonus(bonus.txt, bonus.audioSource, bonus.sound, bonus.pitch, bonus.changeYPos, bonus.posY);
		}
	}
	
	public void Restart()
	{
		if (!textMesh) 
		{
			return;
		}

		textMesh.text = string.Empty;
		gameObject.SetActive(true);
		// The colour is kept as startColor so that each new bonus can undo the alpha fade of the
		// previous one.
		_renderer.material.color = startColor = color;
	}
	
	public void _StartBonus(string txt, AudioSource audioSource, AudioClip sound, float pitch, bool changeYPos, float posY)
	{
		textMesh.text = txt;
		bonusStartTime = GlobalState.time;
		
		if(style == 2)
		{
			// With the defaults this is 1.4 + 1.0 + 0.5 = 2.9 s, while the other styles get 1.4 +
			// 0.5 = 1.9 s.
			bonusDuration = pulseDuration+stayDuration+fadeDuration;
		}
		else
		{
			bonusDuration = pulseDuration+fadeDuration;
		}

		// Resetting to the Awake position first means a Y override lasts only for this message.
		_transform.localPosition = startPos;
		if(changeYPos)
		{
			Vector3 temp = _transform.localPosition;
			temp.y = posY;
			_transform.localPosition = temp;			
		}
		
		if(style == 2)
		{
			// Style 2 grows from zero, while the other styles start at full size.
			_transform.localScale = Vector3.zero;
		}
		else
		{
			_transform.localScale = Vector3.one;
		}

		_renderer.material.color = startColor;
		
		// When a sound is given, audioSource must be set; with no sound, no audio is touched.
		if(sound != null)
		{
			audioSource.pitch = pitch;
			audioSource.PlayOneShot(sound);
		}
	}
	
	public void StartBonus(string txt, AudioClip sound, bool changeYPos, float posY)
	{
		StartBonusEx(txt, _audio, sound, 1.0f, changeYPos, posY);
	}
	
	public void StartBonusEx(string txt, AudioSource audioSource, AudioClip sound, float pitch, bool changeYPos, float posY)
	{
		if(useQueue)
		{
			queue.Enqueue(new BonusTextParams(txt, audioSource, sound, pitch, changeYPos, posY));	
		}
		else
		{
			_StartBonus(txt, audioSource, sound, pitch, changeYPos, posY);
		}

		// Runs a frame at once, so a queued message whose slot is free starts now and its first
		// animation step is applied.
		Update();
	}
}
