/*
 * Leaves this object active only when debug is off and platform is set to Android, and checks this
 * both when it is enabled and at Start.
 */
using UnityEngine;

[System.Serializable]
public class PlatformSpecificObj : MonoBehaviour
{
    public RuntimePlatform platform;
    public bool debug;

    public void PossiblyDisable()
    {
        if (debug)
            gameObject.SetActive(false);
        else if (platform != RuntimePlatform.Android)
            gameObject.SetActive(false);        
    }

    public void OnEnable()
    {
        PossiblyDisable();
    }
    
    public virtual void Start()
    {
        PossiblyDisable();
    }
}
