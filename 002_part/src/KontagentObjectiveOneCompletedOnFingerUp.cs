using System;

using UnityEngine;

[Serializable]
public class KontagentObjectiveOneCompletedOnFingerUp : MonoBehaviour
{
    public override void OnFingerUp()
    {
        Kontagent.ObjectiveOneCompleted();
    }

    public override void Main()
    {
    }
}
