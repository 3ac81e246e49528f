/*
 * Sizes and places a GUI texture as fractions of the screen, or uses the inspector values when
 * autoPosition is off.
 */
using UnityEngine;

[System.Serializable]
public partial class LaneSplitterIpadLogo : MonoBehaviour
{
	public float textureWidth;
	public float textureHeight;
	public float regestrationWidth;
	public float regestrationHeight;
	public bool autoPosition = true;
	
	public void Start()
	{
		if(autoPosition)
		{
			textureWidth = Screen.width / 10f * 9.2f;
			textureHeight = Screen.height / 15f * 5.2f;
			// On a 1000-pixel-wide screen textureWidth is 920, so this offset is (920 - 1000) * 2
			// = -160.
			regestrationWidth = (textureWidth - Screen.width) * 2;
			regestrationHeight = Screen.height / 120f * -10;
		}
		guiTexture.pixelInset = new Rect(regestrationWidth, regestrationHeight, textureWidth, textureHeight);
	}
}
