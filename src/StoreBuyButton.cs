/*
 * Press animation for a buy button. A finger down grows itemScaler to 1.1 after a 0.1 s delay.
 * Releasing outside lets it ease back. Releasing inside snaps it to 1.1, eases it back to 1 and
 * starts the purchase coroutine for itemNum.
 */
using UnityEngine;

[System.Serializable]
public class StoreBuyButton : MonoBehaviour 
{
	[HideInInspector]
	public StoreItemHandler storeItemHandler;
	[HideInInspector]
	public int itemNum = 0;

	public Transform itemScaler;
	
	private Vector3 targetScale = Vector3.one;
	private float scaleStartTime;

	public virtual void OnFingerDown(Vector2 touchPos)
	{
		targetScale = new Vector3(1.1f, 1.1f, 1);
        scaleStartTime = Time.timeSinceLevelLoad + 0.1f;
	}

	public virtual void OnFingerUpButOut(Vector2 touchPos) {

		targetScale = Vector3.one;
		
	}

	public virtual void OnFingerUp(Vector2 touchPos) {

		itemScaler.localScale = new Vector3(1.1f, 1.1f, 1);
		targetScale = Vector3.one;
		scaleStartTime = Time.timeSinceLevelLoad;
		
		// storeItemHandler and itemNum are hidden, so code must set them before a release.
		StartCoroutine(storeItemHandler.AttemptToPurchaseItem(itemNum));
	}

	public virtual void Update()
	{
		if (itemScaler.localScale != targetScale && Time.timeSinceLevelLoad >= scaleStartTime)
		{
			// Moves 2 units per second, so going from 1.1 to 1 takes about 0.05 s.
			itemScaler.localScale = Vector3.MoveTowards(itemScaler.localScale, targetScale, Time.deltaTime * 2);
		}		
	}
}
