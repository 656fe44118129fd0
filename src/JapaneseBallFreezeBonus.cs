/*
 * Holds a ball-freeze award check that returns false without reading its arguments, and a private
 * step that stores the UTC time one day ahead under a preferences key.
 */
using System;
using UnityEngine;

public class JapaneseBallFreezeBonus
{
	private static string lastAwardedPrefsKey = "JFREEZE_LastAwardedDate";
	private static string dateStoreFormat = "yyyy-MM-dd HH:mm:ss";

	public static bool CheckBallFreezeGiveAwayAlertMsgShown(bool showAwardedMsg, bool showTimeRemainingMsg)
	{
		bool useJapanFreezeSetting = false;

		return useJapanFreezeSetting;
	}

	private static void UpdateFreezeAwardDate()
	{
		PlayerPrefs.SetString(lastAwardedPrefsKey, DateTime.UtcNow.AddDays(1).ToString(dateStoreFormat));
		PlayerPrefs.Save();
	}
}
