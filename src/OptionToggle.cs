/*
 * Flips a stored on/off preference, kept as 1 or 0, and shows offString or onString. Changes send
 * OptionOn or OptionOff to the components on this object, such as SoundOptionOnOff, so they can
 * apply the setting.
 */
using UnityEngine;

[System.Serializable]
public class OptionToggle : MonoBehaviour	
{
	
	public string playerPref;
	public string offString = "Off";
	public string onString = "On";
	public bool onByDefault = true;
	
	protected TextMesh textMesh;
	
	public virtual bool GetCurrentValue()
	{
		// Any nonzero stored value reads as on, so a stored 2 also shows onString.
		return PlayerPrefs.GetInt(playerPref, onByDefault?1:0) != 0;
	}
	
	public virtual void Refresh()
	{
		if (GetCurrentValue() == false)
			textMesh.text = offString;
		else
			textMesh.text = onString;
	}
	
	// Use this for initialization
	public virtual void Start () 
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		Refresh();
	}
	
	public virtual void OnFingerUp()
	{
		SetValue(!GetCurrentValue());
	}
	
	
	public virtual void SetValue(bool newValue)
	{
		PlayerPrefs.SetInt(playerPref, newValue?1:0);
		
		// The message goes out even when the value did not change.
		if (newValue == true)
			SendMessage("OptionOn", SendMessageOptions.DontRequireReceiver);
		else
			SendMessage("OptionOff", SendMessageOptions.DontRequireReceiver);

		Refresh();
	}
	
	public virtual void RestoreOptionsDefaults()
	{
		bool currentValue = GetCurrentValue();
		PlayerPrefs.SetInt(playerPref, onByDefault?1:0);
		// Unlike SetValue, a message is sent here only when the default differs from the current
		// value.
		if (onByDefault != currentValue)
		{
			if (onByDefault == true)
				SendMessage("OptionOn", SendMessageOptions.DontRequireReceiver);
			else
				SendMessage("OptionOff", SendMessageOptions.DontRequireReceiver);
		}
		
		Refresh();
	}
}
