// Stand-in for the Google Play in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). The store holds no purchases and no product details: an inventory query answers
// with empty lists, a purchase answers unpaid and consuming fails. A success event is raised only
// by a caller's own call to GoogleIABManager.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId { get; set; }
	public string orderId { get; set; }
	public string signature { get; set; }
	public GooglePurchaseState purchaseState { get; set; }
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string price { get; set; }
}

public static class GoogleIAB
{
	public static void init(string publicKey)
	{
		Console.WriteLine("Google Play billing: started");
	}

	public static void queryInventory(string[] skus)
	{
		Console.WriteLine("Google Play billing: inventory asked for " + string.Join(", ", skus));
		GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		Console.WriteLine("Google Play billing: purchase of " + sku + " asked");
		GoogleIABManager.purchaseFailed("purchase of " + sku + " was not paid");
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.consumePurchaseFailed("the store holds no purchase of " + sku);
	}
}

/// <summary>
/// Its events are raised through the methods below, as the native side raises them.
/// </summary>
public static class GoogleIABManager
{
	// The game listens to every event; those the stand-in never has cause to raise are left unraised.
#pragma warning disable 0067
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	public static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	public static void purchaseSucceeded(GooglePurchase purchase)
	{
		Console.WriteLine("Google Play billing: " + purchase.productId + " purchased");
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	public static void purchaseFailed(string error)
	{
		Console.WriteLine("Google Play billing: " + error);
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error);
		}
	}

	public static void consumePurchaseFailed(string error)
	{
		Console.WriteLine("Google Play billing: " + error);
		if (consumePurchaseFailedEvent != null)
		{
			consumePurchaseFailedEvent(error);
		}
	}
}
