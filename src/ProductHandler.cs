/*
 * Abstract hooks a store component must implement for spent points, earned currency, local items,
 * an inventory string, and deciding when items need backing up.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ProductHandler : MonoBehaviour
{
	public abstract void SpentTapPoints (int amount);
	public abstract bool ShouldItemsBeBackedUp (Dictionary<int,int> oldItems, Dictionary<int,int> curItems, System.TimeSpan timeSinceSubmitting, int numTransactionsSinceSubmitting);
	public abstract void RegisterLocalItem (int itemHash, int itemAmount);
	public abstract void EarnedKiipCurrency (int amount);
	public abstract string GetInventoryString ();
}
