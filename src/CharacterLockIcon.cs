using UnityEngine;

public class CharacterLockIcon : MonoBehaviour
{
	public string bikeName;
	
	// An array of gameobjects to be destroyed if the bike is already purchased
	public Button buttonToDestroy;
	public PurchaseItemButton purchaseItemToDestroy;
	public GameObject[] objsToDestroy;
	public GameObject[] objsToShow;
	float nextCheckTime;
	
	Renderer shadowRenderer;
	
	public virtual void  Awake()
	{
		shadowRenderer = transform.GetChild(0).renderer;
		foreach (GameObject obj in objsToShow)
			obj.SetActive(false);
		CheckForPurchase(true);
	}
	
	public virtual void  CheckForPurchase(bool awake)
	{
		if (LaneSplitterPurchases.IsBikePurchased(bikeName))
		{
			// Tell the system to update itself if we've gained a new bike
			if (!awake) SendMessageUpwards("BikePurchased",bikeName, SendMessageOptions.DontRequireReceiver);
				
			if (buttonToDestroy) Destroy(buttonToDestroy);
			if (purchaseItemToDestroy) Destroy(purchaseItemToDestroy);
			GameObject objTemp = null;
			if (objsToDestroy != null)
			{
				foreach (GameObject obj in objsToDestroy)
				{
					objTemp = (GameObject)obj;
					Destroy(objTemp);
				}
			}
			if (objsToShow != null)
			{
				foreach (GameObject obj in objsToShow)
				{
					objTemp = (GameObject)obj;
					objTemp.SetActive(true);
				}
			}
			Destroy(gameObject);
		}
		else if (DailyTrial.IsTrialAllowed(bikeName))
		{
			// Display the trial bike
			renderer.enabled = false;
			shadowRenderer.enabled = false;
		}
		else 
		{
			renderer.enabled = true;
			shadowRenderer.enabled= true;
		}
		nextCheckTime = Time.timeSinceLevelLoad + 0.5f;	
	}
	
	// Check for lock opening once every half second after level open
	public virtual void  Update()
	{
		if (Time.timeSinceLevelLoad < nextCheckTime) return;
		CheckForPurchase(false);
	}
}
