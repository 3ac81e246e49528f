/*
 * On Awake, swaps this object's TextMesh to the big font, material and a smaller character size
 * when forced or when the shared big-font check passes.
 */
using UnityEngine;

public class BigFontSelector : MonoBehaviour 
{
	public Font bigFont;
	public Material bigMaterial;
	
	public bool forceBigFont = false;
	
	TextMesh textMesh;
	
	public float charSizeScale = 0.298f;
	
	void Awake ()
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		if (textMesh) 
		{
			if(forceBigFont || GarletecUtils.ShouldUseBigFont())
			{
				RegenText();
			}
		}
	}
	
	public void RegenText()
	{
		string text = textMesh.text;
		
		textMesh.font = bigFont;
		// Each call compounds the reduction, e.g. a size of 1.0 becomes 0.298.
		textMesh.characterSize = textMesh.characterSize * charSizeScale;
		renderer.material = bigMaterial;
		textMesh.text = string.Empty;
		textMesh.text = text;
	}
}
