/*
 * Initializes Unity Ads at startup with the Google game id and the testMode flag, only where
 * Advertisement reports support.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsInitializer : MonoBehaviour {
  
  public bool testMode = false;
  public string iosFreeGameId = "YOUR_IOS_FREE_GAME_ID";
  public string googleGameId = "YOUR_GOOGLE_GAME_ID";
  public string iosGameId = "YOUR_IOS_GAME_ID";
  
  void Awake() {
    if (Advertisement.isSupported) {
      
      Advertisement.Initialize(googleGameId, testMode);
    }
  }
}
