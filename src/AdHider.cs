/*
 * Destroys its game object seven seconds after Start, possibly hiding the banner ad first.
 */
using UnityEngine;

[System.Serializable]
public class AdHider : MonoBehaviour {
	public float createTime;
	public float destroyTime;

	public void Start () {
		createTime = Time.time;
		destroyTime = createTime + 7.0f;
	}
	// Update is called once per frame
	public void Update () {

		if (Time.time > destroyTime) {

			// Skips hiding if Admob's cycle updated within the last 11 frames.
			if (Mathf.Abs((Time.frameCount - Admob.lastCycleUpdateFrame)) > 11) {
				Admob.HideBannerAd();
			}

			Destroy(this.gameObject);
		}
	}
}
