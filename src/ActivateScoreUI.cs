/*
 * On a finger-up message, refreshes the StatWindow instance's stats and then calls its
 * ActivatingUI, in that order.
 */
using System;
using UnityEngine;


[Serializable]
public class ActivateScoreUI : MonoBehaviour
{
    public ActivateScoreUI()
    {
    }

    public virtual void OnFingerUp()
    {
        StatWindow.GetInstance().RefreshStats();
        StatWindow.GetInstance().ActivatingUI();
    }

    public virtual void Main()
    {
    }
}
