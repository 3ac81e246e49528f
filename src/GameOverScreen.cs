using UnityEngine;

[System.Serializable]
public class GameOverScreen : MonoBehaviour {
	public TransitionFX nameEffect;
	public GameObject filter;
	public TextMesh dailyTrialPlays;
	public GameObject getCoinsObj; //play video, earn coins; displayed when watch video is not avaiable
	public RewardedVideoButton rewardedVideoButton;

	public void OnEnable() {
		filter.SetActive(true);
		nameEffect.gameObject.SetActive(true);
		
		if(rewardedVideoButton.IsButtonActive()) {
			rewardedVideoButton.gameObject.SetActive(true);
			getCoinsObj.gameObject.SetActive(false);
		}
		else {
			rewardedVideoButton.gameObject.SetActive(false);
			getCoinsObj.gameObject.SetActive(true);
		}
		UpdateTrialText();
	}

	public void UpdateTrialText() {
		if (AppStore.ObjectExists()) {
			string bikeName = BikeSettings.GetBikeSettingsName();
			if(LaneSplitterPurchases.IsBikePurchased(bikeName))
				dailyTrialPlays.gameObject.SetActive(false); //dont let the user know which motorbikes are purchased as he would not be able to buy them with the received coins
			else {
				dailyTrialPlays.gameObject.SetActive(true);
				int trialsLeft =  (DailyTrial.IsTrialActive(bikeName) ? DailyTrial.GetTrialsRemaining() : 0);
				dailyTrialPlays.text = "trial plays left : " + trialsLeft;
			}
		}
	}
	public void OnCharacterChanged() {
		UpdateTrialText();
	}

	public void OnDisable() {
		filter.SetActive(false);
		nameEffect.gameObject.SetActive(false);
	}

	public void Start() {}

	public void Update() {}
}
