/*
 * Tapping this object adds cash through the BikeInventoryController found by the BikeInventory tag
 * in Start, so Start must run before any tap.
 */
using UnityEngine;

[System.Serializable]
public class GetCoins : MonoBehaviour
{
    public BikeInventoryController bikeInventoryController;

    public virtual void Start()
    {
        bikeInventoryController = (GameObject.FindWithTag("BikeInventory").GetComponent(typeof(BikeInventoryController)) as BikeInventoryController);
    }

    public virtual void OnFingerUp()
    {
        bikeInventoryController.AddCash();
    }

    public virtual void Main()
    {
    }
}
