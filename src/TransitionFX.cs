/*
 * Plays staged in and out transitions over a set of TransitionObject entries by rewriting their
 * transforms each frame. TransitionIn, TransitionOut and CancelEffects start PlayEffects, which
 * stamps each effect's start time, fills its fxObjects in the chosen character order, resets every
 * object to its captured pose and hands off to Update. Update then drives each started object
 * through Evaluate until all have finished, sends the in-message, and hides or deactivates after
 * the out transition. The active effect set lives in currentEffects, with null meaning idle;
 * comparing it by reference with inEffects or outEffects tells which phase is running.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public partial class TransitionFX : MonoBehaviour {
	public TransitionEffectParams[] inEffects = new TransitionEffectParams[1];
    public TransitionEffectParams[] outEffects = new TransitionEffectParams[1];

	public bool recursive = true;

	public bool hideRendererBeforeEffect = true;
	public bool disableRendererAfterEffect = true;
	public bool deactivateGameObjectAfterEffect = false;
	
	public bool transitionInAutomatically = true;
	
	public string transitionInMessage = string.Empty;
	public GameObject transitionInMessageTarget;
	
	public bool didTransitionIn;
	
	public bool transitionOutAutomatically = false;
	public bool useInitialStartPos = true;
	public bool useInitialRotation = true;
	
	private TransitionEffectParams[] currentEffects;
	
	public bool splitText = false;
	private TransitionObject[] objects;
	
	private TextMesh textMesh;
	private string oldText = string.Empty;
	private float spaceWidth;
	private bool didSplit = false;

	/// <summary>
	/// Builds a new array of entries made by the TransitionEffectParams copy constructor, so the
	/// two arrays share no TransitionEffectParams instances after a context-menu copy.
	/// </summary>
	public virtual TransitionEffectParams[] CopyFX(TransitionEffectParams[] a) {
		TransitionEffectParams[] tep = new TransitionEffectParams[a.Length];
		
		for (int i = 0; i < tep.Length; ++i)
			tep[i] = new TransitionEffectParams(a[i]);

		return tep;
	}

    public virtual void Awake() {
		textMesh = GetComponent<TextMesh>();

		Setup();
	}

    /// <summary>
    /// Destroys the objects created for split characters but never this object's own transform. It
    /// then waits one frame so the Destroy calls take effect before Setup runs again.
    /// </summary>
    public virtual IEnumerator ResplitText() {
		if (!textMesh || !splitText)
			yield break;

		if (objects != null) {
			foreach (TransitionObject to in objects) {
				if (to.localTransform != transform)
					Destroy(to.localTransform.gameObject);
				
				if (to.globalTransform != to.localTransform)
					Destroy(to.globalTransform.gameObject);
			}
		}
		
		yield return null;
		
		Setup();
	}
	
	[ContextMenu("Copy In -> Out")]
    public virtual void CopyInToOut() {
        outEffects = CopyFX(inEffects);
	}

	[ContextMenu("Copy Out -> In")]
    public virtual void CopyOutToIn() {
        inEffects = CopyFX(outEffects);
    }

	
	public virtual void TransitionIn() {
		didTransitionIn = true;
		StartCoroutine(PlayEffects(inEffects));
	}
	
	public virtual void TransitionOut() {
		StartCoroutine(PlayEffects(outEffects));
	}
	
	public virtual void CancelEffects() {
		StartCoroutine(PlayEffects(null));	
	}

	public virtual IEnumerator PlayEffects(TransitionEffectParams[] @params) {
        // When the text changed since the last split, the two yields give ResplitText's one-frame
        // wait and its Setup call time to run before objects is read below.
        if (splitText && textMesh && textMesh.text != oldText) {
			StartCoroutine(ResplitText());
			yield return null;
            yield return null;
        }

		currentEffects = @params;
		
		if (currentEffects != null) {
			for (int i = 0; i < currentEffects.Length; ++i) {
				TransitionEffectParams tep = currentEffects[i];
				
				// Each effect's clock starts now plus its delay, and Update staggers every
				// character from this point.
				tep.startTime = Time.timeSinceLevelLoad + tep.delay;
				
				if (tep.fxObjects == null)
					continue;
				
				// The ordering loops index objects by fxObjects position, so objects must be
				// non-null and hold at least as many entries as each fxObjects array.
				int fi = 0;
				
				switch (tep.characterOrder) {
				case CharacterOrder.LeftToRight:
					for (fi = 0; fi < tep.fxObjects.Length; ++fi)
						tep.fxObjects[fi] = objects[fi];
					break;
					
				case CharacterOrder.RightToLeft:
					for (fi = 0; fi < tep.fxObjects.Length; ++fi)
						tep.fxObjects[fi] = objects[objects.Length-1-fi];
					break;
					
				case CharacterOrder.Randomized:
					for (fi = 0; fi < tep.fxObjects.Length; ++fi)
						tep.fxObjects[fi] = objects[fi];
					
					// Each slot is swapped with a random slot, and self-picks are skipped. For
					// example, with A B C and picks 2, 2, 0 the order goes to C B A, then C A B,
					// then B A C.
					for (fi = 0; fi < tep.fxObjects.Length; ++fi) {
						int randIndex = UnityEngine.Random.Range(0, tep.fxObjects.Length);
						
						if (randIndex == fi)
							continue;
						
						TransitionObject temp = tep.fxObjects[fi];
						tep.fxObjects[fi] = tep.fxObjects[randIndex];
						tep.fxObjects[randIndex] = temp;
					}
					break;
				}
			}
			
			// Renderers are hidden up front only for an in transition, so characters appear one by
			// one as Update reaches them; an out transition starts from whatever is visible.
			if (hideRendererBeforeEffect && currentEffects == inEffects)
				HideAll();
			
		} else {
			// A null set cancels playback: objects snap back to their captured pose below and are
			// left hidden or shown according to hideRendererBeforeEffect.
			if (hideRendererBeforeEffect)
				HideAll();
			else
				ShowAll();
		}
		
		// reset positions
		if (objects != null) {
			// Restores the captured pose and clears didEnableRenderer, so Update shows each hidden
			// renderer again only when that character's own start time arrives.
			foreach (TransitionObject to in objects) {
				if (useInitialStartPos)
					to.localTransform.localPosition = to.initialPos;

				if (useInitialRotation)
					to.localTransform.localEulerAngles = to.initialRot;

				to.localTransform.localScale = to.initialScale;
				to.didEnableRenderer = false;
			}
		}
		
		// Runs one Update at once so characters whose start time has already passed get their
		// starting pose this frame.
		Update();
	}
	
	/// <summary>
	/// Accepts this object's own renderer and any renderer whose GameObject has no TransitionFX, so
	/// a nested TransitionFX keeps control of its own renderers during recursive show and hide.
	/// </summary>
	public virtual bool RendererInclusionTest(Renderer r) {
		bool b = false;
		
		if (r == renderer)
			b = true;
		else if (r.gameObject.GetComponent<TransitionFX>() != null)
			b = false;
		else
			b = true;

		return b;
	}
	/// <summary>
	/// The collider is switched off while hidden; Update switches it back on when an in transition
	/// that hid renderers completes.
	/// </summary>
	public virtual void HideAll() {
		if (objects == null)
			return;

		if (collider != null)
			collider.enabled = false;
	
		foreach (TransitionObject to in objects) {
			if (recursive)
				GarletecUtils.SetRendererEnabledRecursively(to.localTransform, new ComponentInclusionTest<Renderer>(RendererInclusionTest), false);
			else {
				if (to.localTransform.renderer)
					to.localTransform.renderer.enabled = false;
			}
		}
	}
	
	public virtual void ShowAll() {
		if (objects == null)
			return;
	
		if (collider != null)
			collider.enabled = true;
	
		foreach (TransitionObject to in objects) {
			if (recursive)
				GarletecUtils.SetRendererEnabledRecursively(to.localTransform, new ComponentInclusionTest<Renderer>(RendererInclusionTest), true);
			else {
				if (to.localTransform.renderer)
					to.localTransform.renderer.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// When splitText is set, TransitionIn runs one frame later instead of inside OnEnable.
	/// </summary>
	public virtual IEnumerator Go() {
		if (splitText)
			yield return null;

		TransitionIn();
	}
	
	public virtual void OnEnable() {
		if (transitionInAutomatically)
			StartCoroutine(Go());
	}
	
	/// <summary>
	/// True from PlayEffects with a non-null set until Update clears currentEffects. A set whose
	/// effects all have null fxObjects keeps total at zero, so it stays true until CancelEffects.
	/// </summary>
	public virtual bool IsTransitioning() {
		return currentEffects != null;
	}
	
	public virtual void Update() {
		if (currentEffects == null)
			return;
		
		int touched = 0;
		int total = 0;
		
		foreach (TransitionEffectParams cparams in currentEffects) {
			if (cparams.fxObjects == null)
				continue;
			
			for (int ti = 0; ti < cparams.fxObjects.Length; ++ti) {
				TransitionObject to = cparams.fxObjects[ti];
			
				++total;
				
				// Characters are staggered by their position in fxObjects. With startTime 2,
				// characterTimeOffset 0.1 and ti 3 the character starts at 2.3, and with duration
				// 0.5 its t at time 2.55 is 0.5.
				float startTime = (cparams.characterTimeOffset * ti) + cparams.startTime;
				
				if (Time.timeSinceLevelLoad < startTime)
					continue;

				// A hidden character's renderers are shown once, on the first frame after its
				// start time passes.
				if (!to.didEnableRenderer && hideRendererBeforeEffect) {
					to.didEnableRenderer = true;
					if (recursive)
						GarletecUtils.SetRendererEnabledRecursively(to.localTransform, new ComponentInclusionTest<Renderer>(RendererInclusionTest), true);
					else {
						if (to.localTransform.renderer)
							to.localTransform.renderer.enabled = true;
					}
				}
				
				float t = MathS.Clamp01((Time.timeSinceLevelLoad-startTime)/cparams.duration);

				if (t >= 1)
					touched++;

				to.Evaluate(cparams, t, currentEffects == outEffects);
				to.touched = Time.frameCount;
			}
		}

		// The phase finishes only when every counted character has reached t of 1.
		if (touched == total && total > 0) {
			if (currentEffects == inEffects) {
				if (transitionInMessageTarget != null)
					transitionInMessageTarget.SendMessage(transitionInMessage, null, SendMessageOptions.RequireReceiver);

				if (hideRendererBeforeEffect && collider != null)
					collider.enabled = true;
				
				currentEffects = null;
			}

			// A finished in transition has just set currentEffects to null, so this check fails
			// and the else branch starts the out transition when transitionOutAutomatically is
			// set.
			if (currentEffects == outEffects) {
				if (disableRendererAfterEffect)
					HideAll();
				
				if (deactivateGameObjectAfterEffect)
					gameObject.SetActive(false);
				
				currentEffects = null;
			} else if (transitionOutAutomatically) {
				TransitionOut();
			}
		}
	}
}
