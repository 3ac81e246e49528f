// Stand-in for the Kontagent analytics SDK: an objective reported is logged and sent nowhere.
using UnityEngine;

public static class Kontagent
{
    public static void ObjectiveOneCompleted()
    {
        Debug.Log("Kontagent: objective one completed");
    }
}
