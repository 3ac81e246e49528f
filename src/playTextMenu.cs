/*
 * Drives the menu's Play and Store buttons, chosen by buttonType. Both open the character select
 * screen with the music at half volume, and the back button raises it to full again.
 * OnRideButtonPressed is the path into the game: it sets game mode 0, fades the music out, shows
 * the loading text and banner, and loads level 2.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class playTextMenu : MonoBehaviour
{
	public audioFade audFade;
	public GameObject loadingText;
    public CharSelectScreen charSelectScreenPrefab;
    public ButtonType buttonType;

    public virtual IEnumerator OnRideButtonPressed()
    {
        // Stored before the level loads, so the game scene can read mode 0 from PlayerPrefs.
        PlayerPrefs.SetInt("GameMode", (int)GameMode.Survival);

        StartCoroutine(audFade.VolDown(0f));
        yield return new WaitForSeconds(0.5f);
        
		loadingText.SetActive(true);
		
		PlayerSession.ShowBanner();

        yield return new WaitForSeconds(1);
        Loader.LoadLevel(2, true);
    }

    public virtual void OnCharSelectBackButtonPressed()
    {
        // Only the Store button tells the icon selector to stop its character select sound.
        if (buttonType == ButtonType.Store)
            charSelectScreenPrefab.iconSelector.stopCharSelectSound = true;
        StartCoroutine(audFade.VolUp(1));
    }

    public virtual void OnFingerUp()
    {
        switch (buttonType)
        {
            case ButtonType.Play:
                OnPlayButtonPressed();
                break;
            case ButtonType.Store:
                OnStoreButtonPressed();
                break;
        }
    }

    public virtual void OnPlayButtonPressed()
    {
        StartCoroutine(audFade.VolDown(0.5f));
        // The false flag opens the screen in play mode; the Store path below passes true.
        charSelectScreenPrefab.Open(false, gameObject);
    }

    public virtual void OnStoreButtonPressed()
    {
        StartCoroutine(audFade.VolDown(0.5f));
        charSelectScreenPrefab.Open(true, gameObject);
    }
}
