/*
 * Decides whether to show an interstitial ad and from which network, with Upsight (PlayHaven
 * placements) first, then AdMob, then Chartboost. Everything is static session state.
 * INTERSITIAL_AD_SHOWN blocks every show path until ReEnableIntersitialAds clears it, and
 * timeLastAdShown enforces ServerConfigs.IntervalBetweenAdSecs between AdMob and Chartboost ads.
 * ShowAd stores the fallback choices before an asynchronous Upsight request, and the Upsight event
 * handlers later read them in ShowWaterfallAd. When the waterfall shows nothing, a cold-start poll
 * is armed, and ShowColdStartAdCheck must then be called every frame to finish it.
 */
using System;
using UnityEngine;

public class AdHelper
{
	/// <summary>
	/// Seconds the cold-start poll waits for an AdMob interstitial to become ready before it falls
	/// back to Chartboost.
	/// </summary>
	const float ColdStartShowAdWaitSecs = 5.0f;
	/// <summary>
	/// Armed by ShowWaterfallAd when the waterfall showed nothing, and cleared once the poll hands
	/// off to a network.
	/// </summary>
	static bool ColdStartShowAd = false;
	static float ColdStartShowAdTimer = 0.0f;

	/// <summary>
	/// Set when an AdMob or Chartboost interstitial displays, when the cold-start poll resolves, or
	/// when Upsight content is dismissed with the back button. After that, no cold-start poll is
	/// armed for the rest of the session.
	/// </summary>
	static bool ColdStartAdShown = false;
	
	static string PLAYHAVEN_AD_MENUNAVIGATOR = "main_menu_2";
	static string PLAYHAVEN_AD_WINLEVEL = "level_complete_menu_2";
	/// <summary>
	/// Kept so the dismiss handler can preload the same Upsight placement again.
	/// </summary>
	static string shownPlayHavenAdLocation="";
	static string CHARTBOOST_AD_MENUNAVIGATOR = "menu_navigator";
	static string CHARTBOOST_AD_WINLEVEL = "win_level";
	static string shownChartboostAdLocation = "";
	
	static string ADMOB_ANDROID_AD_ID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// Copied from the last ShowAd call and read by ShowWaterfallAd when Upsight fails or hands
	/// off.
	/// </summary>
	static bool allowAdmobWaterfall = true;
	static bool allowChartboostWaterfall = true;
	
	/// <summary>
	/// Session gate: while it is true, every show path returns early, so at most one interstitial
	/// appears per call to ReEnableIntersitialAds.
	/// </summary>
	static bool INTERSITIAL_AD_SHOWN = false;
	/// <summary>
	/// A large negative start value lets the first interval check pass even when Time.time is near
	/// zero.
	/// </summary>
	static float timeLastAdShown = -9999.0f;

	/// <summary>
	/// Lets CreateBanner create only one banner; DestroyBanner does not clear it.
	/// </summary>
	static bool bannerAdLoaded = false;
	
	static public void Initialize()
	{
		// Chartboost keys
		string APP_SIGNATURE	= "YOUR_CHARTBOOST_APP_ID";
		string APP_KEY			= "YOUR_CHARTBOOST_APP_SIGNATURE";
		
		string chartboostAndroidAppId = "YOUR_CHARTBOOST_ANDROID_APP_ID";
		string chartboostAndroidKey = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";
		
		// Amazon builds swap in their own Chartboost Android id and signature pair.
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			// amazon chartboost app id
			chartboostAndroidAppId = "YOUR_CHARTBOOST_AMAZON_APP_ID";
			// amazon chartboost app signature
			chartboostAndroidKey = "YOUR_CHARTBOOST_AMAZON_APP_SIGNATURE";
		}
		
		Chartboost.init(chartboostAndroidAppId, chartboostAndroidKey, APP_SIGNATURE, APP_KEY, true);
	}

	static public int NumberOfGamesWon
	{
		get
		{
			return PlayerPrefs.GetInt("AH_NumGamesWon", 0);
		}
		set
		{
			// Once the stored count is above 50, writes are ignored: a stored 50 set to 51 is
			// saved, but a stored 51 set to 52 is not.
			int numGamesWon = PlayerPrefs.GetInt("AH_NumGamesWon", 0);
			if (numGamesWon > 50)
			{
				return;
			}

			PlayerPrefs.SetInt("AH_NumGamesWon", value);
			// Flushes PlayerPrefs right away instead of waiting for the application to quit.
			PlayerPrefs.Save();
		}
	}

	static public void ReEnableIntersitialAds()
	{		
		INTERSITIAL_AD_SHOWN = false;
	}

	static public void CacheAdLevelSelectMenu()
	{
		CacheAd(
			ServerConfigs.PlayHavenEnabledInMenuScene,
			AdHelper.PLAYHAVEN_AD_MENUNAVIGATOR,
			ServerConfigs.AdMobPopupEnabledInMenuScene,
			ServerConfigs.ChartboostEnabledInMenuScene,
			AdHelper.CHARTBOOST_AD_MENUNAVIGATOR);
	}
	
	static public void ShowAdLevelSelectMenu()
	{
		ShowAd(
			ServerConfigs.PlayHavenEnabledInMenuScene,
			AdHelper.PLAYHAVEN_AD_MENUNAVIGATOR,
			ServerConfigs.AdMobPopupEnabledInMenuScene,
			ServerConfigs.ChartboostEnabledInMenuScene,
			AdHelper.CHARTBOOST_AD_MENUNAVIGATOR);
	}
	
	static public void CacheChartboostGameWon()
	{
		// PlayHaven is passed as false, so on a win only AdMob and Chartboost are preloaded, while
		// ShowAdGameWon may still request the Upsight placement.
		CacheAd(
			false,
			AdHelper.PLAYHAVEN_AD_WINLEVEL,
			ServerConfigs.AdMobPopupEnabledInGameScene,
			ServerConfigs.ChartboostEnabledInGameScene,			
			AdHelper.CHARTBOOST_AD_WINLEVEL);
	}
	
	static public void ShowAdGameWon()
	{
		ShowAd(
			ServerConfigs.PlayHavenEnabledInGameScene,
			AdHelper.PLAYHAVEN_AD_WINLEVEL,
			ServerConfigs.AdMobPopupEnabledInGameScene,
			ServerConfigs.ChartboostEnabledInGameScene,			
			AdHelper.CHARTBOOST_AD_WINLEVEL);
	}

	static public void RegisterEventHandlers()
	{
		// Upsight events are hooked only outside the Amazon store, which matches the show and
		// cache paths that skip Upsight on Amazon.
		bool playhavenEnabled = true;
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			playhavenEnabled = false;
		}
		if (playhavenEnabled)
		{		
			UpsightManager.contentDidDisplayEvent += UpsightContentDidDisplay;
			UpsightManager.contentDismissedEvent += UpsightContentDismissed;
			UpsightManager.contentRequestFailedEvent += UpsightContentRequestFailed;
		}
	}
	
	static public void DeregisterEventHandlers()
	{
		// Uses the same condition as RegisterEventHandlers, so it removes exactly the handlers
		// that were added.
		bool playhavenEnabled = true;
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			playhavenEnabled = false;
		}
		if (playhavenEnabled)
		{	
			UpsightManager.contentDidDisplayEvent -= UpsightContentDidDisplay;
			UpsightManager.contentDismissedEvent -= UpsightContentDismissed;
			UpsightManager.contentRequestFailedEvent -= UpsightContentRequestFailed;
		}
	}
	
	/// <summary>
	/// Does nothing until ShowWaterfallAd arms ColdStartShowAd, then advances the timer by
	/// Time.deltaTime on each call. It shows AdMob as soon as an ad is ready; otherwise, once 5 s
	/// have built up (about 300 frames at 60 fps), it falls back to the Chartboost menu location.
	/// Both branches mark the cold start done before the show call, so there is no retry even if
	/// that call declines.
	/// </summary>
	static public void ShowColdStartAdCheck()
	{		
		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}

		if (INTERSITIAL_AD_SHOWN)
		{
			return;
		}		

		if (!Helpers.HasInternetConnection())
		{
			return;
		}

		if (!ServerConfigs.ForceColdStartAdsOn)
		{
			return;
		}

		if (ColdStartAdShown == false && ColdStartShowAd == true)
		{
			if (ColdStartShowAdTimer < ColdStartShowAdWaitSecs)
			{
				ColdStartShowAdTimer += Time.deltaTime;
				if (AdmobInterstitialAvailable())
				{
					ColdStartAdShown = true;
					ColdStartShowAd = false;
					AdMobShowAdThenCache();					
				}
				else if (ColdStartShowAdTimer >= ColdStartShowAdWaitSecs)
				{
					ColdStartAdShown = true;
					ColdStartShowAd = false;
					ChartboostShowAdThenCache(CHARTBOOST_AD_MENUNAVIGATOR);
				}
			}
		}
	}
	
	/// <summary>
	/// Preloads each enabled network on its own, so several networks can be cached at once; Upsight
	/// is skipped on Amazon.
	/// </summary>
	static void CacheAd(
		bool playHavenEnabled,
		string playHavenLocation,
		bool admobEnabled,
		bool chartboostEnabled,
		string chartboostLocation)
	{
		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}

		if (!Helpers.HasInternetConnection())
		{
			return;
		}		
		
		if (playHavenEnabled && GlobalSettings.SelectedAndroidStore != AndroidStore.AMAZON)
		{
			UpsightCacheAd(playHavenLocation);
		}
		if (admobEnabled)
		{
			AdMobCacheAd();
		}
		if (chartboostEnabled)
		{
			ChartboostCacheAd(chartboostLocation);
		}
	}
	
	/// <summary>
	/// Requests only one network per call, in the order Upsight, AdMob, Chartboost. The fallback
	/// settings are stored first because the Upsight result arrives later through events.
	/// </summary>
	static void ShowAd(
		bool playHavenEnabled,
		string playHavenLocation,
		bool admobEnabled,
		bool chartboostEnabled,
		string chartboostLocation)
	{
		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}

		if (INTERSITIAL_AD_SHOWN)
		{
			return;
		}		

		if (!Helpers.HasInternetConnection())
		{
			return;
		}

		// playhaven supports cache and show all via a single call
		shownPlayHavenAdLocation = playHavenLocation;
		
		// store which one to use if "No Fill" is the result of playhaven request
		allowAdmobWaterfall = admobEnabled;
		allowChartboostWaterfall = chartboostEnabled;
		shownChartboostAdLocation = chartboostLocation;
		
		// When Upsight is used, AdMob and Chartboost are reached only through the failure or
		// dismiss handlers.
		if (playHavenEnabled && GlobalSettings.SelectedAndroidStore != AndroidStore.AMAZON)
		{
			UpsightShowAd(shownPlayHavenAdLocation, false);
		}
		else if (admobEnabled)
		{
			AdMobShowAdThenCache();
		}
		else if (chartboostEnabled)
		{
			ChartboostShowAdThenCache(shownChartboostAdLocation);
		}
	}

	static void UpsightShowAd(string placement, bool showsOverlayImmediately)
	{
		if (INTERSITIAL_AD_SHOWN)
		{
			return;
		}	

		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}		
		
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			return;
		}
		// First-time players get no Upsight content, but UpsightCacheAd still preloads for them.
		if (GlobalSettings.IsFirstTimePlayer())
		{
			return;
		}
		
		Upsight.sendContentRequest(placement, showsOverlayImmediately, true);
	}
	
	static void UpsightCacheAd(string placement)
	{		
		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}		
		
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			return;
		}

		Upsight.preloadContentRequest(placement);
	}
	
	/// <summary>
	/// Returns true only when a cached interstitial actually displayed. Every path after the
	/// removed-ads check requests a cache so that a later call can succeed. For example, with a 60
	/// s interval and the last ad shown at 100 s, a call at 130 s only caches.
	/// </summary>
	static bool ChartboostShowAdThenCache(string location)
	{
		bool adShown = false;
		if (INTERSITIAL_AD_SHOWN)
		{
			return false;
		}	
		
		if (GlobalSettings.HasRemovedAds())
		{
			return adShown;
		}
		if (GlobalSettings.IsFirstTimePlayer())
		{
			ChartboostCacheAd(location);
			return adShown;
		}
		if (Time.time - timeLastAdShown < ServerConfigs.IntervalBetweenAdSecs)
		{
			ChartboostCacheAd(location);
			return adShown;
		}
		if (ChartboostAndroid.hasCachedInterstitial(location))
		{
			timeLastAdShown = Time.time;
			ChartboostAndroid.showInterstitial(location);
			// Marking the cold start done here stops the cold-start poll from showing a second ad.
			ColdStartAdShown = true;
			adShown = true;
			INTERSITIAL_AD_SHOWN = true;
		}

		ChartboostCacheAd(location);

		return adShown;
	}
	
	static void ChartboostCacheAd(string location)
	{
		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}
		
		// Skips the request when an interstitial is already cached for this location.
		if (!ChartboostAndroid.hasCachedInterstitial(location))
		{
			ChartboostAndroid.cacheInterstitial(location);
		}			
	}

	static bool AdmobInterstitialAvailable()
	{
		return AdMobAndroid.isInterstitalReady();
	}
	/// <summary>
	/// Applies the same gates as the Chartboost path, except that readiness is checked before the
	/// interval. Every path after the removed-ads check that shows nothing still requests an
	/// interstitial.
	/// </summary>
	static bool AdMobShowAdThenCache()
	{
		bool adShown = false;

		if (INTERSITIAL_AD_SHOWN)
		{
			return adShown;
		}
		if (GlobalSettings.HasRemovedAds())
		{
			return adShown;
		}
		if (GlobalSettings.IsFirstTimePlayer())
		{
			AdMobCacheAd();
			return adShown;
		}
		if (!AdMobAndroid.isInterstitalReady())
		{
			AdMobCacheAd();
			return adShown;
		}
		if (Time.time - timeLastAdShown < ServerConfigs.IntervalBetweenAdSecs)
		{
			AdMobCacheAd();
			return adShown;
		}
		if (AdMobAndroid.isInterstitalReady())
		{	
			AdMobAndroid.displayInterstital();
			ColdStartAdShown = true;
			timeLastAdShown = Time.time;
			INTERSITIAL_AD_SHOWN = true;			
			// Requests the next interstitial right after displaying one, so an ad is loading for
			// the next show.
			AdMobAndroid.requestInterstital(ADMOB_ANDROID_AD_ID);
			adShown = true;	
		}
		else
		{
			AdMobAndroid.requestInterstital(ADMOB_ANDROID_AD_ID);
			adShown = false;
		}

		return adShown;
	}
	
	static void AdMobCacheAd()
	{
		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}
		
		if (!AdMobAndroid.isInterstitalReady())
		{
			AdMobAndroid.requestInterstital(ADMOB_ANDROID_AD_ID);
		}
	}
	
	public static void CreateBanner()
	{		
		if (GlobalSettings.HasRemovedAds())
		{
			return;
		}
		
		if (GlobalSettings.IsFirstTimePlayer())
		{
			return;
		}
		
		// The banner is created at most once and only while online; first-time players and
		// removed-ads users never get one.
		if (!bannerAdLoaded && Helpers.HasInternetConnection())
		{
			AdMobCreateBanner();
			bannerAdLoaded = true;
		}
	}
	
	public static void DestroyBanner()
	{
		AdMobDestroyBanner();
	}
	
	static void AdMobCreateBanner()
	{		
		AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_AD_UNIT_ID", AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter); 
	}	
	
	static void AdMobDestroyBanner()
	{
		AdMobAndroid.destroyBanner();
	}			
	
	/// <summary>
	/// Freezes game time while Upsight content is on screen; the dismiss and failure handlers set
	/// timeScale back to 1.
	/// </summary>
	static void UpsightContentDidDisplay(string placement)
	{
		INTERSITIAL_AD_SHOWN = true;		
		Time.timeScale = 0.0f;
	}
	
	/// <summary>
	/// Uses the fallback flags from the last ShowAd call. If AdMob shows nothing and no cold-start
	/// ad has appeared, the method arms the cold-start poll and returns without trying Chartboost,
	/// leaving the poll to fall back later. In the Chartboost branch, ColdStartAdShown stays false
	/// only when Chartboost did not display, and in that case the poll is armed as well.
	/// </summary>
	static void ShowWaterfallAd()
	{
		// try waterfall
		// 1.) admob
		// 2.) chartboost
		bool adShown = false;
		if (allowAdmobWaterfall)
		{
			adShown = AdMobShowAdThenCache(); 
			if (ColdStartAdShown == false && adShown == false)
			{
				ColdStartShowAd = true;
				ColdStartShowAdTimer = 0.0f;
				
				return;
			}
		}
		
		if (!adShown && allowChartboostWaterfall)
		{
			ChartboostShowAdThenCache(shownChartboostAdLocation); 
			
			if (ColdStartAdShown == false && adShown == false)
			{
				ColdStartShowAd = true;
				ColdStartShowAdTimer = 0.0f;
				
				return;
			}				
		}
	}
	
	static void UpsightContentDismissed(string placementId, string dismissType)
	{
		// never forget to reset this (normally set on dismiss)
		Time.timeScale = 1.0f;

		// A back-button dismissal counts as an ad shown and as the cold start done. Because the
		// two checks are separate, both placements can be preloaded again.
		if (dismissType.Equals("BackButton", StringComparison.OrdinalIgnoreCase))
		{
			INTERSITIAL_AD_SHOWN = true;
			ColdStartAdShown = true;

			// when user dismisses immediately, cache again
			if (ServerConfigs.PlayHavenEnabledInMenuScene)
			{
				if (shownPlayHavenAdLocation == PLAYHAVEN_AD_MENUNAVIGATOR)
				{
					UpsightCacheAd(PLAYHAVEN_AD_MENUNAVIGATOR);
				}
			}

			if (ServerConfigs.PlayHavenEnabledInGameScene)
			{
				if (shownPlayHavenAdLocation == PLAYHAVEN_AD_WINLEVEL || shownPlayHavenAdLocation == PLAYHAVEN_AD_MENUNAVIGATOR)
				{
					UpsightCacheAd(PLAYHAVEN_AD_WINLEVEL);
				}
			}
		}
		else if (dismissType.Equals("contentunittriggereddismiss", StringComparison.OrdinalIgnoreCase))
		{
			// This dismiss type goes down the waterfall, the same way a failed request does.
			ShowWaterfallAd();
		}
	}

	static void UpsightContentRequestFailed(string placement, string error)
	{		
		// A failed request resumes game time, then tries AdMob and Chartboost.
		Time.timeScale = 1.0f;			
		
		ShowWaterfallAd();
	}
}
