/*
 * Refreshes the attached TextMesh with the credit balance from AppStore.tapPoints, at most once
 * every half second.
 */
using UnityEngine;

[System.Serializable]
public class UpdateTapjoyPointBalance : MonoBehaviour {
	private TextMesh textMesh;
	private float nextUpdateTime;

	public void Awake() {
		textMesh = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
	}

	public void Update() {
		if (Time.timeSinceLevelLoad >= nextUpdateTime) {
			// Rescheduling before writing keeps the refresh throttled.
			nextUpdateTime = Time.timeSinceLevelLoad + 0.5f;
			textMesh.text = string.Format("You have {0} Lane Splitter credits", AppStore.tapPoints);
		}
	}

	public void Start() {}
}
