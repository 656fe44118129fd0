// Stand-in for the AdMob ad plugin (AdMobAndroid, AdMobAndroidAd, AdMobAdPlacement): a request
// loads an interstitial, displaying prints it and uses it up; the banner is printed.
using System;

public enum AdMobAndroidAd
{
	phone320x50,
	smartBanner
}

public enum AdMobAdPlacement
{
	BottomCenter,
	TopCenter
}

public static class AdMobAndroid
{
	static bool interstitialLoaded;

	public static void requestInterstital(string adUnitId)
	{
		interstitialLoaded = true;
		Console.WriteLine("AdMob: interstitial loaded");
	}

	public static bool isInterstitalReady()
	{
		return interstitialLoaded;
	}

	public static void displayInterstital()
	{
		if (interstitialLoaded)
		{
			interstitialLoaded = false;
			Console.WriteLine("AdMob: AD shown");
		}
	}

	public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		Console.WriteLine("AdMob: banner shown (" + type + ", " + placement + ")");
	}

	public static void destroyBanner()
	{
		Console.WriteLine("AdMob: banner removed");
	}
}
