// Stand-in for the Chartboost ad plugin (Chartboost, ChartboostAndroid): caching a location loads
// an ad for it, and showing prints the ad and uses it up.
using System;
using System.Collections.Generic;

public static class Chartboost
{
	public static void init(string appId, string appSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Console.WriteLine("Chartboost: started");
	}
}

public static class ChartboostAndroid
{
	static readonly HashSet<string> cached = new HashSet<string>();

	public static void cacheInterstitial(string location)
	{
		cached.Add(location);
		Console.WriteLine("Chartboost: interstitial loaded for " + location);
	}

	public static bool hasCachedInterstitial(string location)
	{
		return cached.Contains(location);
	}

	public static void showInterstitial(string location)
	{
		if (cached.Remove(location))
		{
			Console.WriteLine("Chartboost: AD shown at " + location);
		}
		else
		{
			Console.WriteLine("Chartboost: no interstitial loaded for " + location);
		}
	}
}
