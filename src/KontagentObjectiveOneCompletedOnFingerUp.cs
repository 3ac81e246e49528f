/*
 * Releasing a finger on this object calls Kontagent.ObjectiveOneCompleted, once per release.
 */
using System;

using UnityEngine;

[Serializable]
public class KontagentObjectiveOneCompletedOnFingerUp : MonoBehaviour
{
    public void OnFingerUp()
    {
        Kontagent.ObjectiveOneCompleted();
    }

    public void Main()
    {
    }
}
