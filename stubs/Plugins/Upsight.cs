// Stand-in for the Upsight ad plugin (Upsight, UpsightManager, UpsightAndroidPurchaseResolution).
// There is no content server: a content request is printed and fails through
// UpsightManager.contentRequestFailedEvent.
using System;

public enum UpsightAndroidPurchaseResolution
{
	GooglePlay
}

public static class Upsight
{
	public static void init(string appToken, string appSecret, string gcmProjectNumber)
	{
		Console.WriteLine("Upsight: started");
	}

	public static void registerForPushNotifications()
	{
		Console.WriteLine("Upsight: registered for push notifications");
	}

	public static void requestAppOpen()
	{
		Console.WriteLine("Upsight: app open");
	}

	public static void preloadContentRequest(string placementId)
	{
		Console.WriteLine("Upsight: preload of " + placementId + " asked, no content server");
	}

	public static void sendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate)
	{
		Console.WriteLine("Upsight: content request for " + placementId);
		UpsightManager.contentRequestFailed(placementId, "no content server");
	}

	public static void trackInAppPurchase(string sku, int quantity, UpsightAndroidPurchaseResolution resolutionType, double price, string orderId, string receiptData)
	{
		Console.WriteLine("Upsight: purchase of " + sku + " tracked (" + resolutionType + ")");
	}
}

/// <summary>
/// Its events are raised through the methods below, as the native side raises them.
/// </summary>
public static class UpsightManager
{
	// The game listens to every event; those the stand-in never has cause to raise are left unraised.
#pragma warning disable 0067
	public static event Action<string> contentDidDisplayEvent;
	public static event Action<string, string> contentDismissedEvent;
	public static event Action<string, string> contentRequestFailedEvent;

	public static void contentRequestFailed(string placementId, string error)
	{
		Console.WriteLine("Upsight: content request for " + placementId + " failed: " + error);
		if (contentRequestFailedEvent != null)
		{
			contentRequestFailedEvent(placementId, error);
		}
	}
}
