/*
 * Shows the locally stored amount of one store item (total coins by default) in a TextMesh. It
 * refreshes in Awake and then every frame while refreshOnUpdate is set. The text is written only
 * when the value differs.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DisplayStoreItemAmount : MonoBehaviour
{
	public string storeItem = "TotalCoins";

	public bool refreshOnUpdate = true;

	private TextMesh textMesh;

	public virtual void Awake()
	{
		textMesh = (TextMesh) GetComponent(typeof(TextMesh));
		Refresh();
	}

	public virtual void Refresh()
	{
		var storeValue = AppStore.GetLocalItem(storeItem).ToString();
		if (textMesh.text != storeValue)
			textMesh.text = storeValue;
	}

	public virtual void Update()
	{
		if (refreshOnUpdate)
			Refresh();
	}

	public virtual void Main()
	{
	}
}
