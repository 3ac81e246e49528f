using System;

using UnityEngine;

public static class Kontagent
{
    public static void ObjectiveOneCompleted()
    {
        Debug.Log("Kontagent: objective one completed");
    }
}
