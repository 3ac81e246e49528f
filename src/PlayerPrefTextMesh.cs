/*
 * Each frame shows prefix, the PlayerPrefs value under playerPrefKey and suffix, read as an int or
 * a string, with a default when the key is missing.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(TextMesh))]
public class PlayerPrefTextMesh : MonoBehaviour	
{
	public string playerPrefKey;
	public PlayerPrefType playerPrefType;
	public string prefix;
	public string suffix;
	public int defaultInt;
	public string defaultString;
	
	private TextMesh textMesh;
	
	// Use this for initialization
	public virtual void Awake () 
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		switch (playerPrefType)
		{
		// With prefix "Best: " and a stored 1200, the text becomes "Best: 1200".
		case PlayerPrefType.Int: textMesh.text = prefix + PlayerPrefs.GetInt(playerPrefKey, defaultInt) + suffix; break;
		// A type other than Int or String leaves the text unchanged.
		case PlayerPrefType.String: textMesh.text = prefix + PlayerPrefs.GetString(playerPrefKey, defaultString) + suffix; break;
		}
	}
}
