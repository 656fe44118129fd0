/*
 * Initialises Upsight with the Android key and secret, registers for push notifications, and
 * reports an app open. It survives scene loads and reports another open each time the app resumes.
 */
using UnityEngine;

public class TCUpsightHandler : MonoBehaviour {
	//Keys
	public string iosKey = "UPSIGHT_IOS_KEY";
	public string iosSecret = "UPSIGHT_IOS_SECRET";
	public string androidKey = "UPSIGHT_ANDROID_KEY";
	public string androidSecret = "UPSIGHT_ANDROID_SECRET";
	//Call init as soon as possible after app opens.
	void Start ()
	{
		Upsight.init (androidKey, androidSecret, null);
		Upsight.registerForPushNotifications ();
		Upsight.requestAppOpen ();
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationPause (bool pauseStatus)
	{
		// A false pauseStatus means the app is resuming.
		if(!pauseStatus)
		{
			Upsight.requestAppOpen ();
		}
	}
}
