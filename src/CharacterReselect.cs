/*
 * Handles the end-of-game button that opens either the character select screen or the store.
 * OnEnable shows the current character icon on the button and caches a monetize event, and
 * OnRideButtonPressed refreshes that icon and notifies the game over screen. OnFingerUp saves
 * stats if the player is dead, then opens the screen in the mode set by buttonType.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CharacterReselect : MonoBehaviour
{
	public CharSelectScreen charSelectScreenPrefab;
	public EndGameButtonType buttonType;
	public string storeCategory;
	public GameOverScreen gameOverScreen;
	
    public virtual void OnRideButtonPressed()
    {
        // Only the CharSelect button shows the character icon; Store buttons keep their own
        // material.
        if (buttonType == EndGameButtonType.CharSelect)
        {
            this.renderer.material = charSelectScreenPrefab.iconSelector.GetCurrentIconMaterial();
        }
        gameOverScreen.OnCharacterChanged();
        BikeSettings.GetBikeSettings();
	}
    
    public virtual void OnCharSelectBackButtonPressed() {}
    
	/// <summary>
	/// Runs as a coroutine so the Store branch can wait a frame before scrolling; buttonType values
	/// other than CharSelect and Store open nothing.
	/// </summary>
	public virtual IEnumerator OnFingerUp()
    {
		if (!GlobalState.GetInstance().playerObject.isAlive)
        {
            GlobalState.GetInstance().playerObject.CommitLocalStatsToPlayerPrefs();
        }
		CharSelectScreen charSelectScreen = null;
		switch (buttonType)
        {
		case EndGameButtonType.CharSelect:
			BikeSettings.Cleanup();
			// Passes false for the CharSelect mode, where the Store case passes true, along with
			// this button's object.
			charSelectScreen = charSelectScreenPrefab.Open(false, gameObject);
            PlayerSession.MonetizeEvent(MonetizeEventType.CharReselect);
			break;
		case EndGameButtonType.Store:
			charSelectScreen = charSelectScreenPrefab.Open(true, gameObject);
			// An empty category opens the store at its default position without the extra frame.
			if (storeCategory != String.Empty)
            {
				// Waits one frame so the scroll runs after the newly opened screen has had a
				// frame.
				yield return null;
				charSelectScreen.storeItemHandler.ScrollToCategory(storeCategory);
			}
			break;
		}
	}
    
    public virtual void OnEnable()
    {
        if (buttonType == EndGameButtonType.CharSelect)
        {
            this.renderer.material = charSelectScreenPrefab.iconSelector.GetCurrentIconMaterial();
            PlayerSession.CacheMonetizeEvent(MonetizeEventType.CharReselect);
        }
    }
    
    public virtual void Main() {}
}
