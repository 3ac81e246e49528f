/*
 * Shows on a TextMesh how many store items the player's coins can buy, and hides the parent object
 * when none can. It recounts when enabled and whenever the coin total, polled every frame,
 * changes.
 */
using UnityEngine;

[System.Serializable]
public class StoreAvailableItems : MonoBehaviour 
{
    public StoreItemHandler storeItemHandler;

    private TextMesh textMesh;
    private bool isWiggling = false;
    private Vector3 origScale;
    private Vector3 origRotation;
    /// <summary>
    /// Last coin total seen. It is used to detect a change.
    /// </summary>
    private int totalCoins;

    public virtual void Awake()
    {
        textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
    }

    public virtual void OnEnable()
    {
        isWiggling = false;
        origScale = transform.localScale;
        origRotation = transform.localEulerAngles;
        SetAvailableItems();
    }

    public virtual void Update()
    {
        // The count is rebuilt only when the total differs from last frame.
        int prevTotalCoins = totalCoins;

        totalCoins = AppStore.GetLocalItem("TotalCoins");

        if (prevTotalCoins != totalCoins)
        {
            SetAvailableItems();
        }
    }

    public virtual void SetAvailableItems()
    {
        int numAvailable = 0;

        if (!AppStore.ObjectExists())
        {
            // Leaves the visibility and the text as they were.
            return;
        }

        totalCoins = AppStore.GetLocalItem("TotalCoins");

        var items = StoreItemHandler.BuildItemList(storeItemHandler.parsedItems);

        foreach (var item in items)
        {
            if (StoreItemHandler.CanPurchaseWithCoins(totalCoins, item))
            {
                numAvailable++;
            }
        }

        if (numAvailable == 0)
        {
            // Deactivating the parent also stops this component's Update. OnEnable recounts when
            // the parent is turned back on.
            transform.parent.gameObject.SetActive(false);
        }
        else
        {
            transform.parent.gameObject.SetActive(true);
            textMesh.text = numAvailable.ToString();
        }
    }
}
