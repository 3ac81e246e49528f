/*
 * Gives a one-time coin refund for older items. Awake loads a PlayerPrefs flag, and Update calls
 * SellBack every frame until the flag is set, then destroys its game object.
 */
using System;
using UnityEngine;
[Serializable]
public class SellBackItems : MonoBehaviour
{
	private bool hasSoldBack;

	private string pref;

	public SellBackItems()
	{
		pref = "HasSoldBackMagnets";
	}

	public virtual void Awake()
	{
		hasSoldBack = ((PlayerPrefs.GetInt(pref, 0) != 0) ? true : false);
	}

	public virtual void SellBack()
	{
		// Retried on later frames until the store reports that the server's items have arrived.
		if (!AppStore.ServerHasSentItems())
		{
			return;
		}
		if (hasSoldBack)
		{
			return;
		}
		Debug.Log("Selling back items...");
		int magnets = AppStore.GetLocalItem("Mag01");
		// Gives 50 coins per Mag01 plus a fixed sum for each upgrade tier owned. Three Mag01 and
		// UpMag1 give 150 + 2500 = 2650, stored with the 1000 bonus as 3650.
		int refund = magnets * 50;
		int upMag1 = AppStore.GetLocalItem("UpMag1");
		int upMag2 = AppStore.GetLocalItem("UpMag2");
		int upMag3 = AppStore.GetLocalItem("UpMag3");
		if (upMag1 > 0)
		{
			refund += 2500;
		}
		if (upMag2 > 0)
		{
			refund += 5000;
		}
		if (upMag3 > 0)
		{
			refund += 10000;
		}
		if (refund > 0)
		{
			AppStore.StoreLocalItem("TotalCoins", refund + 1000);
			AppStore.ConsumeLocalItem("Mag01", magnets);
			AppStore.ConsumeLocalItem("UpMag1", upMag1);
			AppStore.ConsumeLocalItem("UpMag2", upMag2);
			AppStore.ConsumeLocalItem("UpMag3", upMag3);
			DeviceUtils.ShowOKAlertDialog("You Got " + (refund + 1000) + " Coins", "We're giving you " + refund + " coins for items you bought in the previous version of Lane Splitter, plus 1000 extra on us. Thanks for playing, and check out the shop for some cool new upgrades!");
			AppStore.BackupLocalItemsToServer(true);
		}
		// Set even when nothing was refunded, so the refund runs only once.
		PlayerPrefs.SetInt(pref, 1);
		hasSoldBack = true;
	}

	public virtual void Update()
	{
		if (hasSoldBack)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			SellBack();
		}
	}

	public virtual void Main()
	{
	}
}
