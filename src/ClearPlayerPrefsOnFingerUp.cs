using UnityEngine;

[System.Serializable]	
public class ClearPlayerPrefsOnFingerUp : MonoBehaviour {
    /// <summary>
    /// Handles the OnFinger up event.
    /// </summary>
    public virtual void OnFingerUp() {
        PlayerPrefs.DeleteAll();
        AppStore.ReadLocalItemsFromPlayerPrefs();
    }
}
