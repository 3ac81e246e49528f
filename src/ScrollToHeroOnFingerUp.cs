/*
 * On touch release, scrolls the store to the item named by the selected character's
 * bikeSettingsName and expands it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class ScrollToHeroOnFingerUp : MonoBehaviour
{
	public StoreItemHandler storeItemHandler;
	
	public CharIconSelector charIconSelector;
	
	public virtual void  OnFingerUp()
	{
		storeItemHandler.ScrollToItemIdAndExpand(charIconSelector.charDesc.bikeSettingsName);
	}
	public ScrollToHeroOnFingerUp() {
	}
}
