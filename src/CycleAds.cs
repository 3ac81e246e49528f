/*
 * Shows the banner ad once, when the component starts.
 */
using UnityEngine;

[System.Serializable]
public class CycleAds : MonoBehaviour
{
    public virtual void Start() { PlayerSession.ShowBanner(); }
    
    public virtual void Main() {}
}
