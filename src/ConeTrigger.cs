using UnityEngine;

[System.Serializable]
public class ConeTrigger : MonoBehaviour {
    private ConeHandler coneHandler;

    /// <summary>
    /// Activates or deactivates the cones
    /// </summary>
    public bool activates;

    /// <summary>
    /// Awakes this instance.
    /// </summary>
    public virtual void Awake() {
        coneHandler = GameObject.FindWithTag("ConeHandler").GetComponent(typeof(ConeHandler)) as ConeHandler;
    }

    /// <summary>
    /// When player enters then turn on the cones to detect for it then turn off the cones
    /// </summary>
    public virtual void OnTriggerEnter() {
        if(coneHandler != null) {
            if(activates) coneHandler.ActivateCones();
            else coneHandler.DeactivateCones();
        }
    }
}
