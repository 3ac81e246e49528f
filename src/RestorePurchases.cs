/*
 * Releasing a finger on this object asks AppStore to restore purchases.
 */
using System;

using UnityEngine;

[Serializable]
public class RestorePurchases : MonoBehaviour
{
    public void OnFingerUp()
    {
        AppStore.RestorePurchases();
    }

    public void Main()
    {
    }
}
