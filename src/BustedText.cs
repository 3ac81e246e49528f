using UnityEngine;
using System.Collections;

[System.Serializable]
public class BustedText : MonoBehaviour {
    
    // Private reference to own transform:
    private Transform _transform;

    private float initialScale;
    private float scale;
    private TextMesh textMesh;
    
    /// <summary>
    /// Awakes the BustedText.
    /// </summary>
    public virtual void Awake() {
        
        // Cache own transform:
        _transform = transform;
        
        textMesh = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
        initialScale = _transform.localScale.x;
    }

    /// <summary>
    /// Does the custom busted effect.
    /// </summary>
    public virtual IEnumerator DoScaleEffect() {
        
        scale = initialScale * 20;
        
        while(scale != initialScale) {
            scale = Mathf.MoveTowards(scale, initialScale, GlobalState.deltaTime * 0.5f);
            _transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
        
        StartCoroutine(GarletecUtils.Wiggle(_transform));
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    public virtual void OnEnable() {
        StopAllCoroutines();
        StartCoroutine("DoScaleEffect");
    }

    /// <summary>
    /// Changes the text of the object to the specified text.
    /// </summary>
    /// <param name="text">The text.</param>
    public virtual void ChangeText(string text) {
        print("ChangingText");
        textMesh.text = text;
    }
}
