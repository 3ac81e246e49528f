/*
 * Drives a boost shield. SetState switches effects when the state changes and fades shield, flame
 * and sound by a 0..1 factor, while Update scrolls the shield texture. InitBoostEffect resets to
 * None, which hides the object.
 */
using System;
using UnityEngine;
[Serializable]
public class ShieldFX : MonoBehaviour
{
	private Vector2 uvOffset;

	private Renderer _renderer;

	private AudioSource _audio;

	private float initialAlpha;

	private float initialFlameAlpha;

	public Renderer flame;

	public ParticleSystem[] particles;

	public AudioClip explosionSound;

	private BoostState state;

	public virtual void Awake()
	{
		_renderer = (Renderer)GetComponent(typeof(Renderer));
		_audio = (AudioSource)GetComponent(typeof(AudioSource));
		// Starting alphas are cached so that fading always scales from the original values rather
		// than compounding.
		initialAlpha = _renderer.material.color.a;
		initialFlameAlpha = flame.material.color.a;
	}

	public virtual void InitBoostEffect(bool useFlame)
	{
		SetState(BoostState.None, 0f);
		flame.enabled = useFlame;
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].Stop();
		}
	}

	public virtual void SetState(BoostState boostState, float alpha)
	{
		// None is handled on every call, so it always deactivates the object and skips fading; the
		// other states act once per change.
		if (boostState != state || boostState == BoostState.None)
		{
			state = boostState;
			switch (state)
			{
			case BoostState.Boosting:
				gameObject.SetActive(true);
				flame.gameObject.SetActive(true);
				foreach (ParticleSystem particleSystem in particles)
				{
					particleSystem.Play();
				}
				_audio.PlayOneShot(explosionSound);
				break;
			case BoostState.SlowingDown:
				flame.gameObject.SetActive(false);
				foreach (ParticleSystem particleSystem in particles)
				{
					particleSystem.Stop();
				}
				break;
			case BoostState.None:
				gameObject.SetActive(false);
				return;
			}
		}
		// Scales from the cached alphas: an initial 0.8 with alpha 0.5 gives 0.4. The same factor
		// also sets the audio volume.
		float shieldAlpha = initialAlpha * alpha;
		Color color = _renderer.material.color;
		color.a = shieldAlpha;
		_renderer.material.color = color;
		_audio.volume = alpha;
		float flameAlpha = initialFlameAlpha * alpha;
		Color flameColor = flame.material.color;
		flameColor.a = flameAlpha;
		flame.material.color = flameColor;
	}

	/// <summary>
	/// Shifts the main texture offset every frame using GlobalState.deltaTime, with the horizontal
	/// offset held at -0.2.
	/// </summary>
	public virtual void Update()
	{
		uvOffset.y -= GlobalState.deltaTime * 5f;
		uvOffset.y -= Mathf.Floor(uvOffset.y);
		uvOffset.x = -0.2f;
		_renderer.material.SetTextureOffset("_MainTex", uvOffset);
	}

	public virtual void Main()
	{
	}
}
