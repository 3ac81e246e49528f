/*
 * Starts the game from the menu: a press plays a gear sound, and release fades out the music,
 * plays the revving clip and runs a timed sequence that loads level 2.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class playNowButton : MonoBehaviour
{
	public AudioClip motoRev;
	public audioFade audFade;
	public GameObject loadingText;
    public AudioClip bikeInGear;

    public virtual IEnumerator DoButton()
    {
        yield return new WaitForSeconds(0.5f);
        
		loadingText.SetActive(true);
		
		PlayerSession.ShowBanner();

        yield return new WaitForSeconds(1);
        // The two waits give 1.5 seconds in total between release and the level load, so the
        // loading text and banner show first.
        Loader.LoadLevel(2, true);
        Debug.Log("Play Now button");
    }

    public void OnFingerDown()
    {
        audio.PlayOneShot(bikeInGear);
    }

    public void OnFingerUp()
    {
        StartCoroutine(audFade.VolDown(0f));
        // Plays whatever clip is already set on this object's AudioSource; the motoRev field is
        // not used here.
        audio.Play();
        StartCoroutine(DoButton());
    }
}
