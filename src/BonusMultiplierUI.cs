using UnityEngine;

[System.Serializable]
public class BonusMultiplierUI : MonoBehaviour {
    public TextMesh multiplierText;

    public TransitionFX transition;

    /// <summary>
    /// Enables the Bonus.
    /// </summary>
    /// <param name="multiplier">The score multipliler number to be displayed.</param>
    public virtual void DoEnable(int multiplier, float duration) {
        gameObject.SetActive(true);
        multiplierText.gameObject.SetActive(true);

        multiplierText.text = "X" + multiplier;
        
        StartCoroutine(GarletecUtils.Pulse(multiplierText.transform, duration));
    }

    /// <summary>
    /// Disables or tells the TransitionFX to Transition Out.
    /// </summary>
    /// <param name="isInitial">If this it the ititial call.</param>
    public virtual void DoDisable(bool isInitial) {
        
        if(isInitial) gameObject.SetActive(false);
        else if(gameObject.activeInHierarchy) transition.TransitionOut();
    }
}
