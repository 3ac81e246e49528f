/*
 * On finger-up, starts the GUI camera scroller's DoScroll coroutine on the scroller itself.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradeButton : MonoBehaviour
{
    public UIScrollingElement guiCameraScroller;
    
    public virtual void OnFingerUp()
    {
        guiCameraScroller.StartCoroutine_Auto(guiCameraScroller.DoScroll());
    }

    public virtual void Main()
    {
    }
}
