/*
 * Shows the player's name and lets them edit it with the touch keyboard. OnEnable loads the saved
 * name or a default and records the transforms that OnDisable later restores after wiggle
 * animations. OnFingerUp opens the keyboard, Update cleans each change through FixName and mirrors
 * it on screen, and when the keyboard closes the name is saved and the player notified if it
 * changed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NameField : MonoBehaviour
{
	/// <summary>
	/// Non-null only while an edit is in progress; OnFingerUp and Update both depend on this.
	/// </summary>
	private TouchScreenKeyboard keyboard;
	private TextMesh textMesh;
        
	public playerScript plyr;
	
	public string oldName;
	
	public int stringLength;
	
	public float nextBounceTime = 0;
	
	public Transform tapToChange;
	private Vector3 tapToChangeScale;
	private Quaternion tapToChangeRot;
	private Vector3 myScale;
	private Quaternion myRot;
	
	private bool nameInputActive;
	
	private String lastText = null;
	
    public virtual void OnEnable()
    {
		var useDefaultKeyboard = PlayerPrefs.GetInt("DefaultKeyboard", 0);
		
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		
		// Falls back to GetDefaultNameChange when no name has been saved.
		textMesh.text = PlayerPrefs.GetString("Player Name", GetDefaultNameChange());
		
		stringLength = textMesh.text.Length;
		
		if (tapToChange)
		{
			tapToChangeScale = tapToChange.localScale;
			tapToChangeRot = tapToChange.localRotation;
		}
		
		// Records this object's rest pose so OnDisable can undo a wiggle left unfinished.
		myScale = this.transform.localScale;
		myRot = this.transform.localRotation;
	}
	
	public virtual IEnumerator WaitAndShowKeyboard()
    {
		yield return new WaitForSeconds(3);
		
		OnFingerUp();
		PlayerPrefs.SetInt("DefaultKeyboard", 1);
	}
	
    public virtual void OnDisable()
    {
		if (tapToChange)
		{
			tapToChange.localScale = tapToChangeScale;
			tapToChange.localRotation = tapToChangeRot;
		}
		
		this.transform.localScale = myScale;
		this.transform.localRotation = myRot;
		
		// Closing the keyboard and clearing the reference lets a later tap open it again.
		if (keyboard != null)
        {
			keyboard.active = false;
			keyboard = null;
		}
		
		nameInputActive = false;
	}
	
	/// <summary>
	/// Returns the authenticated player's name, or "Your Name" when no player is signed in.
	/// </summary>
	static public String GetDefaultNameChange()
    {
		if (!GameCenter.IsPlayerAuthenticated())
			return "Your Name";
		
		return GameCenter.GetPlayerName();
	}
	
    public virtual void OnFingerUp()
    {
		// Ignores taps while an edit is already in progress.
		if (keyboard != null)
			return;
		
		// Keeps the current name so it can be restored if the edit ends empty or unchanged.
		oldName = textMesh.text;
		textMesh.text = String.Empty;
        
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			TouchScreenKeyboard.hideInput = true;
		
		// Recorded after clearing, so Update treats only real typed input as a change.
		lastText = textMesh.text;
        
		keyboard = TouchScreenKeyboard.Open(textMesh.text, TouchScreenKeyboardType.ASCIICapable, false);
    }
	
	public virtual IEnumerator WiggleItJustALittleBit()
    {
		// Wiggles the name at once and the tap hint 0.75 seconds later.
		StartCoroutine(GarletecUtils.Wiggle(this.transform));
		yield return new WaitForSeconds(0.75f);
		
		if (tapToChange)
			StartCoroutine(GarletecUtils.Wiggle(tapToChange));
	}
	
	/// <summary>
	/// Trims, replaces bars and commas with dots, swaps glyphs missing from the font, then cuts to
	/// 14 characters. Example: "  Ann|Lee,Smith-Jones " becomes "Ann.Lee.Smith-Jones", then
	/// "Ann.Lee.Smith-" when every glyph exists.
	/// </summary>
	public virtual String FixName(String name)
    {
		String newName = name.Trim();
		newName = newName.Replace("|", ".");
		newName = newName.Replace(",", ".");
		char[] chars = newName.ToCharArray();
		
		for (int i = 0; i < chars.Length; i++)
        {
			if (!textMesh.font.HasCharacter(chars[i]))
				chars[i] = Convert.ToChar(35); // replace with #
		}
		newName = new String(chars);
		
		if (newName.Length > 14)
			newName = newName.Substring(0, 14);
		
		return newName;
	}
	
    public virtual void TransitionedIn()
    {
		StartCoroutine(WiggleItJustALittleBit());
	}
    
    public virtual void Update()
    {
		if (keyboard == null)
			return;
		
		// Cleans only when the text changed, and writes the cleaned text back to the keyboard so
		// the player sees it.
		if (TouchScreenKeyboard.visible && keyboard.text != lastText)
        {
			keyboard.text = FixName(keyboard.text);
			textMesh.text = keyboard.text;
			lastText = keyboard.text;
		}
        
		if (keyboard.done || !keyboard.active)
        {
			// An empty result keeps the previous name, passed through FixName.
			if (keyboard.text == String.Empty)
				keyboard.text = FixName(oldName);
			// Saves and notifies only for a real change; otherwise the old name is shown again.
			if (keyboard.text != oldName)
            {
				PlayerPrefs.SetString("Player Name", keyboard.text);
				if (plyr)
					plyr.NameChanged();
			}
			else
				textMesh.text = oldName;
			
			// Ends the edit so the next tap can open the keyboard.
			keyboard = null;
		}
    }
    
    public virtual void Main() {}
}
