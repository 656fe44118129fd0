// Stand-in for the Flurry analytics plugin (FlurryAndroid): each session and event is printed
// with its parameters instead of being sent.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeInMainThread, bool enableLogging)
	{
		Console.WriteLine("Flurry: session started");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Console.WriteLine("Flurry: event " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Console.WriteLine("Flurry: event " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}

	public static void endTimedEvent(string eventName)
	{
		Console.WriteLine("Flurry: end of timed event " + eventName);
	}
}
