/*
 * Plays a lightning sound and flashes two filters in turn: the first for 0.1 s, then after a 0.3 s
 * gap the second for 0.13 s. DoLightning must run through StartCoroutine for the waits to happen.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class Lightning : MonoBehaviour
{
	public GameObject filter1;
	public GameObject filter2;
	public AudioClip lightningSound;
	public AudioSource audioSource;
	
	public IEnumerator DoLightning()
	{
		audioSource.PlayOneShot(lightningSound);
		filter1.SetActive(true);
		yield return new WaitForSeconds(.1f);
		filter1.SetActive(false);
		yield return new WaitForSeconds(.3f);
		filter2.SetActive(true);
		yield return new WaitForSeconds(.13f);
		filter2.SetActive(false);
	}
}
