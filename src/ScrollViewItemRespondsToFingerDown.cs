/*
 * Awake sends DoNothing to its own game object and requires a receiver; this class's empty
 * DoNothing supplies one.
 */
using UnityEngine;

[System.Serializable]
public class ScrollViewItemRespondsToFingerDown : MonoBehaviour
{
    public ScrollViewItemRespondsToFingerDown()
    {
    }

    public virtual void DoNothing()
    {
    }

    public virtual void Awake()
    {
        this.gameObject.SendMessage("DoNothing", this, SendMessageOptions.RequireReceiver);
    }

    public virtual void Main()
    {
    }
}
