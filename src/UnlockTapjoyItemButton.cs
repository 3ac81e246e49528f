/*
 * A button that spends tap points on itemToPurchase on finger-up, unless that bike is already
 * purchased. OnUnlocked wiggles the transform and plays that item's sound through charSelector.
 */
using System;

using UnityEngine;

[Serializable]
public class UnlockTapjoyItemButton : MonoBehaviour
{
    public CharIconSelector charSelector;

    public string itemToPurchase;

    public UnlockTapjoyItemButton()
    {
        itemToPurchase = string.Empty;
    }

    public void OnFingerUp()
    {
        if (LaneSplitterPurchases.IsBikePurchased(itemToPurchase))
        {
            return;
        }

        AppStore.SpendTapPoints(itemToPurchase);
    }

    public void OnUnlocked()
    {
        StartCoroutine(GarletecUtils.Wiggle(transform));
        charSelector.PlayCharSound(itemToPurchase);
    }

    public void Main()
    {
    }
}
