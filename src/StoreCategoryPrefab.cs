/*
 * Fills in a store category header's title and optional subtitle, then records the world-space
 * size of its background.
 */
using UnityEngine;

[System.Serializable]
public class StoreCategoryPrefab : MonoBehaviour 
{
	public Transform _transform;
	public TextMesh categoryText;
	public TextMesh categorySubtext;
    public Renderer background;
    [HideInInspector]
    public Vector3 boundsSize;
   
	public virtual void SetText(string text, string subtext) 
    {
		categoryText.text = text;
        
        if (subtext != null && subtext != string.Empty)
        {
            categorySubtext.text = subtext;
        }
        else
        {
            // A null or empty subtext hides the subtitle. Nothing here turns it back on, so a
            // reused instance keeps it hidden.
            categorySubtext.gameObject.SetActive(false);
        }

		// Read after the text is set.
		boundsSize = background.bounds.size;
	}
}
