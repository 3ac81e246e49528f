/*
 * On touch release, scrolls the store list to a category. It uses categoryNameAndroid in place of
 * categoryName whenever that is non-empty.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class ScrollToCategoryOnFingerUp : MonoBehaviour
{
	public StoreItemHandler storeItemHandler;
	
	public string categoryName;
	
	public string categoryNameAndroid;
	
	public virtual void  OnFingerUp()
	{
		if (categoryNameAndroid != string.Empty)
		{
			categoryName = categoryNameAndroid;
		}
		storeItemHandler.ScrollToCategory(categoryName);
	}
	public ScrollToCategoryOnFingerUp() {
	}
}
