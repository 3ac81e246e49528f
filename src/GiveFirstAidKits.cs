/*
 * Gives the player 10 free first aid kits once.
 */
using UnityEngine;

[System.Serializable]
public class GiveFirstAidKits : MonoBehaviour
{
    public virtual void Start()
    {
		// Grants only when the player has no kits and the GotFreeKits flag is unset; the flag
		// blocks later grants even after the kits run out.
		if (AppStore.GetLocalItem("FirstAid01") == 0 && AppStore.GetLocalItem("GotFreeKits") == 0)
        {
			AppStore.StoreLocalItem("FirstAid01", 10);
			AppStore.StoreLocalItem("GotFreeKits", 1);
		}
	}
	
    public virtual void Main() {}
}
