/*
 * Cycles a stored integer index through displayStrings on each OnFingerUp and shows the matching
 * string in the TextMesh, or "invalid" when the stored value is out of range.
 */
using UnityEngine;

[System.Serializable]
public class OptionArray : MonoBehaviour	
{
	
	public string playerPref;
	public string[] displayStrings;
	public int defaultValue = 0;
	
	protected TextMesh textMesh;
	
	public virtual int GetCurrentValue()
	{
		return PlayerPrefs.GetInt(playerPref, defaultValue);
	}
	
	public virtual void Refresh()
	{
		// Start must have run first, since it sets textMesh.
		int value = GetCurrentValue();
		if (value >= 0 && value < displayStrings.Length)
			textMesh.text = displayStrings[value];
		else
			textMesh.text = "invalid";
	}
	
	// Use this for initialization
	public virtual void Start () 
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		Refresh();
	}
	
	public virtual void OnFingerUp()
	{
		// The modulo wraps the index, so with three strings, 2 becomes 0, and an out-of-range
		// stored 5 becomes 6 % 3 = 0.
		int index = (GetCurrentValue()+1) % displayStrings.Length;
		SetValue(index);
	}
	
	
	public virtual void SetValue(int newValue)
	{
		PlayerPrefs.SetInt(playerPref, newValue);
		Refresh();
	}
	
	public virtual void RestoreOptionsDefaults()
	{
		PlayerPrefs.SetInt(playerPref, defaultValue);
		Refresh();
	}
}
