/*
 * Holds game-wide constants and static state, and wraps PlayerPrefs so that level progress,
 * unlocks, tips, settings, purchases and cached prices persist across sessions. Per-pack data is
 * keyed by pack id. Several members read LEVEL_PACK_SELECTED, so that field must be set before
 * reading PLAYER_LEVEL_MAX, the selected pack's name or total levels, or the move-tile tip checks.
 * Most one-shot flags are stored as the mere presence of a key, paired as a Has/Show check and a
 * Disable/Set write. Whether a pack is locked depends on its accessed flag, the free flags in
 * ServerConfigs and its purchase key.
 */
using UnityEngine;

public class GlobalSettings
{
    /// <summary>
    /// Page size of the level grid; every pack except pack 0 holds exactly one page.
    /// </summary>
    public const int LEVELS_PER_PAGE = 20;
    /// <summary>
    /// Pack ids; they are also the number inside every per-pack PlayerPrefs key, so renumbering a
    /// pack would leave its saved progress and unlocks under the old key.
    /// </summary>
    public const int LEVEL_PACK_0 = 0;
    public const int LEVEL_PACK_1 = 1;
    public const int LEVEL_PACK_2 = 2;
    public const int LEVEL_PACK_3 = 3;
    public const int MULTIBALL_LEVEL_PACK_0 = 4;
    /// <summary>
    /// The highest pack id above; it must name the new pack whenever a pack is added.
    /// </summary>
    public const int LEVEL_PACK_LAST_PACK_ID = MULTIBALL_LEVEL_PACK_0;

    public const string FLURRY_EVENT_GAMEOVER = "GAMEOVER";
    public const string FLURRY_EVENT_STARTED_GAME = "STARTED_GAME";
    public const string FLURRY_EVENT_PAUSED_GAME = "PAUSED_GAME";
    public const string FLURRY_EVENT_COMPLETED_GAME = "COMPLETED_GAME";
	public const string FLURRY_EVENT_COMPLETED_GAME_FIRSTTIME = "COMPLETED_GAME_FIRSTTIME";
	public const string FLURRY_EVENT_UNLOCKED_PACK_WITH_PERFECT_STARS = "UNLOCKED_PACK_WITH_PERFECT_STARS";
	public const string FLURRY_EVENT_FREEZE_BUY_POPUP_SHOWN = "FREEZE_BUY_POPUP_SHOWN";
	public const string FLURRY_EVENT_FREEZE_BUY_POPUP_CLOSE = "FREEZE_BUY_POPUP_CLOSE";
	public const string FLURRY_EVENT_FREEZE_20_PACK_BUTTON_CLICK = "FREEZE_20_PACK_BUTTON_CLICK";
	public const string FLURRY_EVENT_FREEZE_5_PACK_BUTTON_CLICK = "FREEZE_5_PACK_BUTTON_CLICK";
	public const string FLURRY_EVENT_FREEZE_20_PACK_PURCHASED = "FREEZE_20_PACK_PURCHASED";
	public const string FLURRY_EVENT_FREEZE_5_PACK_PURCHASED = "FREEZE_5_PACK_PURCHASED";
	public const string FLURRY_EVENT_FREEZE_USE = "FREEZE_USE";
	public const string MSG_EARN_FREE_PACK = "You can unlock this pack for FREE by achieving 3 stars on all levels in the previous pack!";
    public static AndroidStore SelectedAndroidStore = AndroidStore.GOOGLE_PLAY;
	public static string GoogleIABKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    /// <summary>
    /// The chosen level-select page (starting at 1) and pack id (starting at pack 0); both are
    /// process-wide and are not persisted here.
    /// </summary>
    public static int LEVEL_PACK_PAGE_SELECTED = 1;
    public static int LEVEL_PACK_SELECTED = 0;

    /// <summary>
    /// The level-pack product id is a prefix rather than a full id, unlike the other three.
    /// </summary>
    public static string IAPLevelPackIDPrefix = "UMIAPLEVELPACK";
    public static string IAPRemoveAdsID = "UMIAPREMOVEADS";
	public static string IAPFreezePack5 = "UMIAPFREEZEPACK5";
	public static string IAPFreezePack20 = "UMIAPFREEZEPACK20";

	/// <summary>
	/// Time of the last ad, in seconds; because it starts far in the past, the time elapsed since
	/// it is already larger than the 120-second minimum at startup.
	/// </summary>
	public static float timeLastChartboostAdd = -9999f;
	public static float minimumChartboostInterval = 120f;

    public static float ROLL_SPEED_FAST = 1.75f;
    /// <summary>
    /// Each per-size value is the 5x5 value times 5/N, so changing the 5x5 value rescales the
    /// others: 0.15 gives 0.1875 on 4x4 and 0.125 on 6x6.
    /// </summary>
    public static float ROLL_SPEED_5x5 = 0.15f;
    public static float ROLL_SPEED_4x4 = ROLL_SPEED_5x5 * 5f / 4f;
    public static float ROLL_SPEED_6x6 = ROLL_SPEED_5x5 * 5f / 6f;


    /// <summary>
    /// 0.165 scaled by 5/N gives 0.20625 on 4x4 and 0.1375 on 6x6, so the ball stays in proportion
    /// to the tiles.
    /// </summary>
    public static float BALL_SCALE_5x5 = 0.165f;
    public static float BALL_SCALE_4x4 = BALL_SCALE_5x5 * 5f / 4f;
    public static float BALL_SCALE_6x6 = BALL_SCALE_5x5 * 5f / 6f;

    /// <summary>
    /// The frozen-ball scale follows the same 5/N rule: 3.36 becomes 4.2 on 4x4 and 2.8 on 6x6.
    /// </summary>
    public static float FROZEN_BALL_SCALE_5x5 = (3.36f);
    public static float FROZEN_BALL_SCALE_4x4 = FROZEN_BALL_SCALE_5x5 * 5f / 4f;
    public static float FROZEN_BALL_SCALE_6x6 = FROZEN_BALL_SCALE_5x5 * 5f / 6f;

    public static float BALL_PITCH_NORMAL = 0.5f;
    public static float BALL_PITCH_FASTFORWARD = 0.9f;

    /// <summary>
    /// Tile side times grid size stays 50 units on every board: 12.5 × 4, 10 × 5 and about 8.33 ×
    /// 6.
    /// </summary>
    public static float TILE_WIDTH_HEIGHT_5x5 = 10f;
    public static float TILE_WIDTH_HEIGHT_4x4 = TILE_WIDTH_HEIGHT_5x5 * 5f / 4f;
    public static float TILE_WIDTH_HEIGHT_6x6 = TILE_WIDTH_HEIGHT_5x5 * 5f / 6f;

    /// <summary>
    /// 0.5 becomes 0.625 on 4x4 and about 0.4167 on 6x6.
    /// </summary>
    public static float TILE_SCALE_5x5 = 0.5f;
    public static float TILE_SCALE_4x4 = TILE_SCALE_5x5 * 5f / 4f;
    public static float TILE_SCALE_6x6 = TILE_SCALE_5x5 * 5f / 6f;

    public static Color BUTTON_PRESSED_COLOR = new Color(0.5f, 0.5f, 0.5f);
    public static Color BUTTON_RELEASED_COLOR = Color.white;
    public static Color BUTTON_FLASH_COLOR = new Color(1f, 1f, 0.5f);

    /// <summary>
    /// Components are 0–255 byte values divided by 255, because Unity's Color takes floats from 0
    /// to 1.
    /// </summary>
    public static Color BUTTON_ACTIVE_TEXT = new Color(100f / 255f, 8f / 255f, 7f / 255f);
    public static Color BUTTON_LOCKED_TEXT = new Color(0.227450982f, 0.223529413f, 0.223529413f);

    public static int INGAME_DEATH_COUNT = 0;
    public static string TWITTER_LINK = "https://mobile.twitter.com/TelleLor";
    public static string FACEBOOK_LINK = "http://www.facebook.com/FendaRo";
    public static int PLAYER_LEVEL_CURRENT = 1;

    /// <summary>
    /// Cache for PLAYER_LEVEL_MAX together with the pack id it was loaded for; -999 matches no
    /// pack, so the first read always loads from PlayerPrefs.
    /// </summary>
    private static int _playerLevelMax;
    private static int loadedPlayerLevelMaxPackId = -999;
    public static int PLAYER_LEVEL_MAX
    {
        get
        {
            // Reloads only when the selected pack has changed since the last load. For example,
            // switching LEVEL_PACK_SELECTED from 0 to 2 makes the next read fetch key
            // Pack2PlayerLevelMax, which defaults to 1 if never saved.
            if (loadedPlayerLevelMaxPackId != LEVEL_PACK_SELECTED)
            {
                loadedPlayerLevelMaxPackId = LEVEL_PACK_SELECTED;
                _playerLevelMax = PlayerPrefs.GetInt(string.Format("Pack{0}PlayerLevelMax", LEVEL_PACK_SELECTED), 1);
            }

            return _playerLevelMax;
        }
        set
        {
            // Writes under the currently selected pack, so set LEVEL_PACK_SELECTED first. The
            // loaded pack id is not updated here, so if it differs, the next read reloads the
            // value just saved.
            _playerLevelMax = value;
			PlayerPrefs.SetInt(string.Format("Pack{0}PlayerLevelMax", LEVEL_PACK_SELECTED), value);
			PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Reads the stored value for any pack directly, bypassing the cache, with the same default of
    /// 1.
    /// </summary>
    public static int MaxLevelUnlockedByPackId(int levelPackId)
    {
        return PlayerPrefs.GetInt(string.Format("Pack{0}PlayerLevelMax", levelPackId), 1);
    }

    private const string PREF_SOUND_ON = "SOUND_ON";
    /// <summary>
    /// Null means not yet loaded; once a read or a write has filled it, PlayerPrefs is never
    /// consulted again for this value.
    /// </summary>
    private static bool? _sound_on;

    public static bool SOUND_ON
    {
        get
        {
            if (!_sound_on.HasValue)
            {
                // A missing key defaults to sound on; any stored value other than 1 counts as off.
                _sound_on = PlayerPrefs.GetInt(PREF_SOUND_ON, 1) == 1;
            }

            return _sound_on.Value;
        }
        set
        {
            _sound_on = value;
			PlayerPrefs.SetInt(PREF_SOUND_ON, value ? 1 : 0);
			PlayerPrefs.Save();
        }
    }

    public static int SelectedLevelPackTotalLevels()
    {
        return SelectedLevelPackTotalLevels(LEVEL_PACK_SELECTED);
    }

    /// <summary>
    /// Pack 0 spans two pages (40 levels); every other id, including unknown ones, gets one page of
    /// 20.
    /// </summary>
    public static int SelectedLevelPackTotalLevels(int selectedLevelPackId)
    {
        if (selectedLevelPackId == GlobalSettings.LEVEL_PACK_0)
        {
            return 40;
        }
        else if (selectedLevelPackId == GlobalSettings.LEVEL_PACK_1)
        {
            return GlobalSettings.LEVELS_PER_PAGE;
        }
        else if (selectedLevelPackId == GlobalSettings.LEVEL_PACK_2)
        {
            return GlobalSettings.LEVELS_PER_PAGE;
        }
        else if (selectedLevelPackId == GlobalSettings.LEVEL_PACK_3)
        {
            return GlobalSettings.LEVELS_PER_PAGE;
        }
        else if (selectedLevelPackId == GlobalSettings.MULTIBALL_LEVEL_PACK_0)
        {
            return GlobalSettings.LEVELS_PER_PAGE;
        }

        return GlobalSettings.LEVELS_PER_PAGE;
    }

    /// <summary>
    /// Key-presence flag: only HasKey is checked, never the stored value. Like the other Disable
    /// methods here, the write does not call PlayerPrefs.Save, unlike the property setters.
    /// </summary>
    public static bool BallFreezeRateOfferActive()
    {
        return !PlayerPrefs.HasKey("BF_RATE_OFFER");
    }

    public static void DisableBallFreezeRateOffer()
    {
        PlayerPrefs.SetInt("BF_RATE_OFFER", 1);
    }

	public static bool HasRatedApp()
	{
		return PlayerPrefs.HasKey("HAS_RATED_APP_1");
	}

	public static void DisableRatedApp()
	{
		PlayerPrefs.SetInt("HAS_RATED_APP_1", 1);
	}

    public static bool HasShownHowToPlayTip()
    {
        return PlayerPrefs.HasKey("HOW_TO_PLAY");
    }

    public static void DisableHowToPlayTip()
    {
        PlayerPrefs.SetInt("HOW_TO_PLAY",1);
    }

    public static bool HasShownFastForwardTip()
    {
        return PlayerPrefs.HasKey("FAST_FORWARD");
    }

    public static void DisableFastForwardTip()
    {
        PlayerPrefs.SetInt("FAST_FORWARD", 1);
    }

	public static bool HasShownFixedTilesTip()
	{
		return PlayerPrefs.HasKey("FIXED_TILES_TIP");
	}

	public static void DisableFixedTilesTip()
	{
		PlayerPrefs.SetInt("FIXED_TILES_TIP", 1);
	}

	public static bool HasShownBallFreezeTip()
	{
		return PlayerPrefs.HasKey("BALL_FREEZE_TIP");
	}

	public static void DisableBallFreezeTip()
	{
		PlayerPrefs.SetInt("BALL_FREEZE_TIP", 1);
	}

    public static bool HasUsedBallFreeze()
    {
        return PlayerPrefs.HasKey("USED_BALL_FREEZE");
    }

    public static void DisableUsedBallFreeze()
    {
        PlayerPrefs.SetInt("USED_BALL_FREEZE", 1);
    }

    /// <summary>
    /// Starts at 1 and only grows during a session; ShowMoveTileWithBallTip shows its repeat tip
    /// whenever this value is a multiple of 15.
    /// </summary>
    private static int _moveTileTipDeathCount = 1;
    public static void UpdateMoveTileTipDeathCount()
    {
        // Counts only deaths on pack 0 above level 5 while fewer than two repeat tips have been
        // shown; starting from 1, the 14th counted death brings it to 15.
        if (GlobalSettings.LEVEL_PACK_SELECTED == GlobalSettings.LEVEL_PACK_0 && GlobalSettings.PLAYER_LEVEL_CURRENT > 5 && PlayerPrefs.GetInt("TIP_MOVE_BALL_SHOWN_COUNT", 0) < 2)
        {
            _moveTileTipDeathCount++;
        }
    }

    public static bool ShowMoveTileWithBallTip()
    {
        // First-time tip on level 5 of pack 0; writing MOVE_BALL makes this branch fire only once
        // ever.
        if (GlobalSettings.LEVEL_PACK_SELECTED == GlobalSettings.LEVEL_PACK_0 && GlobalSettings.PLAYER_LEVEL_CURRENT == 5 && !PlayerPrefs.HasKey("MOVE_BALL"))
        {
            PlayerPrefs.SetInt("MOVE_BALL", 1);
            return true;
        }
        else if (PlayerPrefs.GetInt("TIP_MOVE_BALL_SHOWN_COUNT", 0) < 2 && _moveTileTipDeathCount % 15 == 0)
        {
            int showCount = PlayerPrefs.GetInt("TIP_MOVE_BALL_SHOWN_COUNT", 0) + 1;
            PlayerPrefs.SetInt("TIP_MOVE_BALL_SHOWN_COUNT", showCount);
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Same conditions as ShowMoveTileWithBallTip but writes no key, so it can be polled without
    /// using up a show.
    /// </summary>
    public static bool ShowMoveTileWithBallTipCheckOnly()
    {
        if (GlobalSettings.LEVEL_PACK_SELECTED == GlobalSettings.LEVEL_PACK_0 && GlobalSettings.PLAYER_LEVEL_CURRENT == 5 && !PlayerPrefs.HasKey("MOVE_BALL"))
        {
            return true;
        }
        else if (PlayerPrefs.GetInt("TIP_MOVE_BALL_SHOWN_COUNT", 0) < 2 && _moveTileTipDeathCount % 15 == 0)
        {
            return true;
        }

        return false;
    }
    
    public static string SelectedLevelPackName()
    {
        return LevelPackName(LEVEL_PACK_SELECTED);
    }

    /// <summary>
    /// Names come from LangHelper localization; an unknown id gives an empty string.
    /// </summary>
    public static string LevelPackName(int levelPackId)
    {
        if (levelPackId == GlobalSettings.LEVEL_PACK_0)
        {
            return LangHelper.GetLocalText("Beginner");
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_1)
        {
            return LangHelper.GetLocalText("Medium");
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_2)
        {
            return LangHelper.GetLocalText("Hard");
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_3)
        {
            return LangHelper.GetLocalText("Extreme");
        }
        else if (levelPackId == GlobalSettings.MULTIBALL_LEVEL_PACK_0)
        {
            return LangHelper.GetLocalText("Multiball4x4");
        }

        return string.Empty;
    }

    public static bool HasAccessedLevelPack(int levelPackId)
    {
        return PlayerPrefs.HasKey(string.Format("HasAccessedLevelPackId{0}", levelPackId));
    }

    public static void SetAccessedLevelPack(int levelPackId)
    {
        // Skips both the write and the disk flush when the key already exists.
        if (HasAccessedLevelPack(levelPackId))
        {
            return;
        }

        PlayerPrefs.SetInt(string.Format("HasAccessedLevelPackId{0}", levelPackId), 1);
        PlayerPrefs.Save();
    }

    public static bool HasRemovedAds()
    {
		return PlayerPrefs.HasKey("REMOVED_ADS");
    }

    public static void RemoveAds()
    {
		PlayerPrefs.SetInt("REMOVED_ADS", 1);
    }

	public static void UnlockLevelPack(int levelPackId)
	{
		// Stores the pack id as the value, but LevelPackLocked only checks whether the key exists.
		PlayerPrefs.SetInt("LEVELPACKUNLOCKED_ID_" + levelPackId, levelPackId);
	}

	/// <summary>
	/// Checks in this order: pack 0 is never locked; an accessed pack stays open even when its
	/// ServerConfigs free flag is off; a server-free pack is open; otherwise only a purchase key
	/// unlocks it. Unknown ids are locked unless one of those keys exists.
	/// </summary>
	public static bool LevelPackLocked(int levelPackId)
	{
	    if (levelPackId == LEVEL_PACK_0)
	    {
	        return false;
	    }

	    if (HasAccessedLevelPack(levelPackId))
	    {
	        return false;
	    }

		if(levelPackId == LEVEL_PACK_1 && ServerConfigs.LevelPack1Free)
		{
			return false;
		}

		if(levelPackId == LEVEL_PACK_2 && ServerConfigs.LevelPack2Free)
		{
			return false;
		}

		if(levelPackId == LEVEL_PACK_3 && ServerConfigs.LevelPack3Free)
		{
			return false;
		}

		if(levelPackId == MULTIBALL_LEVEL_PACK_0 && ServerConfigs.MultiballLevelPack0Free)
		{
			return false;
		}

		return !PlayerPrefs.HasKey(string.Format("LEVELPACKUNLOCKED_ID_{0}", levelPackId));
	}

    public static bool IsFirstTimePlayer()
    {
        return !PlayerPrefs.HasKey("FIRST_TIME_PLAY");
    }

    public static void SetIsNotFirstTimePlayer()
    {
        PlayerPrefs.SetInt("FIRST_TIME_PLAY", 1);
    }

    public static bool HasAutoRestoreAndroidPurchases()
    {
        return PlayerPrefs.HasKey("AUTO_RESTORE_ANDROID_PURCHASE");
    }

    public static void DisableAutoRestoreAndroidPurchases()
    {
        PlayerPrefs.SetInt("AUTO_RESTORE_ANDROID_PURCHASE", 1);
    }

	public static int NUMBER_OF_BALL_FREEZES
	{
		// Until a value is saved, the count comes from ServerConfigs.BallFreezeInitialFreeNumber,
		// so it follows that config until the first write.
		get { return PlayerPrefs.GetInt("NumberOfBallFreezes", ServerConfigs.BallFreezeInitialFreeNumber); }
		set 
		{ 
			PlayerPrefs.SetInt("NumberOfBallFreezes", value); 
			PlayerPrefs.Save(); 
		}
	}

	public static string FREEZE_PACK_5_PRICE
	{
		// Like the other cached prices below, this returns null until a price is saved, so callers
		// must handle null.
		get { return PlayerPrefs.GetString("FREEZE_PACK_5_PRICE", null); }
		set
		{ 
			PlayerPrefs.SetString("FREEZE_PACK_5_PRICE", value); 
			PlayerPrefs.Save(); 
		}
	}

	public static string FREEZE_PACK_20_PRICE
	{
		get { return PlayerPrefs.GetString("FREEZE_PACK_20_PRICE", null); }
		set { 
			PlayerPrefs.SetString("FREEZE_PACK_20_PRICE", value); 
			PlayerPrefs.Save(); 
		}
	}

	public static string LEVEL_PACK1_IOS_PRICE
	{
		get { return PlayerPrefs.GetString("LEVEL_PACK1_IOS_PRICE", null); }
		set { 
			PlayerPrefs.SetString("LEVEL_PACK1_IOS_PRICE", value); 
			PlayerPrefs.Save(); 
		}
	}

	public static string LEVEL_PACK2_IOS_PRICE
	{
		get { return PlayerPrefs.GetString("LEVEL_PACK2_IOS_PRICE", null); }
		set { 
			PlayerPrefs.SetString("LEVEL_PACK2_IOS_PRICE", value); 
			PlayerPrefs.Save(); 
		}
	}

	public static string LEVEL_PACK3_IOS_PRICE
	{
		get { return PlayerPrefs.GetString("LEVEL_PACK3_IOS_PRICE", null); }
		set { 
			PlayerPrefs.SetString("LEVEL_PACK3_IOS_PRICE", value); 
			PlayerPrefs.Save(); 
		}
	}

	public static string MULTIBALL_LEVEL_PACK0_IOS_PRICE
	{
		get { return PlayerPrefs.GetString("MULTIBALL_LEVEL_PACK0_IOS_PRICE", null); }
		set { 
			PlayerPrefs.SetString("MULTIBALL_LEVEL_PACK0_IOS_PRICE", value); 
			PlayerPrefs.Save(); 
		}
	}

	public static string LEVEL_REMOVEADS_IOS_PRICE
	{
		get { return PlayerPrefs.GetString("LEVEL_REMOVEADS_IOS_PRICE", null); }
		set { 
			PlayerPrefs.SetString("LEVEL_REMOVEADS_IOS_PRICE", value); 
			PlayerPrefs.Save(); 
		}
	}

	/// <summary>
	/// The highlight stays on until DisableHighlightNewMultiPack creates the key.
	/// </summary>
	public static bool HighlightNewMultiPack()
	{
		return !PlayerPrefs.HasKey("GS_HighlightNewMultiPack");
	}

	public static void DisableHighlightNewMultiPack()
	{
		PlayerPrefs.SetInt("GS_HighlightNewMultiPack", 1);
	}

	public static float BALL_FREEZE_SECS = 7.5f;
}
