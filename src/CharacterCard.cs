/*
 * Component whose virtual Refresh and per-frame Update hooks do nothing unless overridden.
 */
using UnityEngine;

[System.Serializable]
public class CharacterCard : MonoBehaviour {
    public virtual void Refresh() {}

    public virtual void Update() {}
}
