/*
 * Animates one store item between a collapsed row and an expanded panel, and picks which of the
 * buy, connect and like buttons the panel shows. A tap reaches OnFingerUp: a closed item asks the
 * StoreItemHandler to close all items, waits one animation length, then calls OpenItem; an open
 * item calls CloseItem. Open and close set a state that Update turns into a timed scaling of
 * background and content, realigning the item list and scroll limits while the height changes. The
 * handler's allowInteraction flag is cleared while an animation runs and restored when it ends, so
 * taps in between are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ItemOpen : MonoBehaviour
{
    public float actionTime = 0.2f;
    private float startTime;
    private float closedScale;
    private float openScale;
    private float percent;
    [HideInInspector]
    public  bool itemIsOpen;
    [HideInInspector]
    public  int itemNumber;
    public  string description;
    public  TextMesh descriptionText;
    public  GameObject buyButton;
    public  GameObject fbConnectButton;
    public  GameObject fbLikeButton;
    [HideInInspector]
    public  StoreItemHandler stItemHandler;
    public  Transform contentScaler;
    public  Transform backgroundScaler;
    private float oldPosition;
    [HideInInspector]
    public  ItemState curItemState;
    [HideInInspector]
    public  ScrollView scroller;
    private bool didDrag;
    /// <summary>
    /// Shared by every item: the earliest level time at which another like request may be sent.
    /// </summary>
    [System.NonSerialized]public static float nextLikeRequest;

    public virtual void Awake()
    {
        closedScale = 1f;
        openScale = 1.88f;
        itemIsOpen = false;
        curItemState = ItemState.Idle;
    }

    public virtual void Start()
    {
        fbConnectButton.SetActiveRecursively(false);
        fbLikeButton.SetActiveRecursively(false);
        buyButton.SetActiveRecursively(false);
    }

    static ItemOpen()
    {
    }

    public virtual void OnApplicationPause(bool pause)
    {
        if(!pause)
        {
            // On resume the cooldown ends now, so the next Update may send a request at once.
            nextLikeRequest = Time.timeSinceLevelLoad;
        }
    }

    public virtual void Update()
    {
        // Checked every frame while an open item is a locked Facebook item, so the buttons follow
        // changes in connection and like status.
        if(itemIsOpen && stItemHandler.IsFacebookItem(itemNumber) && stItemHandler.IsItemLocked(itemNumber))
        {
            if(!FacebookLaneSplitter.IsConnected())
            {
                buyButton.SetActiveRecursively(false);
                fbConnectButton.SetActiveRecursively(true);
                fbLikeButton.SetActiveRecursively(false);
            }
            else
            {
                if(FacebookLaneSplitter.LikeResult("YOUR_FACEBOOK_PAGE_ID"))
                {
                    buyButton.SetActiveRecursively(true);
                    fbConnectButton.SetActiveRecursively(false);
                    fbLikeButton.SetActiveRecursively(false);
                }
                else
                {
                    // At most one request is in flight, and across all items requests are at least
                    // 5 seconds apart.
                    if(!FacebookLaneSplitter.IsRequestingLike("YOUR_FACEBOOK_PAGE_ID") && !(Time.timeSinceLevelLoad <= nextLikeRequest))
                    {
                        FacebookLaneSplitter.RequestLike("YOUR_FACEBOOK_PAGE_ID");
                        nextLikeRequest = Time.timeSinceLevelLoad + 5f;
                    }
                    buyButton.SetActiveRecursively(false);
                    fbConnectButton.SetActiveRecursively(false);
                    fbLikeButton.SetActiveRecursively(true);
                }
            }
        }
        switch (curItemState)
        {
            case ItemState.Idle:
            {
                return;
            }
            case ItemState.Open:
            {
                // percent goes from 0 to 1 over actionTime; with actionTime 0.2, 0.1 s after the
                // start gives 0.5, a background y scale of 1.44 and a content y scale of 0.5.
                percent = Mathf.Min((Time.timeSinceLevelLoad - startTime) / actionTime, 1f);
                oldPosition = this.transform.localPosition.y;
                Vector3 backgroundScale = backgroundScaler.localScale;
                backgroundScale.y = Mathf.Lerp(closedScale, openScale, percent);
                backgroundScaler.localScale = backgroundScale;
                Vector3 contentScale = contentScaler.localScale;
                contentScale.y = percent;
                contentScaler.localScale = contentScale;
                // The item's height is changing, so neighbouring items and scroll limits are
                // recomputed each frame and the view scrolls to keep the item in sight.
                stItemHandler.RealignItems();
                scroller.AutoCalculateLimits();
                scroller.ScrollToFitBounds(this.renderer.bounds);
                // Interaction is restored only after the animation ends.
                if(percent >= 1)
                {
                    curItemState = ItemState.Idle;
                    stItemHandler.allowInteraction = true;
                    return;
                }
                else
                {
                    return;
                }
            }
            case ItemState.Close:
            {
                percent = Mathf.Min((Time.timeSinceLevelLoad - startTime) / actionTime, 1f);
                oldPosition = this.transform.localPosition.y;
                Vector3 backgroundScale = backgroundScaler.localScale;
                backgroundScale.y = Mathf.Lerp(openScale, closedScale, percent);
                backgroundScaler.localScale = backgroundScale;
                Vector3 contentScale = contentScaler.localScale;
                // Content shrinks from 1 to 0, the reverse of opening.
                contentScale.y = 1 - percent;
                contentScaler.localScale = contentScale;
                // Text and buttons are hidden and scroll limits recomputed only once the item is
                // fully closed.
                if(percent >= 1)
                {
                    curItemState = ItemState.Idle;
                    stItemHandler.allowInteraction = true;
                    descriptionText.gameObject.SetActiveRecursively(false);
                    buyButton.SetActiveRecursively(false);
                    fbConnectButton.SetActiveRecursively(false);
                    fbLikeButton.SetActiveRecursively(false);
                    stItemHandler.RealignItems();
                    scroller.AutoCalculateLimits();
                    return;
                }
                else
                {
                    stItemHandler.RealignItems();
                    return;
                }
            }
            default:
            {
                return;
            }
        }
    }

    public virtual void OpenItem()
    {
        // Ignored while an animation runs, so a second open or close can't restart it midway.
        if(curItemState != ItemState.Idle)
        {
            return;
        }
        stItemHandler.allowInteraction = false;
        curItemState = ItemState.Open;
        itemIsOpen = true;
        startTime = Time.timeSinceLevelLoad;
        descriptionText.gameObject.SetActiveRecursively(true);
        // A locked Facebook item shows the like prompt instead of its own description.
        if(stItemHandler.IsItemLocked(itemNumber) && stItemHandler.IsFacebookItem(itemNumber))
        {
            descriptionText.text = "Like us on Facebook to unlock\nthis item!";
        }
        else
        {
            descriptionText.text = description;
        }
        fbConnectButton.SetActiveRecursively(false);
        fbLikeButton.SetActiveRecursively(false);
        // Items that can't be locked always show buy; lockable ones show it only while locked and
        // not unlocked by a like.
        if(stItemHandler.IsItemLockable(itemNumber))
        {
            if(stItemHandler.IsItemLocked(itemNumber) && !stItemHandler.IsFacebookItem(itemNumber))
            {
                buyButton.SetActiveRecursively(true);
            }
            else
            {
                buyButton.SetActiveRecursively(false);
            }
        }
        else
        {
            buyButton.SetActiveRecursively(true);
        }
        // Content starts at zero height so Update can grow it.
        contentScaler.localScale = new Vector3(1, 0, 1);
    }

    public virtual void CloseItem()
    {
        if(curItemState != ItemState.Idle)
        {
            return;
        }
        stItemHandler.allowInteraction = false;
        curItemState = ItemState.Close;
        itemIsOpen = false;
        startTime = Time.timeSinceLevelLoad;
    }

    public virtual IEnumerator OnFingerUp(Vector2 touchPos)
    {
        if(!stItemHandler.allowInteraction)
        {
            yield break;
        }
        // Cleared before the wait so no other tap starts while the other items close.
        stItemHandler.allowInteraction = false;
        if(!itemIsOpen)
        {
            stItemHandler.CloseAllItems();
            // Waits one animation plus a frame so the closing items finish before this one opens.
            yield return new WaitForSeconds(actionTime + Time.deltaTime);
            OpenItem();
        }
        else
        {
            CloseItem();
        }
    }

    public virtual void Main()
    {
    }
}
