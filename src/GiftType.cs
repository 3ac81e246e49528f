/*
 * Keeps two pools of gift pickups, one for each side, and hands out an inactive one from the
 * requested side.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class GiftType {
    public GiftStruct gifts;

    public int poolSize = 2;

    internal GameObject[] leftGiftPool;

    internal GameObject[] rightGiftPool;

    /// <summary>
    /// Each side is searched on its own and the first inactive gift wins; a full side never borrows
    /// from the other.
    /// </summary>
    public virtual GameObject GetFreeGift(GiftSide side) {
        switch(side) {
        case GiftSide.Left:
            for(int i = 0; i < leftGiftPool.Length; i++) {
                if(!(leftGiftPool[i].activeInHierarchy)) {
                    return leftGiftPool[i];
                }
            }
            Debug.LogWarning("Ran out of free gifts in pool for current character");
        break;
        case GiftSide.Right:
            for(int j = 0; j < rightGiftPool.Length; j++) {
                if(!(rightGiftPool[j].activeInHierarchy)) {
                    return rightGiftPool[j];
                }
            }
            Debug.LogWarning("Ran out of free gifts in pool for current character");
        break;
        }
        // Reached when the chosen side has no free gift or the side matches neither case, so
        // callers get null.
        return null;
    }
}
