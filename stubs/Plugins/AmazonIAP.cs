// Stand-in for the Amazon in-app purchasing plugin (AmazonIAP, AmazonIAPManager, AmazonItem,
// AmazonReceipt). The store holds no products: an item data request finds every sku unavailable,
// and a purchase answers unpaid. A success event is raised only by a caller's own call to
// AmazonIAPManager.
using System;
using System.Collections.Generic;
using System.Linq;

public class AmazonItem
{
	public string sku { get; set; }
	public string price { get; set; }
}

public class AmazonReceipt
{
	public string sku { get; set; }

	public override string ToString()
	{
		return "receipt for " + sku;
	}
}

public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] items)
	{
		Console.WriteLine("Amazon store: item data asked for " + string.Join(", ", items));
		AmazonIAPManager.itemDataRequestFinished(items.ToList(), new List<AmazonItem>());
	}

	public static void initiatePurchaseRequest(string sku)
	{
		Console.WriteLine("Amazon store: purchase of " + sku + " asked");
		AmazonIAPManager.purchaseFailed("purchase of " + sku + " was not paid");
	}

	public static void Log(string message)
	{
		Console.WriteLine("Amazon store: " + message);
	}
}

/// <summary>
/// Its events are raised through the methods below, as the native side raises them.
/// </summary>
public static class AmazonIAPManager
{
	// The game listens to every event; those the stand-in never has cause to raise are left unraised.
#pragma warning disable 0067
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	public static void itemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		if (itemDataRequestFinishedEvent != null)
		{
			itemDataRequestFinishedEvent(unavailableSkus, availableItems);
		}
	}

	public static void purchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(reason);
		}
	}

	public static void purchaseSuccessful(AmazonReceipt receipt)
	{
		if (purchaseSuccessfulEvent != null)
		{
			purchaseSuccessfulEvent(receipt);
		}
	}
}
