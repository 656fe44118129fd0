/*
 * Keeps ad and gameplay settings in PlayerPrefs, each with a built-in default, and refreshes them
 * from a pipe-delimited text file fetched over HTTP. On Start the component asks
 * RefreshServerConfigs whether enough time has passed since the stored refresh date. If so, it
 * launches the RefreshData coroutine and records today's UTC date. RefreshData downloads the text
 * and passes it to ParseSettingsText, which writes recognised keys through the private setters and
 * then saves. The public static getters read PlayerPrefs on every call, so values downloaded in an
 * earlier session apply even when this component is not present.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class ServerConfigs : MonoBehaviour
{
	
	/// <summary>
	/// RefreshData fetches this with a plain GET; the body must use the key=value|key=value form
	/// that ParseSettingsText expects.
	/// </summary>
	static string serverConfigUrl = "http://settings.example/unroll_settings.txt";
	/// <summary>
	/// PlayerPrefs key holding the last refresh as a UTC date in yyyy-MM-dd form;
	/// UpdateDataRefreshDate writes it and RefreshServerConfigs reads it.
	/// </summary>
	static string playerPrefsRefreshKey = "SC_LastRefreshDataDate";

	void Start()
	{
		if (ServerConfigs.RefreshServerConfigs())
		{
			StartCoroutine(RefreshData()); // get data from server in background
			// The date is stored as soon as the download starts, not when it finishes, so a failed
			// download still counts as this period's refresh.
			ServerConfigs.UpdateDataRefreshDate();
		}
	}

	/// <summary>
	/// Returns true on first run, when no date is stored, or when the stored date is more than one
	/// whole day behind now. TimeSpan.Days truncates: with the stored date read as midnight, 1 day
	/// 23 hours later gives Days = 1 and false, while 2 days later gives 2 and true. A stored
	/// string that does not parse as yyyy-MM-dd yields false.
	/// </summary>
	public static bool RefreshServerConfigs()
	{
		if (!PlayerPrefs.HasKey(playerPrefsRefreshKey))
		{
			return true;
		}

		DateTime savedDate = DateTime.UtcNow;
		
		string savedDateString = PlayerPrefs.GetString(playerPrefsRefreshKey);
		// The invariant culture and exact format match what UpdateDataRefreshDate writes, and the
		// parsed value has no time part.
		if (DateTime.TryParseExact(savedDateString, "yyyy-MM-dd", CultureInfo.InvariantCulture,
			DateTimeStyles.None, out savedDate))
		{
			TimeSpan timeDiff = DateTime.UtcNow - savedDate;
			int diffDays = timeDiff.Days;

			if (diffDays > 1)
			{
				return true;
			}
		}

		return false;
	}

	public static void UpdateDataRefreshDate()
	{
		// Only the date is kept, so the time of day is dropped and the next check measures from
		// that day's midnight.
		PlayerPrefs.SetString(playerPrefsRefreshKey, DateTime.UtcNow.ToString("yyyy-MM-dd"));
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Coroutine: the yield suspends until the WWW request completes, and then the trimmed body is
	/// parsed. A null body becomes an empty string, which ParseSettingsText ignores. Any exception
	/// thrown while reading or parsing is caught and logged, so the coroutine ends without
	/// propagating it.
	/// </summary>
	public static IEnumerator RefreshData()
	{
		Debug.Log("SERVER CONFIG REFRESHING START");
		
		WWW www = new WWW(serverConfigUrl);
		yield return www;
		
		try
		{
			string remoteSettingsText = www.text == null? "" : www.text.Trim();
			ParseSettingsText(remoteSettingsText);
		}
		catch (Exception e)
		{
			if (e != null)
			{
				Debug.Log("SERVER CONFIG REFRESH ERROR: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Entries are separated by '|' and written key=value. The whole text is lowercased first, and
	/// keys are then compared ignoring case, so the camel-case names below still match. An entry
	/// that does not split into exactly two parts is skipped. So are unknown keys and unparseable
	/// values, which leave the stored value unchanged. A repeated key takes its last value.
	/// Example: "secsBtwAdAndroid=90|cbOnInGame=0|bad" sets IntervalBetweenAdSecs to 90 and
	/// ChartboostEnabledInGameScene to false, and skips "bad".
	/// </summary>
	static void ParseSettingsText(string settingsText)
	{
		// Empty input changes nothing and skips the save at the end.
		if (settingsText != null && settingsText.Length > 0)
		{
			Debug.Log("SERVER CONFIG PARSE SETTINGS TEXT FROM SERVER: " + settingsText);
			
			string[] settingsList = settingsText.ToLowerInvariant().Split('|');
			foreach(string setting in settingsList)
			{
				string[] settingParts = setting.Split('=');
				if (settingParts.Length == 2)
				{
					// Entries are not trimmed individually, so a key with whitespace around it
					// matches no name.
					string settingKey = settingParts[0];
					string settingValue = settingParts[1];
					
					// Ad Intervals
					if (settingKey.Equals("secsBtwAdAndroid", StringComparison.OrdinalIgnoreCase))
					{
						int intervalSecs = 0;
						if (int.TryParse(settingValue, out intervalSecs))
						{
							IntervalBetweenAdSecs = intervalSecs;
						}
					}
					else if (settingKey.Equals("gameAdDelaySecs", StringComparison.OrdinalIgnoreCase))
					{
						float inGameDelaySecs = 0;
						// Parsed with the invariant culture, so the decimal separator must be '.';
						// the int settings use int.TryParse with the current culture.
						if (float.TryParse(settingValue, NumberStyles.Float, CultureInfo.InvariantCulture, out inGameDelaySecs))
						{
							InGamePopupAdDelaySecs = inGameDelaySecs;
						}
					}
					else if (settingKey.Equals("gamesBeforeFirstAd", StringComparison.OrdinalIgnoreCase))
					{
						int gamesBeforeFirstAd = 0;
						if (int.TryParse(settingValue, out gamesBeforeFirstAd))
						{
							GamesBeforeFirstIntersitialAd = gamesBeforeFirstAd;
						}
					}
					else if (settingKey.Equals("phOnInMenu", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							// Flag settings read any nonzero integer as true and 0 as false, so
							// "phOnInMenu=2" enables. Text such as "true" fails to parse and is
							// ignored.
							PlayHavenEnabledInMenuScene = intValue != 0;
						}
					}
					else if (settingKey.Equals("phOnInGame", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							PlayHavenEnabledInGameScene = intValue != 0;
						}
					}
					else if (settingKey.Equals("amPopupOnInMenu", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							AdMobPopupEnabledInMenuScene = intValue != 0;
						}
					}
					else if (settingKey.Equals("amPopupOnInGame", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							AdMobPopupEnabledInGameScene = intValue != 0;
						}
					}
					else if (settingKey.Equals("cbOnInMenu", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							ChartboostEnabledInMenuScene = intValue != 0;
						}
					}
					else if (settingKey.Equals("cbOnInGame", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							ChartboostEnabledInGameScene = intValue != 0;
						}
					}
					else if (settingKey.Equals("pack1Free", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							LevelPack1Free = intValue != 0;
						}
					}
					else if (settingKey.Equals("pack2Free", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							LevelPack2Free = intValue != 0;
						}
					}
					else if (settingKey.Equals("pack3Free", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							LevelPack3Free = intValue != 0;
						}
					}
					else if (settingKey.Equals("multiPack0Free", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							MultiballLevelPack0Free = intValue != 0;
						}
					}
					else if (settingKey.Equals("bfStartNum", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							BallFreezeInitialFreeNumber = intValue;
						}
					}
					else if (settingKey.Equals("bfTipLevel", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							BallFreezeForceTipLevel = intValue;
						}
					}
					else if (settingKey.Equals("bfRateGetOn", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							BallFreezeForRatingOn = intValue != 0;
						}
					}
					else if (settingKey.Equals("csAdOn", StringComparison.OrdinalIgnoreCase))
					{
						int intValue = 0;
						if (int.TryParse(settingValue, out intValue))
						{
							ForceColdStartAdsOn = intValue != 0;
						}
					}
				}
			}
			
			// The setters only stage values in PlayerPrefs, and this single save persists every
			// setting written in this pass.
			PlayerPrefs.Save();
		}
	}


	// AD SETTINGS
	public static int IntervalBetweenAdSecs
	{ 
		// Every property below follows this pattern. The getter returns the value under its SC_
		// key, or a fixed default if the key was never written, which is 120 seconds here. Because
		// each setter is private, values change only through ParseSettingsText.
		get
		{
			if (PlayerPrefs.HasKey("SC_IntervalBetweenAdsSecs"))
			{
				return PlayerPrefs.GetInt("SC_IntervalBetweenAdsSecs");
			}
			else
			{
				return 120;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_IntervalBetweenAdsSecs", value);
		}
	}
	
	public static int GamesBeforeFirstIntersitialAd
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_GamesBeforeFirstIntersitialAd"))
			{
				return PlayerPrefs.GetInt("SC_GamesBeforeFirstIntersitialAd");
			}
			else
			{
				return 1;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_GamesBeforeFirstIntersitialAd", value);
		}
	}

	public static bool PlayHavenEnabledInMenuScene
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_PlayHavenEnabledInMenuScene"))
			{
				return PlayerPrefs.GetInt("SC_PlayHavenEnabledInMenuScene") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			// Booleans are stored as 1 or 0 because PlayerPrefs has no bool type.
			PlayerPrefs.SetInt("SC_PlayHavenEnabledInMenuScene", value ? 1 : 0);
		}
	}
	
	public static bool PlayHavenEnabledInGameScene
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_PlayHavenEnabledInGameScene"))
			{
				return PlayerPrefs.GetInt("SC_PlayHavenEnabledInGameScene") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_PlayHavenEnabledInGameScene", value ? 1 : 0);
		}
	}
	
	public static bool AdMobPopupEnabledInMenuScene
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_AdMobPopupEnabledInMenuScene"))
			{
				return PlayerPrefs.GetInt("SC_AdMobPopupEnabledInMenuScene") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_AdMobPopupEnabledInMenuScene", value ? 1 : 0);
		}
	}
	
	public static bool AdMobPopupEnabledInGameScene
	{
		get
		{
			// Stored under SC_AdMobPopupInGameScene, a key that differs from the property name;
			// renaming it would hide values already saved on devices.
			if (PlayerPrefs.HasKey("SC_AdMobPopupInGameScene"))
			{
				return PlayerPrefs.GetInt("SC_AdMobPopupInGameScene") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_AdMobPopupInGameScene", value ? 1 : 0);
		}
	}
	
	public static bool ChartboostEnabledInMenuScene
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_ChartboostEnabledInMenuScene"))
			{
				return PlayerPrefs.GetInt("SC_ChartboostEnabledInMenuScene") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_ChartboostEnabledInMenuScene", value ? 1 : 0);
		}
	}
	
	public static bool ChartboostEnabledInGameScene
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_ChartboostEnabledInGameScene"))
			{
				return PlayerPrefs.GetInt("SC_ChartboostEnabledInGameScene") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_ChartboostEnabledInGameScene", value ? 1 : 0);
		}
	}

	// GAMEPLAY SETTINGS
	public static int BallFreezeInitialFreeNumber
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_BallFreezeInitialFreeNumber"))
			{
				return PlayerPrefs.GetInt("SC_BallFreezeInitialFreeNumber");
			}
			else
			{
				return 6;
			}
		}
		// NUMBER_OF_BALL_FREEZES is overwritten with the value, lower or higher, only while
		// GlobalSettings reports that no ball freeze has been used.
		private set
		{
			// Don't increase the count of free ball freezes to avoid abuse
			if (!GlobalSettings.HasUsedBallFreeze())
			{
				GlobalSettings.NUMBER_OF_BALL_FREEZES = value;
			}
			// The configured value is stored either way, so the getter reports it even when the
			// live count was left alone.
			PlayerPrefs.SetInt("SC_BallFreezeInitialFreeNumber", value);
		}
	}

	public static int BallFreezeForceTipLevel
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_BallFreezeForceTipLevel"))
			{
				return PlayerPrefs.GetInt("SC_BallFreezeForceTipLevel");
			}
			else
			{
				return 4;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_BallFreezeForceTipLevel", value);
		}
	}

	public static float InGamePopupAdDelaySecs
	{ 
		get
		{
			if (PlayerPrefs.HasKey("SC_InGamePopupAdDelaySecs"))
			{
				// This is the only setting kept as a float; its default is one second.
				return PlayerPrefs.GetFloat("SC_InGamePopupAdDelaySecs");
			}
			else
			{
				return 1f;
			}
		}
		private set
		{
			PlayerPrefs.SetFloat("SC_InGamePopupAdDelaySecs", value);
		}
	}

	public static bool LevelPack1Free
	{
		get
		{
			// The level-pack flags default to false when never sent; only MultiballLevelPack0Free
			// defaults differently.
			if (PlayerPrefs.HasKey("SC_LevelPack1Free"))
			{
				return PlayerPrefs.GetInt("SC_LevelPack1Free") != 0;
			}
			else
			{
				return false;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_LevelPack1Free", value ? 1 : 0);
		}
	}
	
	public static bool LevelPack2Free
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_LevelPack2Free"))
			{
				return PlayerPrefs.GetInt("SC_LevelPack2Free") != 0;
			}
			else
			{
				return false;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_LevelPack2Free", value ? 1 : 0);
		}
	}
	
	public static bool LevelPack3Free
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_LevelPack3Free"))
			{
				return PlayerPrefs.GetInt("SC_LevelPack3Free") != 0;
			}
			else
			{
				return false;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_LevelPack3Free", value ? 1 : 0);
		}
	}
	
	public static bool MultiballLevelPack0Free
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_MultiballLevelPack0Free"))
			{
				return PlayerPrefs.GetInt("SC_MultiballLevelPack0Free") != 0;
			}
			else
			{
				return true; // free by default;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_MultiballLevelPack0Free", value ? 1 : 0);
		}
	}
	
	public static bool BallFreezeForRatingOn
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_BallFreezeForRatingOn"))
			{
				return PlayerPrefs.GetInt("SC_BallFreezeForRatingOn") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_BallFreezeForRatingOn", value ? 1 : 0);
		}
	}

	public static bool ForceColdStartAdsOn
	{
		get
		{
			if (PlayerPrefs.HasKey("SC_ForceColdStartAdsOn"))
			{
				return PlayerPrefs.GetInt("SC_ForceColdStartAdsOn") != 0;
			}
			else
			{
				return true;
			}
		}
		private set
		{
			PlayerPrefs.SetInt("SC_ForceColdStartAdsOn", value ? 1 : 0);
		}
	}
}
