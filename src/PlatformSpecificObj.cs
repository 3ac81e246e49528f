/*
 * Leaves this object active only when debug is off and platform is the platform the game runs on,
 * and checks this both when it is enabled and at Start.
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
        else if (platform != Application.platform)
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
