using UnityEngine;
using System;

public partial class TransitionFX : MonoBehaviour {
	/// <summary>
	/// Builds the objects the effects move. Without splitText the object itself is the one transition
	/// object. With splitText each non-space character of the TextMesh becomes its own object: an outer
	/// holder (rotation and scale) with an inner text child (position), laid out left to right, and the
	/// whole text's own renderer is hidden. Every effect then gets an fxObjects array of that length.
	/// </summary>
	public virtual void Setup() {
		if (splitText && textMesh) {
			oldText = textMesh.text;
			spaceWidth = textMesh.characterSize * 0.5f;
			if (renderer)
				renderer.enabled = false;

			System.Collections.Generic.List<TransitionObject> split = new System.Collections.Generic.List<TransitionObject>();
			float x = 0;
			foreach (char c in oldText) {
				if (c != ' ') {
					Transform holder = new GameObject(c.ToString()).transform;
					holder.parent = transform;
					holder.localPosition = new Vector3(x, 0, 0);
					holder.localRotation = Quaternion.identity;
					holder.localScale = Vector3.one;

					GameObject letter = new GameObject(c.ToString(), typeof(MeshRenderer), typeof(TextMesh));
					letter.transform.parent = holder;
					letter.transform.localPosition = Vector3.zero;
					letter.transform.localRotation = Quaternion.identity;
					letter.transform.localScale = Vector3.one;
					TextMesh letterText = letter.GetComponent<TextMesh>();
					letterText.text = c.ToString();
					letterText.font = textMesh.font;
					letterText.color = textMesh.color;
					letterText.characterSize = textMesh.characterSize;
					letterText.anchor = textMesh.anchor;
					if (renderer)
						letter.renderer.sharedMaterial = renderer.sharedMaterial;

					split.Add(new TransitionObject(holder, letter.transform));
				}
				x += spaceWidth;
			}
			objects = split.ToArray();
			didSplit = true;
		} else {
			objects = new TransitionObject[] { new TransitionObject(transform, transform) };
		}

		foreach (TransitionEffectParams[] effects in new TransitionEffectParams[][] { inEffects, outEffects }) {
			foreach (TransitionEffectParams tep in effects) {
				if (tep != null)
					tep.fxObjects = new TransitionObject[objects.Length];
			}
		}
	}
}
