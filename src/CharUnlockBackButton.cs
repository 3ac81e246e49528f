/*
 * On finger-up, starts the GUI camera scroller's DoScrollBack coroutine, running it on the
 * scroller component itself.
 */
using System;
using UnityEngine;

[Serializable]
public class CharUnlockBackButton : MonoBehaviour
{
    public UIScrollingElement guiCameraScroller;
    
    public virtual void OnFingerUp()
    {
        guiCameraScroller.StartCoroutine_Auto(guiCameraScroller.DoScrollBack());
    }

    public virtual void Main()
    {
    }
}
