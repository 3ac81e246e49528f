/*
 * Loads a JPEG stored as a TextAsset under Resources/Images onto this renderer's material. Each
 * decoded texture is cached by name, so switching back to an image reuses it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JPGImage : MonoBehaviour
{
	public bool loadOnStart = true;
	public string jpgTextAssetName = String.Empty;
	
	private Dictionary<String, Texture2D> texDict = new Dictionary<String, Texture2D>();

	public virtual void Start()
	{
		if(loadOnStart && jpgTextAssetName != String.Empty)
		{
			Load();
		}
	}

	public virtual void Load()
	{
		SetImage(jpgTextAssetName, true);
	}
	
	/// <summary>
	/// A name that is not cached, with loadImmediately false, is only recorded here. Its texture
	/// appears once Load decodes it.
	/// </summary>
	public virtual void SetImage(string jpgName, bool loadImmediately)
	{
		jpgTextAssetName = jpgName;
		if(texDict.ContainsKey(jpgName))
		{
			renderer.material.mainTexture = texDict[jpgName];
		}
		else
		{
			if(loadImmediately)
				Refresh();
		}
	}

	public virtual string GetImageName()
	{
		return jpgTextAssetName;
	}

	void Refresh()
	{
		// The 4x4 size is a placeholder, because LoadImage resizes the texture to the image's own
		// dimensions.
		Texture2D kTexture = new Texture2D(4, 4, TextureFormat.RGB24, false);
    	TextAsset textAsset = Resources.Load(String.Format("Images/{0}", jpgTextAssetName)) as TextAsset;
    	kTexture.LoadImage(textAsset.bytes);
    	kTexture.filterMode = FilterMode.Bilinear;
    	kTexture.wrapMode = TextureWrapMode.Clamp;
    	renderer.material.mainTexture = kTexture;
		if(!texDict.ContainsKey(jpgTextAssetName)) texDict.Add(jpgTextAssetName, kTexture);
	}
}
