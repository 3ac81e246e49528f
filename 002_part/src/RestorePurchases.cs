using System;

using UnityEngine;

[Serializable]
public class RestorePurchases : MonoBehaviour
{
    public override void OnFingerUp()
    {
        AppStore.RestorePurchases();
    }

    public override void Main()
    {
    }
}
