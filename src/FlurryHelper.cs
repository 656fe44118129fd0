/*
 * Thin static wrappers that forward analytics event calls to FlurryAndroid.
 */
using System.Collections.Generic;

using UnityEngine;

public class FlurryHelper
{
	/// <summary>
	/// When isTimed is true, the event stays open until endTimedEvent is called with the same name.
	/// </summary>
	static public void logEvent(string eventName, bool isTimed)
	{			
		FlurryAndroid.logEvent(eventName, isTimed);
	}
	
	static public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{			
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}

	static public void endTimedEvent(string eventName)
	{			
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	static public void endTimedEvent(string eventName, Dictionary<string, string> parameters)
	{			
		FlurryAndroid.endTimedEvent(eventName);
	}
}
