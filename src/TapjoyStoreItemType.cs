using UnityEngine;

/// <summary>
/// Tapjoy type of a store item. No member is used anywhere in the code.
/// </summary>
public enum TapjoyStoreItemType {
};
