/*
 * Hides a menu on tap, and can also hide it on its own once no store purchase is pending.
 */
using UnityEngine;

[System.Serializable]
public class CloseButton : MonoBehaviour
{
	public GameObject menuToHide;
    public bool autoCloseOnPurchaseFinish;
    
    public virtual void OnFingerUp() { menuToHide.SetActive(false); }
    
	public virtual void Update()
    {
        // Checked every frame; with autoCloseOnPurchaseFinish set, a visible menu is hidden on the
        // first frame in which AppStore.purchasePending is false.
        if (autoCloseOnPurchaseFinish && menuToHide.activeInHierarchy && !AppStore.purchasePending)
        {
            menuToHide.SetActive(false);
        }
    }
    
    public virtual void Main() {}
}
