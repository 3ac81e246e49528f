/*
 * Adds cash through the tagged bike inventory controller on finger-up.
 */
using System;
using UnityEngine;

[Serializable]
public class GetCash : MonoBehaviour
{
    public BikeInventoryController bikeInventoryController;
    
    public virtual void Start()
    {
        // Needs an object tagged BikeInventory, or GetComponent is called on null.
        bikeInventoryController = (BikeInventoryController)GameObject.FindWithTag("BikeInventory").GetComponent(typeof(BikeInventoryController));
    }

    public virtual void OnFingerUp()
    {
        bikeInventoryController.AddCash();
    }
    
    public virtual void Main()
    {
    }
}
