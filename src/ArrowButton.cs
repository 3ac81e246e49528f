/*
 * On a finger-up message, can switch trafficDirector on for the object named "GarageArrowClose"
 * and off for any other, and then broadcasts configured messages with float arguments. In tag
 * mode, the object that FindWithTag returns for each tag receives functionName[i] with
 * functionValue[i]; otherwise each listed GameObject does. Broadcasts reach the object and its
 * children, and a missing receiver is not an error.
 */
using System;
using UnityEngine;


[Serializable]
public class ArrowButton : MonoBehaviour
{
    public GameObject[] gameObjectToCallFunction;

    public bool useTag;

    public string[] tagNames;

    public string[] functionName;

    public float[] functionValue;

    public GameObject trafficDirector;

    public virtual void OnFingerUp()
    {
        if (this.trafficDirector)
        {
            if (this.gameObject.name == "GarageArrowClose")
            {
                this.trafficDirector.SetActive(true);
            }
            else
            {
                this.trafficDirector.SetActive(false);
            }
        }
        if (this.useTag)
        {
            // Tag mode runs only if tagNames is non-empty and functionName and functionValue match
            // its length; if any check fails, nothing is sent.
            if (this.tagNames.Length > 0 && this.functionName.Length == this.tagNames.Length && this.functionValue.Length == this.tagNames.Length)
            {
                for (int i = 0; i < this.tagNames.Length; i++)
                {
                    GameObject gameObject = GameObject.FindWithTag(this.tagNames[i]);
                    gameObject.BroadcastMessage(this.functionName[i], this.functionValue[i], SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else if (this.gameObjectToCallFunction.Length > 0 && this.functionName.Length == this.gameObjectToCallFunction.Length && this.functionValue.Length == this.gameObjectToCallFunction.Length)
        {
            // List mode needs gameObjectToCallFunction, functionName and functionValue to have the
            // same non-zero length, because index j reads all three.
            for (int j = 0; j < this.gameObjectToCallFunction.Length; j++)
            {
                this.gameObjectToCallFunction[j].BroadcastMessage(this.functionName[j], this.functionValue[j], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public virtual void Main()
    {
    }
}
