// Stand-in for the Prime31 GoogleIAB billing plugin: billing is supported, every purchase fails as not paid, the inventory holds only what a test made paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class GoogleIAB
{
	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB.init");
		GoogleIABManager.instance.Answer(m => m.billingSupported(""));
	}

	public static void queryInventory(string[] skus)
	{
		// The inventory lists only owned, unconsumed purchases whose productId is in skus, with an
		// empty sku list; the plugin returns what Google Play holds, product details included.
		GoogleIABManager.instance.Answer(m => m.queryInventorySucceeded(JsonSerializer.Serialize(new
		{
			purchases = m.owned.Where(p => skus.Contains(p.productId)).Select(p => new { p.productId }).ToArray(),
			skus = new object[0]
		})));
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("GoogleIAB.purchaseProduct " + sku + ": not paid");
		// Every purchase fails here with no purchase screen, while the plugin opens the Google
		// Play purchase flow.
		GoogleIABManager.instance.Answer(m => m.purchaseFailed(JsonSerializer.Serialize(new { result = "Purchase not paid: " + sku, response = 1 })));
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.instance.Answer(m =>
		{
			if (m.owned.Any(p => p.productId == sku)) m.consumePurchaseSucceeded(JsonSerializer.Serialize(new { productId = sku }));
			else m.consumePurchaseFailed("Item not owned: " + sku);
		});
	}

	public static void unbindService()
	{
		Debug.Log("GoogleIAB.unbindService");
	}
}

// The object the native side sends its answers to; a test calls the receivers below the same way.
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	readonly List<Action<GoogleIABManager>> answers = new List<Action<GoogleIABManager>>();
	// What the store holds as bought and not yet consumed; only the receivers below change it.
	internal readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static GoogleIABManager instance
	{
		get
		{
			GoogleIABManager m = FindObjectOfType<GoogleIABManager>();
			if (m != null) return m;
			var go = new GameObject("IABAndroidManager");
			DontDestroyOnLoad(go);
			return go.AddComponent<GoogleIABManager>();
		}
	}

	// The native side answers a call on a later frame.
	internal void Answer(Action<GoogleIABManager> answer) { answers.Add(answer); }

	void Update()
	{
		var now = answers.ToList();
		answers.Clear();
		foreach (var answer in now) answer(this);
	}

	public void billingSupported(string empty) { billingSupportedEvent?.Invoke(); }
	public void billingNotSupported(string error) { billingNotSupportedEvent?.Invoke(error); }

	// {"purchases":[{"productId":…},…],"skus":[{"productId":…},…]}
	public void queryInventorySucceeded(string json)
	{
		using JsonDocument doc = JsonDocument.Parse(json);
		var purchases = doc.RootElement.GetProperty("purchases").EnumerateArray().Select(e => new GooglePurchase(e)).ToList();
		var skus = doc.RootElement.GetProperty("skus").EnumerateArray().Select(e => new GoogleSkuInfo(e)).ToList();
		queryInventorySucceededEvent?.Invoke(purchases, skus);
	}
	public void queryInventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }

	// {"productId":…}
	public void purchaseSucceeded(string json)
	{
		var purchase = GooglePurchase.FromJson(json);
		owned.Add(purchase);
		purchaseSucceededEvent?.Invoke(purchase);
	}

	// {"result":…,"response":…}
	public void purchaseFailed(string json)
	{
		using JsonDocument doc = JsonDocument.Parse(json);
		purchaseFailedEvent?.Invoke(doc.RootElement.GetProperty("result").GetString(), doc.RootElement.GetProperty("response").GetInt32());
	}

	// {"productId":…}
	public void consumePurchaseSucceeded(string json)
	{
		var purchase = GooglePurchase.FromJson(json);
		owned.RemoveAll(p => p.productId == purchase.productId);
		consumePurchaseSucceededEvent?.Invoke(purchase);
	}
	public void consumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

public class GooglePurchase
{
	public string productId { get; private set; }

	internal GooglePurchase(JsonElement e) { productId = e.GetProperty("productId").GetString(); }
	internal static GooglePurchase FromJson(string json)
	{
		using JsonDocument doc = JsonDocument.Parse(json);
		return new GooglePurchase(doc.RootElement);
	}
}

public class GoogleSkuInfo
{
	public string productId { get; private set; }

	internal GoogleSkuInfo(JsonElement e) { productId = e.GetProperty("productId").GetString(); }
}
