/*
 * Restarts the run on tap when the current bike is available, otherwise sends the player to
 * character reselect.
 */
using UnityEngine;

[System.Serializable]
public class PlayAgain : MonoBehaviour
{
	public CharacterReselect charReselect;
	
    public virtual void OnFingerUp() { StartLevel(); }
    
	public virtual void StartLevel()
    {
		var bikeSettings = BikeSettings.GetBikeSettingsName();
		
		// A purchased bike restarts at once, an unpurchased one only if its daily trial is
		// allowed, and any other case opens reselect through the linked CharacterReselect.
		if (LaneSplitterPurchases.IsBikePurchased(bikeSettings))
			GlobalState.GetInstance().playerObject.RestartGame();
		else if (DailyTrial.IsTrialAllowed(bikeSettings))
			GlobalState.GetInstance().playerObject.RestartGame();
		else
			StartCoroutine(charReselect.OnFingerUp());
	}
    
    public virtual void Main() {}
}
