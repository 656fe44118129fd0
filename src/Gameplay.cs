using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gameplay : MonoBehaviour {

	// Popup Pause
	public GameObject popupPauseTitle;
	public GameObject popupPauseResumeButtonText;
	public GameObject popupPauseRestartButtonText;
	public GameObject popupPauseMainMenuButtonText;
	
	// Popup Game Over
	public GameObject popupGameOverTitleText;
	public GameObject popupGameOverRetryButtonText;
	public GameObject popupGameOverMainMenuButtonText;
	public GameObject popupGameOverLevelSelectButtonText;
	
	// General
	public GameObject levelLabelText;
	public GameObject movesLabelText;
	public GameObject recordLabelText;
	
	public ParticleSystem ballExplosionEmitter;
	
	public Transform loadingScreen;
	
	public GameObject soundPurchase;
	
	/// <summary>
	/// Only None and Freeze let Update run gameplay; every other mode pauses balls and input.
	/// </summary>
	private enum MenuMode {
		None,
		Paused,
		LevelCompleted,
		GameOver,
		HowToPlayTip,
		FastForwardTip,
		MoveTileWithBallTip,
		FixedTilesTip,
		BallFreezeTip,
		ForceBallFreezeTip,
		Freeze,
		BuyBallFreeze,
		FreezeAwardedJapanese
	}
	
	public enum MoveDirection {
		NORTH, SOUTH, EAST, WEST
	}
	
	private Color buttonFreezeTextColor = Color.white;
	private Color buttonFreezeTextPressColor = new Color(1.0f, 0.7137255f, 0.3019608f, 1.0f);
	/// <summary>
	/// Must equal the number of entries filled into tileObjects in Start.
	/// </summary>
	private int numberOfTileTypes = 26;
	public Transform tileMaster;
	public Ball ball2;
	/// <summary>
	/// Read when the component is constructed, so the level pack and level globals must be set
	/// before this scene loads. Indexed [row, column], with -1 for an empty cell; MoveTile edits it
	/// in place.
	/// </summary>
	private int[,] currentLevel = Levels.GetLevel(GlobalSettings.LEVEL_PACK_SELECTED, GlobalSettings.PLAYER_LEVEL_CURRENT);
	public Ball[] balls;
	/// <summary>
	/// Seconds before each ball starts rolling; StartFastForward sets it to 0 for the rest of the
	/// scene.
	/// </summary>
	private float ballStartDelay = 7.0f;
	/// <summary>
	/// Must list exactly the tileObjects indices that hold TileStart, because
	/// InitBallStartPositionAndDirection casts any match to TileStart.
	/// </summary>
	private IList startTileIDs = new int[]{7, 8, 9, 10};
	private int startDragTileX = -1;
	private int startDragTileY = -1;
	public Transform frozenBallMaster;
	public Transform[] frozenBalls;
	public Material tileSheetMaterial;
	public Material fastForwardPressedMaterial;
	private Material fastForwardReleasedMaterial;
	public GameObject pathCompleteText;
	public GameObject pathCompleteShadowText;
	private float endGameDelay = 0.5f;
	private float endGameTimer = 0.0f;
	private bool ballAtFinishPosition = false;
	private float ballRollSpeed;
	private bool buttonFastForwardOn = false;
	public GameObject buttonFastForward;
	
	public GameObject buttonPause;
	
	public GameObject buttonFreeze;

	public GameObject buttonFreezeText;

	public GameObject buttonFreezeTextRemaining;
	
	public GameObject buttonFreezeIceOverlay;
	public GameObject buttonFreezeForceTip;
	public GameObject freezeTipPointingHand;
	public GameObject freezeTipText;
	
	private Material buttonFreezeMaterial;
	public Material buttonFreezeOnMaterial;
	public GameObject soundBlockHit;
	public GameObject soundButtonClick;
	public GameObject soundBallRoll;
	public GameObject soundBallCrash;
	public GameObject soundClockTick;
	public GameObject soundError;
	public GameObject soundCountDownBeep;
	public GameObject soundCashRegisterOpen;
	public GameObject soundPathComplete;
	public GameObject soundFreeze;
	/// <summary>
	/// False means a drag was refused, so EndDragMove should play the error sound.
	/// </summary>
	private bool soundErrorIgnore = true;
	// Timer delays in case user presses button a lot.
	private DelayTimerAction delayActionResetButtonPress;
	private DelayTimerAction delayActionTimer;
	public Transform popupTransparentModal;
	public Material popupButtonPressedMaterial;
	
	// Paused popup
	public Transform popupPaused;
	public GameObject popupPausedButtonResume;
	public GameObject popupPausedButtonRestart;
	public GameObject popupPausedButtonMainMenu;
	
	// Game Over popup
	public Transform popupGameOver;
	public GameObject popupGameOverButtonRetry;
	public GameObject popupGameOverButtonLevelSelect;
	public GameObject popupGameOverButtonMainMenu;
	
	// How to play tip
	public GameObject popupHowToPlayTip;
	
	// fast forward tip
	public GameObject popupFastForwardTip;
	
	// Move tile with ball
	public GameObject popupMoveTileWithBallTip;
	
	// Fixed tiles tip
	public GameObject popupFixedTilesTip;
	
	// ball freeze tip
	public GameObject popupBallFreezeTip;
	
	// Level Completed popup
	public Transform popupLevelCompleted;
	public GameObject popupLevelCompletedButtonNext;
	public GameObject popupLevelCompletedButtonReplay;
	public GameObject popupLevelCompletedButtonMainMenu;
	public GameObject popupLevelCompletedTitle;
	public GameObject popupLevelCompletedMovesTakenText;
	public GameObject popupLevelCompletedPreviousRecordText;
	
	public Transform popupLevelCompletedGameStars;
	
	// buy ball freeze popup
	public Transform popupBuyBallFreeze;
	public GameObject popupBuyBallFreezeCloseButton;
	public GameObject popupBuyBallFreezeRemainingText;
	public GameObject popupBuyBallFreeze20Button;
	public GameObject popupBuyBallFreeze20PriceText;
	public GameObject popupBuyBallFreeze5Button;
	public GameObject popupBuyBallFreeze5PriceText;
	
	// Level count object
	public Transform levelNumberText;
	
	public Transform levelCompletedText;
	public Transform[] startCountDownTexts;
	public Transform startCountDownText;
	public GameObject goText;
	private bool showGoMessage = true;
	private int movesCount;
	public Transform movesNumberText;
	public GameObject recordMovesText;
	public GameObject levelPackNameText;
	private MenuMode selectedMenuMode;
	public Transform gameStars;
	public Material gameStars1Material;
	public Material gameStars2Material;
	public Material gameStars3Material;
	private int tilesWide;
	private int tilesHigh;
	/// <summary>
	/// Indexed [x, y], the reverse of currentLevel, and null where the cell is empty.
	/// </summary>
	private Transform[,] tiles;
	private float tileWidth;
	private float tileHeight;
	private float tileXGap;
	private float tileYGap;
	private Vector3 startDragPos;
	private bool dragging;
	private Tile[] tileObjects;
	/// <summary>
	/// World units the pointer must travel before a drag counts as a move.
	/// </summary>
	private float dragMoveThreshold = 0.3f;
	/// <summary>
	/// World units to look back, against the drag direction, when the press started on an empty
	/// cell.
	/// </summary>
	private float backTrackBuffer = 5.0f;
	private float loadTimer = 0.0f;
	private bool showingLoadScreen = false;
	private float loadMaxDelay = 60f;
	private Vector3 tileStartPos;
	private GameGridDimension gameGridDimension;
	private bool queryProductsOnly = true;
	private bool finishedGame = false;
	private float ballCrashDelay = 2.0f;
	private bool ballCrashing = false;
	private float ballCrashTimer = 0.0f;
	
	private float ballFreezeTimer = 0.0f;
	/// <summary>
	/// Freeze timer value below which the ball starts to unfreeze.
	/// </summary>
	private float ballFreezeTimeLimit = 0.75f;
	/// <summary>
	/// Alpha change per second for the frozen ball overlays and for the ice overlay fade-in.
	/// </summary>
	private float freezeRate = 2.0f;
	// show as buy ball freeze popup when we run out of ball freezes
	private bool showBuyBallFreezePopup = false;
	private bool unfreezeSoundPlayed = false;
	
	// force ball freeze when it's taking too long
	// after a few x/y zigzags don't figure out where to go
	private float forceUseBallFreezeTimer = 0.0f;
	/// <summary>
	/// Seconds of unpaused play before the forced ball freeze tip appears.
	/// </summary>
	private float forceUseBallFreezeDelay = 12.5f;
	// display the ball freeze tip once if getting help from force ball freeze
	private bool showForceUseBallFreezeTip = false;
	
	// restore the normal game mode when certain alert buttons are clicked
	private bool restoreNormalGameModeOnAlertClick = false;
	
	// ball freeze is awarded after clicking Rate App action.
	private bool rateGameBallFreezeOfferClicked = false;
	
	// show popup ad a bit after level completed popup is closed.
	private float showPopupAdTimer = 0.0f;
	private bool showPopupAd = false;
	
	// change the star rating in the popup levelcompleted
	// set by MarkCurrentLevelComplete call.
	private int showAchievementStarsStart = 0;
	private int showAchievementStarsEnd = 0;
	
	private bool fastForwardingToFinish = false;
	
	// show path complete moves text
	private bool playedPathCompleteSoundOnce = false;
	
	// flash fast forward button text when a way to finish appears
	private bool flashingFastForwardButton = false;
	// Set the delay between the flashes
	private float fastForwardFlashTimer = 0.0f;
	private float fastForwardFlashDelay = 1.0f;
	private bool flashToggle = true;
	
	// flash the pointing hand in the Force Ball Freeze Tip
	private bool flashingPointingHand = false;
	private float pointingHandFlashTimer = 0.0f;
	private float pointingHandFlashDelay = 0.7f;
	// flash the pointing hand in the force ball freeze tip
	// on pointing hand on
	private bool pointingHandToggle = true;
	private Color FREEZE_POINTING_HAND_FLASH_COLOR = new Color(50f/255f, 50f/255f, 50f/255f, 1f);
	
	private void InitLocalization() {
	}
	
	// Use this for initialization
	void Start () {
		// Order matters here. InitGameAndUISettings sets the grid size and tile size and resets
		// tileMaster to the origin, all before CreateTilesFromAtlas reads them. tileObjects must
		// also be filled before InitBallStartPositionAndDirection casts its start entries to
		// TileStart.
		InitLocalization();
		
		// This is necessary in case the the
		// call to RestorePurchases resulted in a restore of the Ball Freeze
		// Bonus, but the Google Play Store or Amazon Play Store showed a
		// Play Services Needed Alert instead of the Thank You alert. 
		// So we will set the flag here if it has not been
		// set and display the Thank You Alert.
		if (JapaneseBallFreezeBonus.CheckBallFreezeGiveAwayAlertMsgShown(true, false)) {
			SetMenuMode(MenuMode.FreezeAwardedJapanese);
			RefreshBallFreezeCounts();
		}
		
		// For everyone's playing pleasure. :-)
		if (!GlobalSettings.HasRemovedAds()) {
			if (GlobalSettings.IsFirstTimePlayer()) {
				// If the user has played then set it so we don't show first time player
				// flag again. This is in case the user uninstalls and reinstalls the game
	        	// and then we want to let them see the advertising. Maybe they will again
	        	// pay to renmove it or we will have more time to win than with a limited
	        	// our firt time player run. Also we need the flag set in case we have
	        	// to page the satate of the game to and from SD if the user goes to select
	        	// level and returns.
				if (AdHelper.NumberOfGamesWon >= ServerConfigs.GamesBeforeFirstIntersitialAd ||
					GlobalSettings.PLAYER_LEVEL_CURRENT > ServerConfigs.GamesBeforeFirstIntersitialAd
				) {
					GlobalSettings.SetIsNotFirstTimePlayer();
				}
			}
			
			// Create the Awesome ads.
			AdHelper.CreateBanner();
		}
		
		// Hide the go text until we need to show it.
		Helpers.HideItem(goText.transform);
		
		// There's a bug where if the user presses the back button more than once to exit
		// a popup the firt time we play the error sound. We handling this by checking
		// if a sound is called in the tip popups to check if the back button was pressed.
		soundErrorIgnore = true;
		
		// Keep track of the fastforward material since we use it while running
		this.fastForwardReleasedMaterial = buttonFastForward.renderer.material;
		this.buttonFreezeMaterial = buttonFreeze.renderer.material;
		// Captured before any freeze so UnfreezeButton can restore the text colour set in the
		// scene.
		this.buttonFreezeTextColor = buttonFreezeText.GetComponent<TextMesh>().color;
		
		// set the title texts
		InitGameAndUISettings();
		
		// set the initial ball moving pitch
		soundBallRoll.audio.pitch = GlobalSettings.BALL_PITCH_NORMAL;
		
		// group tiles into rows based on the atlas texture
		// this loads the textures in a before using the tile indexes
		CreateTilesFromAtlas();
		
		// intialize the tileobjects referenced b the tileIDs
		tileObjects = new Tile[numberOfTileTypes]; //hard coded
		// Each index is a tile ID in the level data and also its atlas cell (ID % 8, ID / 8).
		// Entries must keep this order, and numberOfTileTypes must equal their count. IDs 7 to 10
		// must be TileStart to match startTileIDs. Entries built with true are fixed, and
		// CheckCanMoveTile refuses to move them.
		tileObjects[0] = new TileBlank();
		tileObjects[1] = new TileEastWest();
		tileObjects[2] = new TileNorthSouth();
		tileObjects[3] = new TileNorthEast();
		tileObjects[4] = new TileNorthWest();
		tileObjects[5] = new TileSouthEast();
		tileObjects[6] = new TileSouthWest();
		// .Start tile can have ball entar from any direction
		tileObjects[7] = new TileStart(Ball.RollDirection.NORTH);
		tileObjects[8] = new TileStart(Ball.RollDirection.SOUTH);
		tileObjects[9] = new TileStart(Ball.RollDirection.EAST);
		tileObjects[10] = new TileStart(Ball.RollDirection.WEST);
		// Finish tile can have ball enter from any direction when there is a clesr run to the Finish
		tileObjects[11] = new TileFinish(Ball.RollDirection.NORTH);
		tileObjects[12] = new TileFinish(Ball.RollDirection.SOUTH);
		tileObjects[13] = new TileFinish(Ball.RollDirection.EAST);
		tileObjects[14] = new TileFinish(Ball.RollDirection.WEST);
		// blank tiles for the fixed tiles scenes.
		tileObjects[15] = new TileBlank(true); //fixed
		tileObjects[16] = new TileEastWest(true); //fixed
		tileObjects[17] = new TileNorthSouth(true); //fixed
		tileObjects[18] = new TileNorthEast(true); //fixed
		tileObjects[19] = new TileNorthWest(true); //fixed
		tileObjects[20] = new TileSouthEast(true); //fixed
		tileObjects[21] = new TileSouthWest(true); //fixed
		// new split tiles
		tileObjects[22] = new TileCrossNorthEast();
		tileObjects[23] = new TileCrossNorthWest();
		tileObjects[24] = new TileCrossNorthEast(true);
		tileObjects[25] = new TileCrossNorthWest(true);
			
		// get and set the ball starting direction
		// there might be more than one start tile together
		// starting direction is based on the start tiles
		InitBallStartPositionAndDirection();
		
		// only track the start
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
						GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
		//usely find the level attempts and level completed stats
		FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_STARTED_GAME, parameters, false);
		
		// Show the How to Play Tip for first time player
		if (!GlobalSettings.HasShownHowToPlayTip()) {
			// Only one tip is chosen per level load, in this order of priority.
			SetMenuMode(MenuMode.HowToPlayTip);
			GlobalSettings.DisableHowToPlayTip();
		}
		// check if the current level is the fast forward tip showing level
		else if (GlobalSettings.LEVEL_PACK_SELECTED == GlobalSettings.LEVEL_PACK_0 && 
				GlobalSettings.PLAYER_LEVEL_CURRENT == 11 && 
				!GlobalSettings.HasShownFastForwardTip()
		) {
			
			SetMenuMode(MenuMode.FastForwardTip);
			GlobalSettings.DisableFastForwardTip();
		}
		// show the move tile with ball tip
		else if (GlobalSettings.ShowMoveTileWithBallTip()) {
			SetMenuMode(MenuMode.MoveTileWithBallTip);
		} else if (!GlobalSettings.HasUsedBallFreeze()) {
			// inform the user about the ball freeze power us after showing
			// some mistakes have been made
			if (GlobalSettings.INGAME_DEATH_COUNT > 7 ||
				GlobalSettings.PLAYER_LEVEL_CURRENT >= ServerConfigs.BallFreezeForceTipLevel
			) {
				if (GlobalSettings.HasShownBallFreezeTip() == false) {
					SetMenuMode(MenuMode.BallFreezeTip);
					GlobalSettings.DisableBallFreezeTip();
				}
				// Set even when the ball freeze tip was shown before, so the forced tip can still
				// appear later in play.
				showForceUseBallFreezeTip = true;
			}
		}
		
		if (GlobalSettings.HasRemovedAds()) {
			// The shifts are relative, so this must run at most once per scene.
			// purchaseSucceededEvent only calls it while ads were not yet removed.
			NoBannerAdsAlignInGameButtons();
		}
		
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			// Prices arrive in itemDataRequestFinishedEvent or queryInventorySucceededEvent. Until
			// then FREEZE_PACK_5_PRICE and FREEZE_PACK_20_PRICE may be null.
			string[] skuArray = {
				GlobalSettings.IAPFreezePack5.ToLowerInvariant(), 
				GlobalSettings.IAPFreezePack20.ToLowerInvariant()
			};
			AmazonIAP.initiateItemDataRequest(skuArray);
		}
		else if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
		{	
			
			string[] skuArray = {
				GlobalSettings.IAPFreezePack5.ToLowerInvariant(), 
				GlobalSettings.IAPFreezePack20.ToLowerInvariant()
			};
		
			// set it up ready to go
			if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
			{
				GoogleIAB.queryInventory(skuArray);
			}
		}
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start, so GoogleIAB.init runs before Start queries the
	/// inventory. Every += here has a matching -= in OnDisable. SelectedAndroidStore must not
	/// change while the component is enabled, or OnDisable detaches the other store's handlers and
	/// these stay attached.
	/// </summary>
	void OnEnable()
	{
		EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClickedAndroid;
		EtceteraAndroidManager.alertCancelledEvent += AlertCancelledAndroid;
		AdHelper.RegisterEventHandlers();
		
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += AskForReviewWillOpenMarket;
		
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += AskForReviewRemindMeLater;
		
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += AskForReviewDontAskAgain;
		
		// Only used for Google IAP
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
		{
			GoogleIAB.init(GlobalSettings.GoogleIABKey);
			
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEventGoogle;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
		else if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;
		}
	}
	
	void OnDisable()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClickedAndroid;
		EtceteraAndroidManager.alertCancelledEvent -= AlertCancelledAndroid;
		AdHelper.DeregisterEventHandlers();
		
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= AskForReviewWillOpenMarket;
		
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= AskForReviewRemindMeLater;
		
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= AskForReviewDontAskAgain;
		
		// Only used for Google IAP
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
		{
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEventGoogle;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}
		else if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
		{
			AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
		}
	}
	
	/// <summary>
	/// Moves each in-game button down by 4 world units into the space the banner would use.
	/// </summary>
	private void NoBannerAdsAlignInGameButtons()
	{
		// Align the Pause button
		buttonPause.transform.position = new Vector3(
			buttonPause.transform.position.x, 
			buttonPause.transform.position.y - 4.0f, 
			buttonPause.transform.position.z);
		
		// Align the Ball Freeze button
		buttonFreeze.transform.position = new Vector3(
			buttonFreeze.transform.position.x, 
			buttonFreeze.transform.position.y - 4.0f, 
			buttonFreeze.transform.position.z);
		buttonFreezeIceOverlay.transform.position = new Vector3(
			buttonFreezeIceOverlay.transform.position.x, 
			buttonFreezeIceOverlay.transform.position.y - 4.0f, 
			buttonFreezeIceOverlay.transform.position.z);
		buttonFreezeForceTip.transform.position = new Vector3(
			buttonFreezeForceTip.transform.position.x, 
			buttonFreezeForceTip.transform.position.y - 4.0f, 
			buttonFreezeForceTip.transform.position.z);
		freezeTipPointingHand.transform.position = new Vector3(
			freezeTipPointingHand.transform.position.x, 
			freezeTipPointingHand.transform.position.y - 4.0f, 
			freezeTipPointingHand.transform.position.z);
		
		// Align the Fast Forward button
		buttonFastForward.transform.position = new Vector3(
			buttonFastForward.transform.position.x, 
			buttonFastForward.transform.position.y - 4.0f, 
			buttonFastForward.transform.position.z);
	}
	
	/// <summary>
	/// Clears both flags without adding freezes; only AskForReviewWillOpenMarket rewards the rate
	/// offer.
	/// </summary>
	private void AlertButtonClickedAndroid(string buttonText) {
		// We are going navigating to another screen so restore game
		if (this.restoreNormalGameModeOnAlertClick || this.rateGameBallFreezeOfferClicked) 
		{
			this.rateGameBallFreezeOfferClicked = false;
			this.restoreNormalGameModeOnAlertClick = false;
			SetMenuMode(MenuMode.None);
		}
		
		// FreezeAwardedJapanese blocks play until its alert is dismissed or cancelled.
		if (this.selectedMenuMode == MenuMode.FreezeAwardedJapanese) 
		{
			SetMenuMode(MenuMode.None);
		}
	}
	
	private void AlertCancelledAndroid() {
		// We are going navigating to another screen so restore game
		if (this.restoreNormalGameModeOnAlertClick || this.rateGameBallFreezeOfferClicked) 
		{
			this.rateGameBallFreezeOfferClicked = false;
			this.restoreNormalGameModeOnAlertClick = false;
			SetMenuMode(MenuMode.None);
		}
		
		if (this.selectedMenuMode == MenuMode.FreezeAwardedJapanese) 
		{
			SetMenuMode(MenuMode.None);
		}
	}
	
	/// <summary>
	/// Adds 5 freezes only when the prompt came from the out-of-freezes offer. The prompt shown on
	/// a level 5 or 10 win gives nothing.
	/// </summary>
	private void AskForReviewWillOpenMarket(){
		
		// This pretty much covers all the cases. If we are going
		// to the app store to get freezes. Do the same as above.
		// User doesn't get any frezzes if they dont rate the game.
		GlobalSettings.DisableRatedApp();
		
		if (this.restoreNormalGameModeOnAlertClick) 
		{
			this.restoreNormalGameModeOnAlertClick = false;
			SetMenuMode(MenuMode.None);
		}
		
		if (this.rateGameBallFreezeOfferClicked) 
		{
			GlobalSettings.NUMBER_OF_BALL_FREEZES += 5;
			RefreshBallFreezeCounts();
			SetMenuMode(MenuMode.None);
		}
		else if (this.rateGameBallFreezeOfferClicked) 
		{
			SetMenuMode(MenuMode.None);
		}
		
		this.rateGameBallFreezeOfferClicked = false;
		
	}
	
	private void AskForReviewRemindMeLater() {
		if (this.restoreNormalGameModeOnAlertClick || this.rateGameBallFreezeOfferClicked) 
		{
			this.rateGameBallFreezeOfferClicked = false;
			this.restoreNormalGameModeOnAlertClick = false;
			SetMenuMode(MenuMode.None);
		}
	}
	
	private void AskForReviewDontAskAgain() {

		GlobalSettings.DisableRatedApp();
		
		if (this.restoreNormalGameModeOnAlertClick || this.rateGameBallFreezeOfferClicked) 
		{
			this.rateGameBallFreezeOfferClicked = false;
			this.restoreNormalGameModeOnAlertClick = false;
			SetMenuMode(MenuMode.None);
		}
	}

	// Update is called once per frame
	void Update () {
		// The popup ad timer runs whatever the current mode, so the ad appears after the delay
		// wherever the player is in this scene.
		if (this.showPopupAd) {
			this.showPopupAdTimer += Time.deltaTime;
			
			if (this.showPopupAdTimer >= ServerConfigs.InGamePopupAdDelaySecs) {
				AdHelper.ShowAdGameWon();
				
				this.showPopupAd = false;
				this.showPopupAdTimer = 0.0f;
			}
		}
		
		// If I return from another level pack and there is a cold
		// start add ready to go then show it.
		AdHelper.ShowColdStartAdCheck();
		
		// While a purchase is pending, nothing else in Update runs, including the back button.
		// After loadMaxDelay (60 s) the screen is hidden and a timeout alert is shown; any IAP
		// callback hides it sooner.
		if (this.showingLoadScreen) {
			this.loadTimer += Time.deltaTime;
			
			// streamed load screen timed out.
			if (this.loadTimer > this.loadMaxDelay) {
				this.loadTimer = 0.0f;
				
				HideLoadingScreen();
				
				EtceteraAndroid.showAlert(LangHelper.GetLocalText("ConnectionTimedOut"), 
					LangHelper.GetLocalText("ConnectionTimedOutMsg"), "OK"
				);
			}
			
			// Don't do anything else while main menu is loading.
			return;
		}
		
		CheckAndroidBackButton();
		
		// During the 2 s crash delay, menu buttons and all gameplay are skipped, so no input can
		// come before the game over popup.
		if (this.ballCrashing) {
			UpdateBallCrash();
		}
		else {
			// The delay timers will execute the passed in function after delay with some options to repeat and cancel.
			if (delayActionResetButtonPress == null) {
				delayActionResetButtonPress = new DelayTimerAction(0.1f);
			}
			if (delayActionTimer == null) {
				delayActionTimer = new DelayTimerAction(0.1f);
			}
			// Update the delay timer objects working separately from the normal Update() to ensure the speed we want in case other game updates slow down.
			delayActionResetButtonPress.UpdateDelayTimer(Time.deltaTime);
			delayActionTimer.UpdateDelayTimer(Time.deltaTime);
			
			CheckMenuButtons();
			
			// This must be called before the ball at finish position check, because the ball will be there 
			// but the popup actually doesn't appear until the endGameDelay timer runs out.
			if (this.selectedMenuMode == MenuMode.LevelCompleted) {
				endGameTimer += Time.deltaTime;
				if (endGameTimer >= this.endGameDelay) {
					// Show the popup.
					Helpers.ShowItem(popupLevelCompleted);
					Helpers.ShowItem(popupTransparentModal);
				}
			}
	
			// pointing hand flashes in the Force Ball Freeze Tip popup
			if (this.selectedMenuMode == MenuMode.ForceBallFreezeTip) {
				FlashPointingHand();
			}
			
			// Out of freezes with no prices known: open the buy popup now.
			if (this.showBuyBallFreezePopup) {
				this.showBuyBallFreezePopup = false;
				SetMenuMode(MenuMode.BuyBallFreeze);
			}
			
			// Don't do any of this stuff when the popup is paused.
			if (this.selectedMenuMode == MenuMode.None || this.selectedMenuMode == MenuMode.Freeze) {
				
				// Counts only unpaused play outside a run to the finish, and moves do not reset
				// it. After 12.5 s of such play in total, the forced tip shows once per scene
				// load.
				if (this.selectedMenuMode == MenuMode.None && this.showForceUseBallFreezeTip && !this.fastForwardingToFinish) {
					this.forceUseBallFreezeTimer += Time.deltaTime;
					
					if (this.forceUseBallFreezeTimer > this.forceUseBallFreezeDelay) {
						
						this.showForceUseBallFreezeTip = false;
						
						SetMenuMode(MenuMode.ForceBallFreezeTip);
					}
				}
				
				// endGameTimer stays at 0 only until LevelCompleted starts counting it, so the win
				// is raised once even though finishedGame stays true.
				if (this.finishedGame && this.endGameTimer == 0.0f) {
					
					bool ballsAtFinish = true;
					
					// Check if all the balls are at the finish waypoint yet.
					foreach (Ball ball in balls) {
						if (!ball.GetHasReachedFinish()){
							ballsAtFinish = false;
						}
					}
					
					if (ballsAtFinish) {
						SetMenuMode(MenuMode.LevelCompleted);
					}
				}

				// This prevents the player playing once the level is complete.
				if (this.ballAtFinishPosition == false) {
					
					// Stop here if a ball has already crashed.
					foreach (Ball ball in balls) {
						if (ball.GetHasCrashed()) {
							return;
						}
					}
					
					// Check the balls for collisions.
					foreach (Ball ball in balls) {
						if (ball.GetHasCollided()) {
							// Ball hit another ball.
							OnBallCrash(ball);
						}
					}
					
					// Handle balls rolling off game boards
					List<int> ballsIndexOutside = BallsIndexOutsideGridBounds();
					// Out-of-bounds crashes end the frame before input and ball movement, so a
					// ball that has left the board is not moved further.
					if (ballsIndexOutside.Count > 0) {
						OnBallCrash(ballsIndexOutside);
						return;
					}

					// Check the touches to see if there is a gesture and touch point.
					if (Input.GetMouseButtonDown(0)) {
						StartDragMove();
					}
					
					if (Input.GetMouseButtonUp(0)) {
						EndDragMove();
					}
					
					UpdateDragMove();
	
					// Timing with ballFreezeTimeLimit 0.75 and freezeRate 2: the frozen overlays
					// fade in over 0.5 s. The last 0.75 s fades them out, which takes 0.5 s from
					// full alpha, so a fully frozen ball returns to None before the timer reaches
					// 0.
					if (this.selectedMenuMode == MenuMode.Freeze && this.ballFreezeTimer > 0.0f) {
						
						if (this.ballFreezeTimer > this.ballFreezeTimeLimit) {
							FreezeBall();
						}
						else {
							UnfreezeBall();
						}
	
						// show and hide freeze button ice over lay fade quicker
						// and stays visible while the time until the point at which
						// the ball has already come back. This gives the
						// illusion of having a limit as to how long the ball will
						// stay frozen.
						if (this.ballFreezeTimer > (this.ballFreezeTimeLimit * 5.0f)) {
							// With the 0.75 limit, the ice overlay keeps fading in until 3.75 s
							// remain. Its slower fade-out then takes 4 s from full alpha.
							FadeInFreezeButtonIceOverlay();
						} else {
							FadeOutFreezeButtonIceOverlay();
						}
						
						this.ballFreezeTimer -= Time.deltaTime;
						
					}
					
					UpdateBall();
					
					UpdateFastForwardButton();
					
					// based on whether we have a way to finish and clear delays and stuff
					AdjustBallPitchState();
				}
			}
		}
	}
	
	/// <summary>
	/// Escape pauses from normal play. From any other mode, including tips and Freeze, it goes
	/// straight to the main menu.
	/// </summary>
	private void CheckAndroidBackButton() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (this.selectedMenuMode == MenuMode.None) {
				SetMenuMode(MenuMode.Paused);
			} else {
				Helpers.NavigateTo(Scene.MainMenu);
			}
		}
	}
	
	// based on whether we have a way to finish and clear delays and stuff
	private void AdjustBallPitchState() {
		// The roll pitch is raised while fast forward is held or while any unfinished ball has a
		// clear path; otherwise it is set back to normal.
		bool playSound = true;
		// if button fast forward is on then set the ball to fast forward state
		if (buttonFastForwardOn) {
			playSound = false;
		}
		else {
			// check if any of the balls have a clear run to finish
			// if so then set them all to the fast forward state
			foreach (Ball ball in balls) {
				if (ball.GetHasReachedFinish() == false && ball.hasClearPathToFinish) {
					playSound = false;
					break;
				}
				
			}
		}
		
		if (playSound) {
			soundBallRoll.audio.pitch = GlobalSettings.BALL_PITCH_NORMAL;
		}
		else {
			soundBallRoll.audio.pitch = GlobalSettings.BALL_PITCH_FASTFORWARD;
		}
	}
	
	/// <summary>
	/// Setting ballStartDelay to 0 lasts for the rest of the scene. Once fast forward has been
	/// used, every waiting ball starts on the next frame.
	/// </summary>
	private void StartFastForward() {
		// Stop the go message showing
		this.showGoMessage = false;
		Helpers.HideItem(this.goText.transform);
		
		this.buttonFastForward.renderer.material = fastForwardPressedMaterial;
		buttonFastForwardOn = true;
	
		// Reset start up delay.
		this.ballStartDelay = 0.0f;
		
		// Set the ball speed.
		foreach (Ball ball in balls) {
			ball.SetRollSpeed(GlobalSettings.ROLL_SPEED_FAST);
		}
		buttonFastForward.renderer.material.color = GlobalSettings.BUTTON_RELEASED_COLOR;
	}
	
	/// <summary>
	/// Does nothing once the balls are running out to the finish. Balls with a clear path keep
	/// ROLL_SPEED_FAST; the rest go back to the grid's ballRollSpeed.
	/// </summary>
	private void StopFastForward() {
		if (this.fastForwardingToFinish) {
			return;
		}
		
		this.buttonFastForward.renderer.material = fastForwardReleasedMaterial;
		buttonFastForwardOn = false;
		
		// Set the ball speed.
		foreach (Ball ball in balls) {
			if (!ball.hasClearPathToFinish) {
				ball.SetRollSpeed(ballRollSpeed);
			}
		}
		buttonFastForward.renderer.material.color = GlobalSettings.BUTTON_RELEASED_COLOR;
	}
	
	/// <summary>
	/// Presses are handled on mouse down. The only mouse-up action is releasing fast forward, which
	/// runs only while held. Each tip closes on a tap anywhere.
	/// </summary>
	private void CheckMenuButtons() {
		// Is the user is pressing down?
		if (Input.GetMouseButtonDown(0))
		{
			if (selectedMenuMode == MenuMode.None) {
				
				// Fast forward can only start from normal play. ButtonClick is told not to reset
				// the colour because StopFastForward does that on release.
				if (Helpers.CheckButtonHit(this.buttonFastForward.transform)) {
					if (!this.buttonFastForwardOn) {
						this.StartFastForward();
						
						ButtonClick(this.buttonFastForward, false, false);
					}
				} else if (Helpers.CheckButtonHit(this.buttonPause.transform)) {
					SetMenuMode(MenuMode.Paused);
					
					ButtonClick(this.buttonPause);
				} else if (Helpers.CheckButtonHit(buttonFreeze.transform)) {
					// Not allowed to unfreeze the ball if running out to a path to end
					if (fastForwardingToFinish) {
						return;
					}
					
					SetMenuMode(MenuMode.Freeze);
					ButtonClick(buttonFreeze);
				}
			} else if (selectedMenuMode == MenuMode.HowToPlayTip) {
				Helpers.HideItem(popupHowToPlayTip.transform);
				
				Helpers.PlaySound(soundButtonClick.audio);
				
				SetMenuMode(MenuMode.None);
			} else if (selectedMenuMode == MenuMode.FastForwardTip) {
				Helpers.HideItem(popupFastForwardTip.transform);
				
				Helpers.PlaySound(soundButtonClick.audio);
				
				SetMenuMode(MenuMode.None);
			} else if (selectedMenuMode == MenuMode.MoveTileWithBallTip) {
				Helpers.HideItem(popupMoveTileWithBallTip.transform);
				
				Helpers.PlaySound(soundButtonClick.audio);
				
				SetMenuMode(MenuMode.None);
			} else if (selectedMenuMode == MenuMode.FixedTilesTip) {
				Helpers.HideItem(popupFixedTilesTip.transform);
				
				Helpers.PlaySound(soundButtonClick.audio);
				
				SetMenuMode(MenuMode.None);
			}  else if (selectedMenuMode == MenuMode.Freeze) {
				// user can finish the game immediately by pressing Fast Forward while Freeze button is held down
				// so there is no need tp keep the freeze going.
				if (Helpers.CheckButtonHit(this.buttonFastForward.transform)) {
					SetTimerToUnfreezeBallNow();
				}
			} else if (selectedMenuMode == MenuMode.BallFreezeTip) {
				Helpers.HideItem(popupBallFreezeTip.transform);
				
				Helpers.PlaySound(soundButtonClick.audio);
				
				SetMenuMode(MenuMode.None);
			} else if (Helpers.CheckButtonHit(this.buttonFreezeForceTip.transform)) {
				Helpers.PlaySound(soundButtonClick.audio);
				
				Helpers.HideItem(buttonFreezeForceTip.transform);
				Helpers.HideItem(freezeTipPointingHand.transform);
				Helpers.HideItem(freezeTipText.transform);
				Helpers.HideItem(popupTransparentModal);
				
				this.flashingPointingHand = false;
				
				SetMenuMode(MenuMode.Freeze);
				
			} else if (selectedMenuMode == MenuMode.Paused) {
				if (Helpers.CheckButtonHit(this.popupPausedButtonResume.transform)) {
					ButtonClick(this.popupPausedButtonResume);
					
					Helpers.HideItem(popupPaused);
					SetMenuMode(MenuMode.None);
					
				} else if (Helpers.CheckButtonHit(this.popupPausedButtonRestart.transform)) {
					this.ButtonClickSwapMaterial(popupPausedButtonRestart, popupButtonPressedMaterial);
					
					Helpers.NavigateTo(Scene.GamePlay);
					
				} else if (Helpers.CheckButtonHit(this.popupPausedButtonMainMenu.transform)) {
					this.ButtonClickSwapMaterial(popupPausedButtonMainMenu, popupButtonPressedMaterial);
					
					Helpers.NavigateTo(Scene.MainMenu);
				}
				
			} else if (selectedMenuMode == MenuMode.GameOver) {
				// Lets keep track of how far the user progresses and mistakes they make
				GlobalSettings.UpdateMoveTileTipDeathCount();
				
				// UpdateMoveTileTipDeathCount above runs on every press while the game over popup
				// is up, including presses that miss its buttons.
				if (Helpers.CheckButtonHit(this.popupGameOverButtonRetry.transform)) {
					this.ButtonClickSwapMaterial(popupGameOverButtonRetry, popupButtonPressedMaterial);
					
					Helpers.NavigateTo(Scene.GamePlay);
					
				} else if (Helpers.CheckButtonHit(this.popupGameOverButtonLevelSelect.transform)) {
					this.ButtonClickSwapMaterial(popupGameOverButtonLevelSelect, popupButtonPressedMaterial);
					
					Helpers.NavigateTo(Scene.LevelSelect);
					
				} else if (Helpers.CheckButtonHit(this.popupGameOverButtonMainMenu.transform)) {
					this.ButtonClickSwapMaterial(popupGameOverButtonMainMenu, popupButtonPressedMaterial);
					
					Helpers.NavigateTo(Scene.MainMenu);
				}
				
			} else if (selectedMenuMode == MenuMode.BuyBallFreeze) {
				
				if (Helpers.CheckButtonHit(this.popupBuyBallFreezeCloseButton.transform)) {
					ButtonClick(this.popupBuyBallFreezeCloseButton);
					
					Helpers.HideItem(popupBuyBallFreeze);
					
					SetMenuMode(MenuMode.None);
					
					// Lets keep track of how far the user progresses
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
							GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
					parameters.Add("movesTaken", this.movesCount.ToString());
					parameters.Add("freezesRemaining", GlobalSettings.NUMBER_OF_BALL_FREEZES.ToString());
					parameters.Add("inGameDeathCount", GlobalSettings.INGAME_DEATH_COUNT.ToString());
					//User click ball freeze buy close  to see if anyone is clicking the close buy ball freeze popup button
					FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_FREEZE_BUY_POPUP_CLOSE, parameters, false);
					
				} else if (Helpers.CheckButtonHit(this.popupBuyBallFreeze20Button.transform)) {
					ButtonClick(this.popupBuyBallFreeze20Button);
					
					// Lets keep track of how far the user progresses
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
							GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
					parameters.Add("movesTaken", this.movesCount.ToString());
					parameters.Add("freezesRemaining", GlobalSettings.NUMBER_OF_BALL_FREEZES.ToString());
					parameters.Add("inGameDeathCount", GlobalSettings.INGAME_DEATH_COUNT.ToString());
					//User click ball freeze 20 pack buy price button to see if anyone is clicking the freeze 20 pack buy price buy button
					FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_FREEZE_20_PACK_BUTTON_CLICK, parameters, false);
					
					if (!Helpers.HasInternetConnection()) {
						EtceteraAndroid.showAlert("Ball Freeze", 
							"Internet connection required to get more freeze.", "OK");
					} else {
						ShowLoadingScreen();
						if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
						{
							GoogleIAB.purchaseProduct(GlobalSettings.IAPFreezePack20.ToLowerInvariant());
						}
						else if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
						{
							AmazonIAP.initiatePurchaseRequest(GlobalSettings.IAPFreezePack20.ToLowerInvariant());
						}
					}
					
				} else if (Helpers.CheckButtonHit(this.popupBuyBallFreeze5Button.transform)) {
					ButtonClick(this.popupBuyBallFreeze5Button);
					
					// Lets keep track of how far the user progresses
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
							GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
					parameters.Add("movesTaken", this.movesCount.ToString());
					parameters.Add("freezesRemaining", GlobalSettings.NUMBER_OF_BALL_FREEZES.ToString());
					parameters.Add("inGameDeathCount", GlobalSettings.INGAME_DEATH_COUNT.ToString());
					//User click ball freeze 5 pack buy price button to see if anyone is clicking the freeze 5 pack buy price buy button
					FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_FREEZE_5_PACK_BUTTON_CLICK, parameters, false);
					
					if (!Helpers.HasInternetConnection()) {
						EtceteraAndroid.showAlert("Ball Freeze", 
							"Internet connection required to get more freeze.", "OK");
					} else {
						ShowLoadingScreen();
						if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
						{
							GoogleIAB.purchaseProduct(GlobalSettings.IAPFreezePack5.ToLowerInvariant());
						}
						else if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
						{
							AmazonIAP.initiatePurchaseRequest(GlobalSettings.IAPFreezePack5.ToLowerInvariant());
						}
					}
				}
			
			} else if (selectedMenuMode == MenuMode.LevelCompleted) {
				if (Helpers.CheckButtonHit(this.popupLevelCompletedButtonNext.transform)) {
					ButtonClick(this.popupLevelCompletedButtonNext);
					
					// A level above the pack total means the last level of the pack was just
					// completed.
					if (GlobalSettings.PLAYER_LEVEL_CURRENT > GlobalSettings.SelectedLevelPackTotalLevels()) {
						
						EtceteraAndroid.showAlert(LangHelper.GetLocalText("Congrats"), 
								LangHelper.GetLocalText("LevelPackCompleted"),"OK");
						
						Helpers.NavigateTo(Scene.MainMenu);
					}else {
						Helpers.NavigateTo(Scene.GamePlay);
					}
					
				} else if (Helpers.CheckButtonHit(this.popupLevelCompletedButtonReplay.transform)) {
					ButtonClick(this.popupLevelCompletedButtonReplay);
					
					// Replay steps the level back by one before reloading the scene.
					GlobalSettings.PLAYER_LEVEL_CURRENT --;
					
					Helpers.NavigateTo(Scene.GamePlay);
					
				} else if (Helpers.CheckButtonHit(this.popupLevelCompletedButtonMainMenu.transform)) {
					ButtonClick(this.popupLevelCompletedButtonMainMenu);
					
					Helpers.NavigateTo(Scene.LevelSelect);
				}
			}
		}
		
		// Button up gesture.
		if (Input.GetMouseButtonUp(0)) {
			if (buttonFastForwardOn) {
				StopFastForward();
			}
		}
	}
	
	private void ButtonClick(GameObject button) {
		ButtonClick(button, true);
	}
	
	private void ButtonClick(GameObject button, bool resetColor) {
		ButtonClick(button, resetColor, true);
	}
	
	/// <summary>
	/// Sets the button to the pressed colour. With resetColor, it returns to the released colour
	/// after the 0.1 s delay of delayActionResetButtonPress.
	/// </summary>
	private void ButtonClick(GameObject button, bool resetColor, bool playClickSound) {
		if (playClickSound) {
			Helpers.PlaySound(soundButtonClick.audio);
		}
		
		button.renderer.material.color = GlobalSettings.BUTTON_PRESSED_COLOR;
		
		// Don't reset the button normal color.
		// It is being reset elsewhere when the button is released.
		if (!resetColor) {
			return;
		}
		
		delayActionResetButtonPress.RunAction(()=>{
			button.renderer.material.color = GlobalSettings.BUTTON_RELEASED_COLOR;
		});
	}
	
	/// <summary>
	/// Used right before a scene change, so the pressed material is never swapped back.
	/// </summary>
	private void ButtonClickSwapMaterial(GameObject button, Material material) {
		Helpers.PlaySound(soundButtonClick.audio);
		
		button.renderer.material = material;
	}
	
	/// <summary>
	/// The single place where the mode changes and its side effects run. Update only runs gameplay
	/// in None and Freeze, so every other mode stops input and ball movement until something sets
	/// the mode back. Most branches stop the roll sound; None restarts it only if a ball is rolling
	/// and the level is not complete.
	/// </summary>
	private void SetMenuMode(MenuMode menuMode) {
		this.selectedMenuMode = menuMode;
		
		if (this.selectedMenuMode == MenuMode.None) {
			
			Helpers.HideItem(this.popupTransparentModal);
			
			// While running out to the finish, closing any popup resumes fast forward rather than
			// normal speed.
			if (fastForwardingToFinish) {
				// Stay on the fast forward even if the popups open
				StartFastForward();
			}
			else {
				// Set the balls back to the original speeds
				foreach (Ball ball in balls) {
					if (ball.hasClearPathToFinish) {
						ball.SetRollSpeed(GlobalSettings.ROLL_SPEED_FAST);
					}
					else {
						ball.SetRollSpeed(ballRollSpeed);
					}
				}
			}
			
			bool anyBallRolling = false;
			foreach (Ball ball in balls) {
				if (ball.IsRolling()) {
					anyBallRolling = true;
					break;
				}
			}
			
			if (!ballAtFinishPosition) {
				if (anyBallRolling) {
					Helpers.PlaySound(soundBallRoll.audio);
				}
			}
			
		} else if (selectedMenuMode == MenuMode.HowToPlayTip) {
			Helpers.ShowItem(popupHowToPlayTip.transform);
			Helpers.ShowItem(popupTransparentModal);
			soundBallRoll.audio.Stop();
		}
		else if (this.selectedMenuMode == MenuMode.FreezeAwardedJapanese) {
			soundBallRoll.audio.Stop();
		}
		else if (selectedMenuMode == MenuMode.FastForwardTip) {
			Helpers.ShowItem(this.popupFastForwardTip.transform);
			Helpers.ShowItem(this.popupTransparentModal);
			soundBallRoll.audio.Stop();
		}
		else if (selectedMenuMode == MenuMode.MoveTileWithBallTip) {
			Helpers.ShowItem(this.popupMoveTileWithBallTip.transform);
			Helpers.ShowItem(this.popupTransparentModal);
			soundBallRoll.audio.Stop();
		}
		else if (selectedMenuMode == MenuMode.FixedTilesTip) {
			Helpers.ShowItem(this.popupFixedTilesTip.transform);
			Helpers.ShowItem(this.popupTransparentModal);
			soundBallRoll.audio.Stop();
		}
		else if (selectedMenuMode == MenuMode.BallFreezeTip) {
			Helpers.ShowItem(this.popupBallFreezeTip.transform);
			Helpers.ShowItem(this.popupTransparentModal);
			soundBallRoll.audio.Stop();
		}
		else if (this.selectedMenuMode == MenuMode.ForceBallFreezeTip) {
			Helpers.ShowItem(this.buttonFreezeForceTip.transform);
			Helpers.ShowItem(this.freezeTipPointingHand.transform);
			Helpers.ShowItem(this.freezeTipText.transform);
			Helpers.ShowItem(this.popupTransparentModal);
			
			soundBallRoll.audio.Stop();
			
			// start flashing the pointing index finger
			this.flashingPointingHand = true;
		}
		else if (selectedMenuMode == MenuMode.Paused) {
			Helpers.HideItem(this.pathCompleteText.transform);
			
			// Lets keep track of the pause action
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("level", string.Format("{0}_{1}", 
					GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
					GlobalSettings.PLAYER_LEVEL_CURRENT.ToString())
			);
			parameters.Add("movesTaken", this.movesCount.ToString());
			FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_PAUSED_GAME, parameters, false);
			
			Helpers.ShowItem(popupPaused);
			Helpers.ShowItem(popupTransparentModal);
			soundBallRoll.audio.Stop();
			
		}
		else if (selectedMenuMode == MenuMode.Freeze) {
			
			// With no freezes left, the mode still becomes Freeze but ballFreezeTimer stays at 0,
			// so the freeze countdown in Update does not run. The mode is then left through an
			// alert callback, the review callbacks or the buy popup.
			if (GlobalSettings.NUMBER_OF_BALL_FREEZES > 0) {
				
				// Set this up the first time so it can turn off descriptions showing the button and what it does.
				if (!GlobalSettings.HasUsedBallFreeze()) {
					GlobalSettings.DisableUsedBallFreeze();
				}
				
				// Change the button to show it's been clicked.
				FreezeButton();
				
				// make sure we only play the unfreeze sound once
				this.unfreezeSoundPlayed = false;
				
				soundFreeze.audio.time = 0.0f;
				soundFreeze.audio.pitch = 1.0f;
				Helpers.PlaySound(soundFreeze.audio);

				// Set the balls speed to 0
				for (int i = 0; i < balls.Length; i++) {
					balls[i].SetRollSpeed(0.0f);
					
					// sinchronize frozen ball position with ball position
					AlignFrozenBallPositionWithBall(frozenBalls[i], balls[i].transform.position);
				}
				
				// Stop the rolling sound so that we can hear ball freeze sound better
				soundBallRoll.audio.Stop();
				
				// Use up a freeze.
				GlobalSettings.NUMBER_OF_BALL_FREEZES--;
				RefreshBallFreezeCounts();
				
				// Set the relaese time.
				ballFreezeTimer = GlobalSettings.BALL_FREEZE_SECS;
				
				// Lets keep track of the freeze action
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
						GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
				parameters.Add("movesTaken", this.movesCount.ToString());
				parameters.Add("freezesRemaining", GlobalSettings.NUMBER_OF_BALL_FREEZES.ToString());
				parameters.Add("inGameDeathCount", GlobalSettings.INGAME_DEATH_COUNT.ToString());
				FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_FREEZE_USE, parameters, false);
				
		
			} else {
				
				// We are not playing gameplay so no sounds should be playing
				soundBallRoll.audio.Stop();
				
				if (!Helpers.HasInternetConnection()) {
					// Makes the next alert dismissal or cancel return the game to None.
					this.restoreNormalGameModeOnAlertClick = true;
					EtceteraAndroid.showAlert("Ball Freeze", 
						"Out of freezes. Internet connection required to get more.", "OK");
				} else if (!GlobalSettings.HasRatedApp() && GlobalSettings.BallFreezeRateOfferActive() && ServerConfigs.BallFreezeForRatingOn) {
					// The rate offer is switched off before it is shown, so it is offered at most
					// once. AskForReviewWillOpenMarket adds the 5 freezes only while
					// rateGameBallFreezeOfferClicked is set; the other callbacks clear it without
					// a reward.
					GlobalSettings.DisableBallFreezeRateOffer();
					
					this.rateGameBallFreezeOfferClicked = true;
					
					bool useHttpLinks = (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON);
					EtceteraAndroid.askForReviewNow("RATE APP", 
						"To earn 5 FREE freezes, rate the app on the app store and then return to the game.", 
						useHttpLinks
					);
				} else {
					// When either price is still unknown, the buy popup is opened by Update on the
					// next frame through showBuyBallFreezePopup rather than from here.
					if (GlobalSettings.FREEZE_PACK_5_PRICE == null || GlobalSettings.FREEZE_PACK_20_PRICE == null) {
						// no prices just go to the popup to buy more without info
						showBuyBallFreezePopup = true;
					}
					else {
						// Buy More popup.
						SetMenuMode(MenuMode.BuyBallFreeze);
					}
				}
			}
	
		} else if (selectedMenuMode == MenuMode.BuyBallFreeze) {
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
					GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
			parameters.Add("movesTaken", this.movesCount.ToString());
			parameters.Add("inGameDeathCount", GlobalSettings.INGAME_DEATH_COUNT.ToString());
			//User click buy ball freeze shown to see how many people are seeing the buy ball freeze popup
			FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_FREEZE_BUY_POPUP_SHOWN, parameters, false);
			
			Helpers.ShowItem(this.popupBuyBallFreeze);
			Helpers.ShowItem(this.popupTransparentModal);
			
			soundBallRoll.audio.Stop();
			
		} else if (selectedMenuMode == MenuMode.LevelCompleted) {
			
			// If the player gets it right in one shot
			// is repeated in a loop if the user contiunes to get it right in one shot.
			// We dont reset at start level because we ned to flag an issue if the user
			// gets in a loop trying to restart level while they are crashing that goes to game over.
			GlobalSettings.INGAME_DEATH_COUNT = 0;
			
			// Don't show the jump to end path text when endgame is complete
			Helpers.HideItem(this.pathCompleteText.transform);
			
			// We want to show an ad after the popup is closed - tid bit of a delay of a few secs
			// if we are not going to main menu or gameover.
			AdHelper.NumberOfGamesWon++;
			
			// Ask the user to rate the app at 5 and 10th win
			if (!GlobalSettings.HasRatedApp() && (GlobalSettings.PLAYER_LEVEL_CURRENT == 5 || GlobalSettings.PLAYER_LEVEL_CURRENT == 10)) {
				// At levels 5 and 10 the review prompt replaces the delayed popup ad for this win.
				// After the prompt at level 10, further prompts are disabled.
				bool useHttpLinks = (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON);
				EtceteraAndroid.askForReviewNow("RATE APP", 
					"For more FREE levels in future updates, rate the app on the app store and then return to the game.", 
					useHttpLinks
				);
				
				if (GlobalSettings.PLAYER_LEVEL_CURRENT >= 10) {
					GlobalSettings.DisableRatedApp();
				}
			} else {
				
				// Update counts showPopupAdTimer up to ServerConfigs.InGamePopupAdDelaySecs and
				// then shows the ad once.
				showPopupAd = true;
				showPopupAdTimer = 0.0f;
			}
			
			// From here Update skips all ball updates and drag input for the rest of the level.
			this.ballAtFinishPosition = true;
			
			soundBallRoll.audio.Stop();
			
			popupLevelCompletedMovesTakenText.GetComponent<TextMesh>().text = 
				string.Format(LangHelper.GetLocalText("SolvedIn"), this.movesCount);
			
			// Check existing score against level record
			Score score = PlayerScore.GetScore(GlobalSettings.LEVEL_PACK_SELECTED, GlobalSettings.PLAYER_LEVEL_CURRENT);
			
			if (score == null) {
				// No score yet!
				popupLevelCompletedPreviousRecordText.GetComponent<TextMesh>().text = string.Empty;
			} else {
				// Player has previously recorded a score.
				popupLevelCompletedPreviousRecordText.GetComponent<TextMesh>().text = 
					string.Format(LangHelper.GetLocalText("PrevRecord"),score.MovesTaken);
				
				// Only a strictly lower move count earns the new record title; equal moves keep
				// the normal title.
				if (movesCount < score.MovesTaken) {
					// Record beaten!
					popupLevelCompletedTitle.GetComponent<TextMesh>().text = LangHelper.GetLocalText("NewRecord");
				}
			}
			
			int starRating = Levels.GetStarRating(GlobalSettings.LEVEL_PACK_SELECTED, 
				GlobalSettings.PLAYER_LEVEL_CURRENT, movesCount
			);
			
			// MarkCurrentLevelComplete will update the star rating the first time
			// so the score.StarRating reads accordingly depending on when we
			// call it and use of getter's to retrieve the score.
			int scoreStarRating = 0;
			if (score != null) {
				scoreStarRating = score.StarRating;
			}
	
			// If we get more stars then we show the stars being awarded.
			if (starRating > scoreStarRating) {
				if (scoreStarRating == 1) {
					popupLevelCompletedGameStars.renderer.material = gameStars1Material;
				} else if (scoreStarRating == 2) {
					popupLevelCompletedGameStars.renderer.material = gameStars2Material;
				} else if (scoreStarRating == 3) {
					popupLevelCompletedGameStars.renderer.material = gameStars3Material;
				}
				
				this.showAchievementStarsStart = scoreStarRating;
				this.showAchievementStarsEnd = starRating;
				InvokeRepeating("PopupLevelCompletedShowAchievementStars", 0.8f, 0.8f);
			
			}
			else {
				if (starRating == 1) {
					popupLevelCompletedGameStars.renderer.material = gameStars1Material;
				} else if (starRating == 2) {
					popupLevelCompletedGameStars.renderer.material = gameStars2Material;
				} else if (starRating == 3) {
					popupLevelCompletedGameStars.renderer.material = gameStars3Material;
				}
			}
			
			// Only track the first time

			if (score == null) {
				// Track how many times the user completes a game
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
						GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
				parameters.Add("movesTaken", this.movesCount.ToString());
				parameters.Add("stars_awarded", starRating.ToString());
				FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_COMPLETED_GAME_FIRSTTIME, parameters, false);
			}
			
			// Track how many times the user completes a game
			Dictionary<string, string> parametersAll = new Dictionary<string, string>();
			parametersAll.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
					GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
			parametersAll.Add("movesTaken", this.movesCount.ToString());
			parametersAll.Add("stars_awarded", starRating.ToString());
			FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_COMPLETED_GAME, parametersAll, false);
			
			// Turn off the highlighting of new multipack from on the main menu
			if (GlobalSettings.HighlightNewMultiPack() && 
				GlobalSettings.LEVEL_PACK_SELECTED == GlobalSettings.MULTIBALL_LEVEL_PACK_0 && 
	    		GlobalSettings.PLAYER_LEVEL_CURRENT > 4
				)
				{
				GlobalSettings.DisableHighlightNewMultiPack();
			}
	
			// Must stay last in this branch. The score lookup, star rating and analytics above
			// read PLAYER_LEVEL_CURRENT and the stored score before this call records the result.
			// Next then reloads GamePlay with PLAYER_LEVEL_CURRENT as this call leaves it, and
			// Replay first steps it back by one.
			LevelNavigation.MarkCurrentLevelComplete(this.movesCount, starRating);
			
		} else if (selectedMenuMode == MenuMode.GameOver) {
			// Counts losses since the last win; the LevelCompleted branch resets it.
			GlobalSettings.INGAME_DEATH_COUNT++;
			
			// Don't show the jump to end path text when endgame is complete
			Helpers.HideItem(this.pathCompleteText.transform);
			
			// Track how many times the user has gotten in Game Over Mode.
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
					GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
			parameters.Add("result", "game_over");
			parameters.Add("moves_taken", this.movesCount.ToString());
			FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_GAMEOVER, parameters, false);
			
			Helpers.ShowItem(popupGameOver);
			Helpers.ShowItem(popupTransparentModal);
			
		}
	}
	
	/// <summary>
	/// Driven by InvokeRepeating. It cancels itself on the first tick after the start count reaches
	/// the end count.
	/// </summary>
	private void PopupLevelCompletedShowAchievementStars() {
		if (this.showAchievementStarsStart >= this.showAchievementStarsEnd) {
			CancelInvoke("PopupLevelCompletedShowAchievementStars");
			return;
		}
		
		this.showAchievementStarsStart++;
		
		Helpers.PlaySound(this.soundCashRegisterOpen.audio);
		
		// Star rating changes to 1 star
		if (showAchievementStarsStart == 1) {
			popupLevelCompletedGameStars.renderer.material = gameStars1Material;
		} else if (showAchievementStarsStart == 2) {
			popupLevelCompletedGameStars.renderer.material = gameStars2Material;
		} else if (showAchievementStarsStart == 3) {
			popupLevelCompletedGameStars.renderer.material = gameStars3Material;
		}
	}
	
	/// <summary>
	/// Every popup starts hidden; SetMenuMode shows each one when its mode is entered.
	/// </summary>
	private void InitGameAndUISettings()
	{
		// Hide the popups.
		Helpers.HideItem(popupGameOver);
		Helpers.HideItem(popupPaused);
		Helpers.HideItem(popupLevelCompleted);
		Helpers.HideItem(popupBuyBallFreeze);
		Helpers.HideItem(popupTransparentModal);
		Helpers.HideItem(popupHowToPlayTip.transform);
		Helpers.HideItem(this.popupFastForwardTip.transform);
		Helpers.HideItem(this.popupMoveTileWithBallTip.transform);
		Helpers.HideItem(this.popupFixedTilesTip.transform);
		Helpers.HideItem(this.popupBallFreezeTip.transform);
		Helpers.HideItem(this.buttonFreezeForceTip.transform);
		Helpers.HideItem(this.freezeTipPointingHand.transform);
		Helpers.HideItem(this.freezeTipText.transform);
		Helpers.HideItem(this.pathCompleteText.transform);
			
		RefreshBallFreezeCounts();
		RefreshIAPPrices();
			
		// Show the level number
		levelNumberText.GetComponent<TextMesh>().text = GlobalSettings.PLAYER_LEVEL_CURRENT.ToString();
		
		levelPackNameText.GetComponent<TextMesh>().text = GlobalSettings.SelectedLevelPackName();
		
		// Set previous record show if any
		Score score = PlayerScore.GetScore(GlobalSettings.LEVEL_PACK_SELECTED, 
			GlobalSettings.PLAYER_LEVEL_CURRENT
		);
		
		if (score != null) {
			recordMovesText.GetComponent<TextMesh>().text = "" + score.MovesTaken;
			
			if (score.StarRating == 1) {
				this.gameStars.renderer.material = gameStars1Material;
			}else if (score.StarRating == 2) {
				this.gameStars.renderer.material = gameStars2Material;
			}else if (score.StarRating == 3) {
				this.gameStars.renderer.material = gameStars3Material;
			}
		}
		
		// Check the level dimensions are okay
		int tilesWide = this.currentLevel.GetLength(0);
		int tilesHigh = this.currentLevel.GetLength(1);
		// The level must be 4 to 6 cells in each dimension. Anything else throws here, and Start
		// stops before tiles and balls are built.
		if (tilesWide < 4 || tilesHigh < 4 || tilesWide > 6 || tilesHigh > 6) {
			throw new Exception(String.Format("Tile grid size {0}x{1} not supported.", tilesWide, tilesHigh));
		}
		
		this.tilesWide = tilesWide;
		this.tilesHigh = tilesHigh;
		
		// Reset scale to original as we are using
		// one camera, so don't use overlays, so have to set original position and scale before
		// doing any changes to it for adjusting for the grid sizes.
		this.tileMaster.position = new Vector3(0.0f, 0.0f, this.tileMaster.position.z);

		// With tileMaster at x = y = 0, tile (0,0) is centred on the world origin.
		// GetCurrentBallTileIndex, StartDragMove and CheckPositionOnGameBoard all assume this.
		Vector3 cameraPos = Camera.main.transform.position;
		// zoom in on tiles so that they all fit on the screen
		if (tilesHigh == 4) {
			this.gameGridDimension = GameGridDimension.Grid4x4;
			this.tileWidth = this.tileHeight = GlobalSettings.TILE_WIDTH_HEIGHT_4x4;
			this.tileMaster.localScale = new Vector3(
				GlobalSettings.TILE_SCALE_4x4, GlobalSettings.TILE_SCALE_4x4, this.tileMaster.localScale.z);
			Camera.main.transform.position = new Vector3(cameraPos.x - 1.25f, cameraPos.y + 2f, cameraPos.z);
						
		} else if (tilesHigh == 5) {
			this.gameGridDimension = GameGridDimension.Grid5x5;
			this.tileWidth = this.tileHeight = GlobalSettings.TILE_WIDTH_HEIGHT_5x5;
			this.tileMaster.localScale = new Vector3(
				GlobalSettings.TILE_SCALE_5x5, GlobalSettings.TILE_SCALE_5x5, this.tileMaster.localScale.z);
			Camera.main.transform.position = new Vector3(cameraPos.x, cameraPos.y + 0.7f, cameraPos.z);
						
		} else if (tilesHigh == 6) {
			this.gameGridDimension = GameGridDimension.Grid6x6;
			this.tileWidth = this.tileHeight = GlobalSettings.TILE_WIDTH_HEIGHT_6x6;
			this.tileMaster.localScale = new Vector3(
				GlobalSettings.TILE_SCALE_6x6, GlobalSettings.TILE_SCALE_6x6, this.tileMaster.localScale.z);
			Camera.main.transform.position = new Vector3(cameraPos.x + 0.8f, cameraPos.y - 0.2f, cameraPos.z);
						
		}
	}
	
	// Move the ball in the direction
	private void UpdateBall() {
		// Per ball and per frame: start the ball once its countdown passes ballStartDelay, advance
		// it, then compare tile indices before and after the move to detect entry into a new tile.
		// arrayIndex keeps startCountDownTexts in step with balls.
		int arrayIndex = 0;
		
		foreach (Ball ball in balls) {
			// Find current ball position
			Vector2 ballTilePos = GetCurrentBallTileIndex(ball);
			ball.prevBallTileXPos = (int) ballTilePos.x; 
			ball.prevBallTileYPos = (int) ballTilePos.y;
			if (!ball.IsRolling() && !ball.GetHasReachedFinish()) {
				ball.ballStartTimer += Time.deltaTime;
				// ballStartDelay is 7 by default and 0 once fast forward has been used.
				if (ball.ballStartTimer > this.ballStartDelay) {
					// Get the row type based on the current ball position and convert it to an index to the tileObjects array
					int currentTileTypeIndex = currentLevel[ball.prevBallTileYPos, ball.prevBallTileXPos];
					// Get the tile based on the tileID.
					Tile currentTile = tileObjects[currentTileTypeIndex];
					
					ball.StartRolling();
					
					// Get the tile position in world space based on the index.
					Vector3 tileWorldPos = GetTileWorldPosFromIndex(ball.prevBallTileXPos, ball.prevBallTileYPos);
			
					// Set the first waypoint
					Vector3 nextWaypoint = currentTile.GetNextWaypoint(ball.GetRollDirection(), tileWorldPos, tileWidth, tileHeight);
					// Keep the z axis back offset to make sure ball renders items on the tiles
					nextWaypoint.z = ball.GetPosition().z;
					ball.SetNextWaypoint(nextWaypoint, currentTile.IsCurvedTile(), gameGridDimension);
					
					// Don't play the ball start up sound the same time as the finish crash
					if (!ball.GetHasReachedFinish() && this.selectedMenuMode != MenuMode.Freeze) {
						Helpers.PlaySound(soundBallRoll.audio);
					}
					
					if (currentTile.IsFinishTile()) {
						ball.SetIsOnFinishTile(true);
					}
					
					// Reset the counter display.
					startCountDownTexts[arrayIndex].GetComponent<TextMesh>().text = string.Empty;
				}
				else
				{
					// Display the countdown per ball
					if ((int) Mathf.Floor(ball.ballStartTimer) != ball.prevBallStartCountDownCheck) {
						// Show the go sign when the counter is at zero
						if (showGoMessage) {
							// goText is shown on the first countdown tick of any ball and hidden
							// on the next tick.
							Helpers.ShowItem(goText.transform);
							showGoMessage = false;
							
							soundCountDownBeep.audio.pitch = 1.5f;
							Helpers.PlaySound(soundCountDownBeep.audio);
						}
						else {
							Helpers.HideItem(goText.transform);
						}
						
						// Keep track of the updates so we only change the counter text when needed.
						ball.prevBallStartCountDownCheck = (int) Mathf.Floor(ball.ballStartTimer);
						
						Helpers.PlaySound(soundClockTick.audio);
						
						// Shows the whole seconds left: with a 7 s delay it reads 4 at 3.5 s.
						startCountDownTexts[arrayIndex].GetComponent<TextMesh>().text = 
							(ballStartDelay - (int) ball.ballStartTimer).ToString();
					}
				}
			}
			
			// During Freeze, only balls with a clear path keep moving.
			if (this.selectedMenuMode != MenuMode.Freeze || ball.hasClearPathToFinish) {
				ball.UpdateBall();
			}
			
			// Update the current ball index.
			Vector2 updatedBallTilePos = GetCurrentBallTileIndex(ball);
			// A ball up to a full tile past the north or west edge still truncates to index 0, so
			// it is not seen as entering a new tile. BallsIndexOutsideGridBounds catches it on the
			// next frame.
			ball.currentBallTileXPos = (int) updatedBallTilePos.x; 
			ball.currentBallTileYPos = (int) updatedBallTilePos.y;
			
			// new tile found?
			if (ball.currentBallTileXPos != ball.prevBallTileXPos || 
				ball.currentBallTileYPos != ball.prevBallTileYPos) {
				
				// Let the tile do something when the ball enters.
				OnBallEnteredNewTile(ball, ball.currentBallTileXPos, ball.currentBallTileYPos);
			}
			arrayIndex++;
		}
		
	}

	/// <summary>
	/// One ball per start tile. This count sizes balls, frozenBalls and startCountDownTexts.
	/// </summary>
	private int GetNumberOfStartTiles() {
		int startsFound = 0;
		
		for (int yIndex = 0; yIndex < currentLevel.GetLength(0); yIndex++) {
			for (int xIndex = 0; xIndex < currentLevel.GetLength(1); xIndex++) {
				int tileType = currentLevel[yIndex, xIndex];
				if (startTileIDs.Contains(tileType)) {
					startsFound++;
				}
			}
		}
		
		return startsFound;
	}
	
	// Set the balls starting position at one of the start tiles found in the grid
	private void InitBallStartPositionAndDirection() {
		// Balls are numbered in the row-major scan order of their start tiles. That index is
		// shared with frozenBalls and startCountDownTexts.
		int numBallsNeeded = GetNumberOfStartTiles();
		// set the starting text elements to the time remaining
		startCountDownText.GetComponent<TextMesh>().text = ballStartDelay.ToString();
		
		// init based on the number of balls needed
		balls = new Ball[numBallsNeeded];
		frozenBalls = new Transform[numBallsNeeded];
		startCountDownTexts = new Transform[numBallsNeeded];
		
		// loop through the level and find the TileStart and set positions
		int ballIndex = 0;
		for (int yIndex = 0; yIndex < currentLevel.GetLength(0); yIndex++) {
			for (int xIndex = 0; xIndex < currentLevel.GetLength(1); xIndex++) {
				int tileType = currentLevel[yIndex, xIndex];
				
				if (startTileIDs.Contains(tileType)) {
					TileStart startTile = (TileStart) tileObjects[tileType];
					// Get the tile position in world space based on the index.
					Vector3 tilePos = GetTileWorldPosFromIndex(xIndex, yIndex);
					
					// set the position of the ball to the same as the start tile.
					balls[ballIndex] = (Ball)Instantiate(ball2);
					// set the direction of the ball to the same as the start tile
					balls[ballIndex].SetRollDirection(startTile.StartRollDirection);
					
					// Keep the z axis back offset to make sure ball renders items on the tiles
					tilePos.z = balls[ballIndex].GetPosition().z;
					
					balls[ballIndex].transform.position = tilePos;
					
					// init the frozen ball for this game ball index
					frozenBalls[ballIndex] = (Transform) Instantiate(frozenBallMaster);
					
					// init the start count down messages
					startCountDownTexts[ballIndex] = (Transform) Instantiate(startCountDownText);
					
					// reposition the start count text offset from the ball position.
					Vector3 startCountPosition = startCountDownTexts[ballIndex].transform.position;
					
					float ballZPos = startCountPosition.z;
					
					// start count down position based on the start tile direction.
					// This makes it visible when it runs off screen (case of some ball starting tiles).
					// The countdown references the frozen ball which is scaled to a bit greater _ ball scale
					// to give transparent border when frozen.
					if (tileType == 7) {
						// The countdown sits one ball diameter (2 x extents) beyond the ball in
						// its start direction: ID 7 above, 8 below, 9 to the right, 10 to the
						// left.
						startCountDownTexts[ballIndex].transform.position = new Vector3(
							tilePos.x, 
							tilePos.y + (balls[ballIndex].renderer.bounds.extents.y * 2), 
							ballZPos);
					} else if (tileType == 8) {
						startCountDownTexts[ballIndex].transform.position = new Vector3(
							tilePos.x, 
							tilePos.y - (balls[ballIndex].renderer.bounds.extents.y * 2), 
							ballZPos);
					} else if (tileType == 9) {
						startCountDownTexts[ballIndex].transform.position = new Vector3(
							tilePos.x + (balls[ballIndex].renderer.bounds.extents.x * 2), 
							tilePos.y, 
							ballZPos);
					} else if (tileType == 10) {
						startCountDownTexts[ballIndex].transform.position = new Vector3(
							tilePos.x - (balls[ballIndex].renderer.bounds.extents.x * 2), 
							tilePos.y, 
							ballZPos);
					} else {
						// default to up above
						startCountDownTexts[ballIndex].transform.position = new Vector3(
							tilePos.x, 
							tilePos.y + (balls[ballIndex].renderer.bounds.extents.y * 2), 
							ballZPos);
					}
					
					ballIndex++;
				}
			}
		}
		
		int tilesWide = this.currentLevel.GetLength(0);
		int tilesHigh = this.currentLevel.GetLength(1);
		
		// set the scale of the balls based if needed on the gameboard size.
		Vector3 ballScale = new Vector3(GlobalSettings.BALL_SCALE_4x4, GlobalSettings.BALL_SCALE_4x4, GlobalSettings.BALL_SCALE_4x4);
		Vector3 frozenBallScale = new Vector3(GlobalSettings.FROZEN_BALL_SCALE_4x4, GlobalSettings.FROZEN_BALL_SCALE_4x4, GlobalSettings.FROZEN_BALL_SCALE_4x4);
		// testing gameboard size
		if (tilesHigh == 4) {
			ballRollSpeed = GlobalSettings.ROLL_SPEED_4x4;
			ballScale = new Vector3(GlobalSettings.BALL_SCALE_4x4, GlobalSettings.BALL_SCALE_4x4, GlobalSettings.BALL_SCALE_4x4);
			frozenBallScale = new Vector3(GlobalSettings.FROZEN_BALL_SCALE_4x4, GlobalSettings.FROZEN_BALL_SCALE_4x4, GlobalSettings.FROZEN_BALL_SCALE_4x4);
						
		} else if (tilesHigh == 5) {
			ballRollSpeed = GlobalSettings.ROLL_SPEED_5x5;
			ballScale = new Vector3(GlobalSettings.BALL_SCALE_5x5, GlobalSettings.BALL_SCALE_5x5, GlobalSettings.BALL_SCALE_5x5);
			frozenBallScale = new Vector3(GlobalSettings.FROZEN_BALL_SCALE_5x5, GlobalSettings.FROZEN_BALL_SCALE_5x5, GlobalSettings.FROZEN_BALL_SCALE_5x5);
						
		} else if (tilesHigh == 6) {
			ballRollSpeed = GlobalSettings.ROLL_SPEED_6x6;
			ballScale = new Vector3(GlobalSettings.BALL_SCALE_6x6, GlobalSettings.BALL_SCALE_6x6, GlobalSettings.BALL_SCALE_6x6);
			frozenBallScale = new Vector3(GlobalSettings.FROZEN_BALL_SCALE_6x6, GlobalSettings.FROZEN_BALL_SCALE_6x6, GlobalSettings.FROZEN_BALL_SCALE_6x6);
						
		}
		
		// One of the branches above always sets ballRollSpeed, since InitGameAndUISettings already
		// limited both dimensions to 4 to 6.
		for (int i = 0; i < balls.Length; i++) {
			frozenBalls[i].transform.localScale = frozenBallScale;
			balls[i].transform.localScale = ballScale;
			// Set the balls roll speed the starting value
			balls[i].SetRollSpeed(ballRollSpeed);
		}
		
		FrozenBallsSetTransparentAndHide();
		
		// Hide the prefab ball
		Helpers.HideItem(ball2.transform);
		Helpers.HideItem(this.frozenBallMaster);
		Helpers.HideItem(this.startCountDownText);
	}
	
	// Check current ball position falls in the gameboard
	private List<int> BallsIndexOutsideGridBounds() {
		// Positions on an edge count as outside. The board starts half a tile left of and above
		// the first tile centre. Example: tileStartPos (0,0), 2-unit tiles, 4 columns gives
		// gridLeft -1 and width 8, so only -1 < x < 7 is inside.
		List<int> ballsIndexOutside = new List<int>();
		
		// Calculate the bounds of the game board tiles.
		float gridLeft = tileStartPos.x - (tileWidth / 2);
		float gridUp = tileStartPos.y + (tileHeight / 2);
		float gridWidth = tileWidth * tilesWide;
		float gridHeight = tileHeight * tilesHigh;
		int arrayIndex = 0;
		
		// Out of bounds?
		foreach (Ball ball in balls) {
			Vector3 ballPosition = ball.GetPosition();
			if (ballPosition.x <= gridLeft || ballPosition.x >= gridLeft + gridWidth || 
				ballPosition.y >= gridUp || ballPosition.y <= gridUp - gridHeight) {
				ballsIndexOutside.Add(arrayIndex);
			}
			arrayIndex++;
		}
		
		return ballsIndexOutside;
	}
	
	// Let the tiles do what tehy should when the ball enters them.
	private void OnBallEnteredNewTile(Ball ball, int tileXPos, int tileYPos) {
		// Check if the index is falling back into level not in use:
		// a ball past the gameboard's south or east edge is read as on a -1 tile.
		int tileEnteredType = (tileYPos < currentLevel.GetLength(0) && tileXPos < currentLevel.GetLength(1)) ? currentLevel[tileYPos, tileXPos] : -1;
		
		// off of gameboard onto artificial -1 tile
		if (tileEnteredType == -1) {
			// Handle crashes in next update
			OnBallCrash(ball);
			
			return;
		}
		
		// Empty cells (-1) and out-of-range indices have already crashed above, so tileEnteredType
		// is a valid tileObjects index here.
		Tile tileEntered = tileObjects[tileEnteredType];
		
		// Check if we collided with a tile that has the correct path and continue, otherwise
		// ball crashed into it.
		if (tileEntered.CanEnterFromDirection(ball.GetRollDirection())) {
			
			// The waypoint is computed with the entry direction before SetRollDirection below
			// turns the ball to the exit direction. Reversing these steps sends the ball toward
			// the wrong waypoint.
			Vector3 tileEnteredPosition = GetTileWorldPosFromIndex(tileXPos, tileYPos);
			
			// Get the next waypoint
			Vector3 nextWaypoint = tileEntered.GetNextWaypoint(ball.GetRollDirection(), 
				tileEnteredPosition, tileWidth, tileHeight
			);
			
			// Keep the z axis back offset to make sure ball renders items on the tiles
			nextWaypoint.z = ball.GetPosition().z;
			
			ball.SetNextWaypoint(nextWaypoint, tileEntered.IsCurvedTile(), this.gameGridDimension);
			
			if (tileEntered.IsFinishTile()) {
				// finishedGame makes Update check every frame whether all balls have reached the
				// finish.
				this.finishedGame = true;
				
				// Make sure that the ball at Finish tile will not
				// try to switch it's direction based on finish tiles direction
				// which may be only one that the ball came into based on
				// directions of it and other balls
				ball.SetFinishTile(true);
			}
			
			// get the new roll direction based on the new tile
			ball.SetRollDirection(tileEntered.GetNewRollDirection(ball.GetRollDirection()));
			
		} else {
			OnBallCrash(ball);
		}
	}
	
	// We use this delay timer so that there is a pause in the ball rolling
	// while we are showing the game end / explosion emitter.
	private void UpdateBallCrash() {
		// Runs in place of all gameplay while ballCrashing. After ballCrashDelay (2 s) the game
		// over popup opens.
		ballCrashTimer += Time.deltaTime;
		// Show the animation last a little longer
		if (this.ballCrashTimer > ballCrashDelay) {
			this.ballCrashTimer = 0.0f;
			ballCrashing = false;
			
			// Go to game over.
			SetMenuMode(MenuMode.GameOver);
		}
		
	}
	
	// Ball crashed into artificial -1 tile that surrounds the level in case the ball runs off
	private void OnBallCrash(Ball ball) {
		// Turn off fast forward if the ball crashes.
		this.StopFastForward();
		
		// Show any crash animations in this case emitted particles
		ballCrashing = true;
		
		// rolling and background loop sound stop
		soundBallRoll.audio.Stop();
		
		// Once any ball has crashed, Update stops processing balls and input for the rest of the
		// level.
		ball.SetHasCrashed(true);
		
		// Make the explosion at this balls position.
		ballExplosionEmitter.transform.position = ball.GetPosition();
		// Emit the particles
		ballExplosionEmitter.Emit(12);
		
		Helpers.HideItem(ball.GetTransform());
		
		Helpers.PlaySound(soundBallCrash.audio);
		
		// Don't automatically go to GameOver, let UpdateBallCrash delay set it.
	}
	
	// Ball(s) crashed off the gameboard
	private void OnBallCrash(List<int> ballsIndexes) {
		// Several balls leaving the board in one frame each explode, but UpdateBallCrash still
		// raises GameOver only once.
		foreach (int index in ballsIndexes) {
			OnBallCrash(balls[index]);
		}
	}
	
	// Check position of ball in gameboard
	private Vector2 GetCurrentBallTileIndex(Ball ball) {
		// Assumes tile (0,0) is centred on the world origin, with row index growing downward. The
		// int cast truncates toward zero. Example with 2-unit tiles: x 2.9 gives (2.9 + 1) / 2 =
		// 1.95, column 1; y -2.5 gives (-2.5 - 1) / -2 = 1.75, row 1.
		Vector3 ballPosition = ball.GetPosition();
	
		// Use half width to check pos
		float xIndex = (int) ((ballPosition.x + (tileWidth / 2)) / tileWidth);
		
		// Use half height to adjust pos.
		float yIndex = (int) ((ballPosition.y - (tileHeight / 2)) / -tileHeight);
		
		return new Vector2(xIndex, yIndex);
	}

	/// <summary>
	/// The dominant axis wins, and equal distances go to north or south. World y grows upward, so a
	/// lower end point means SOUTH.
	/// </summary>
	private MoveDirection FindDragDirection(Vector3 startDragPos, Vector3 endDragPos) {
		float xDist = Mathf.Abs(startDragPos.x - endDragPos.x);
		float yDist = Mathf.Abs(startDragPos.y - endDragPos.y);
		
		// East-West direction
		if (xDist > yDist)
		{
			if (endDragPos.x < startDragPos.x) 
			{
				return MoveDirection.WEST;
			}
			return MoveDirection.EAST;
		}
		
		// North-South direction
		if (endDragPos.y < startDragPos.y) 
		{
			return MoveDirection.SOUTH;
		}
		
		return MoveDirection.NORTH;
		
	}

	/// <summary>
	/// While flashing and while fast forward is not held, the button alternates between the
	/// released and flash colours every fastForwardFlashDelay (1 s).
	/// </summary>
	private void UpdateFastForwardButton() {
		if (!this.buttonFastForwardOn && this.flashingFastForwardButton) {
			fastForwardFlashTimer += Time.deltaTime;
			
			if (fastForwardFlashTimer > fastForwardFlashDelay)
			{
				fastForwardFlashTimer = 0.0f;
		        
				flashToggle = !flashToggle;
		        if (flashToggle)
		        {
		        	buttonFastForward.renderer.material.color = GlobalSettings.BUTTON_RELEASED_COLOR;
		        }
		        else
		        {
		        	buttonFastForward.renderer.material.color = GlobalSettings.BUTTON_FLASH_COLOR;
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles the hand's renderer every 0.7 s. Whatever state it is in when flashing stops is
	/// kept.
	/// </summary>
	private void FlashPointingHand() {
		if (this.flashingPointingHand)
		{
			pointingHandFlashTimer += Time.deltaTime;
			
			if (pointingHandFlashTimer > pointingHandFlashDelay)
			{  
				pointingHandFlashTimer = 0.0f;
				
				pointingHandToggle = !pointingHandToggle;
				
				this.freezeTipPointingHand.renderer.enabled = pointingHandToggle;
			}
		} 
	}
	
	// Get the first touch point which is the position the user has
	// clicked and drag down.
	private void StartDragMove() {
		// Ignored while fast forward is held, so tiles cannot be dragged during a fast run.
		if (buttonFastForwardOn) {
			return;
		}
		
		Vector3 clickedDragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		// Presses outside the board leave dragging false, so UpdateDragMove does nothing until the
		// next press.
		if (!CheckPositionOnGameBoard(clickedDragPos)) {
			Debug.Log("POINT NOT ON GAMEBOARD");
			
			return;
		}
			
		this.startDragPos = clickedDragPos;
		
		float xIndex = (int) ((startDragPos.x + (tileWidth / 2)) / tileWidth);
		
		// Use half height to adjust pos
		float yIndex = (int) ((startDragPos.y - (tileHeight / 2)) / -tileHeight);
			
		dragging = true;
		
		startDragTileX = (int) xIndex;
		startDragTileY = (int) yIndex;
	}
	
	/// <summary>
	/// Uses strict bounds around an origin-centred tile (0,0) rather than reading tileStartPos.
	/// </summary>
	private bool CheckPositionOnGameBoard(Vector3 thePosition) {
		// Calculate the bounds of the game board tiles.
		bool onBoard = false;
		
		if (thePosition.x > -(tileWidth / 2) && 
			thePosition.x < (-(tileWidth / 2) + (tilesWide * tileWidth)) && 
			thePosition.y < (tileHeight / 2) && 
			thePosition.y > ((tileHeight / 2) - (tilesHigh * tileHeight))) {
			onBoard = true;
		}
		
		return onBoard;
	}
	
	/// <summary>
	/// A drag moves at most one tile. It fires once the pointer is more than dragMoveThreshold
	/// (0.3) world units from the press, and EndDragMove then stops it. A refused move leaves
	/// dragging on, so it is retried every frame until release, and the error sound plays once on
	/// release.
	/// </summary>
	private void UpdateDragMove() {
		if (dragging && !buttonFastForwardOn) {
			Vector3 draggedPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (startDragPos.x == draggedPosition.x && startDragPos.y == draggedPosition.y) {
				return;
			}
			
			float dist = Mathf.Abs(Vector3.Distance(startDragPos, draggedPosition));
			
			if (dist > dragMoveThreshold) {
				MoveDirection dir = FindDragDirection(startDragPos, draggedPosition);
				
				// check if where we started dragging doesn't contain a tile
				// then see if there is a tile on the backtrack buffer
				// in the opposite direction of the drag.
				if (tiles[startDragTileX, startDragTileY] == null) {
					Vector3 tempDragPos = startDragPos;
					
					if (dir == MoveDirection.SOUTH) {
						tempDragPos = new Vector3(
							startDragPos.x, 
							startDragPos.y + backTrackBuffer, 
							startDragPos.z
						);
					}
					else if (dir == MoveDirection.NORTH) {
						tempDragPos = new Vector3(
							startDragPos.x, 
							startDragPos.y - backTrackBuffer, 
							startDragPos.z
						);
					}
					else if (dir == MoveDirection.EAST) {
						tempDragPos = new Vector3(
							startDragPos.x - backTrackBuffer, 
							startDragPos.y, 
							startDragPos.z
						);
					}
					else if (dir == MoveDirection.WEST) {
						tempDragPos = new Vector3(
							startDragPos.x + backTrackBuffer, 
							startDragPos.y, 
							startDragPos.z
						);
					}
					
					// backTrackBuffer is in world units. The tile found there becomes the drag
					// source, and CheckCanMoveTile still requires its target cell to be empty.
					float xIndex = (int) ((tempDragPos.x + (tileWidth / 2)) / tileWidth);
					float yIndex = (int) ((tempDragPos.y - (tileHeight / 2)) / -tileHeight);
		
					// fail: the backtrack cell is off the board or empty too
					if (tiles.GetLength(0) <= xIndex || tiles.GetLength(1) <= yIndex || tiles[(int) xIndex, (int) yIndex] == null) {
						// Don't play the click sound all the time while in this tip mode
						if (this.selectedMenuMode != MenuMode.FixedTilesTip) {
							soundErrorIgnore = false;
						}

						return;
					}
					// use the adjusted drag position
					else {
						startDragTileX = (int) xIndex;
						startDragTileY = (int) yIndex;
						startDragPos = tempDragPos;
					}
				}
				
				// The check must come before MoveTile, which assumes the target cell is inside the
				// grid and empty.
				if (CheckCanMoveTile(startDragTileX, startDragTileY, dir)) {
					// draggedPosition is pretty much the tile direction to drag out piece
					MoveTile(startDragTileX, startDragTileY, dir);
					
					// don't play error sound on the next drag move
					soundErrorIgnore = true;
					
					// don't allow more movements
					EndDragMove();
					
					// This will continue updating until we are done
					CheckPathComplete();
				} else {
					// Don't play the click sound all the time while in this tip mode
					if (this.selectedMenuMode != MenuMode.FixedTilesTip) {
						soundErrorIgnore = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the error sound once for a refused drag, then re-arms the flag.
	/// </summary>
	private void EndDragMove() {
		// An error meaning the user trid to drop off the gameboard
		if (!soundErrorIgnore) {
			Helpers.PlaySound(soundError.audio);
			// set it back
			soundErrorIgnore = true;
		}
		
		dragging = false;
	}
	
	/// <summary>
	/// Re-evaluated after every tile move. A ball qualifies when it already sits on a finish tile
	/// or HasClearRunToFinish finds a path. Balls that lose their path go back to ballRollSpeed,
	/// except during Freeze, where their speed must stay 0.
	/// </summary>
	private void CheckPathComplete() {
		// Check if there there is a path to the finish.
		
		bool crisisModeReady = true;
		
		for (int i = 0; i < balls.Length; i++) {
			// Check for balls which have ball on finish tile, and if any balls don't
			// we check if one of current balls direction is headed towards finish tile
			if (!balls[i].GetBallOnFinishTile() && !HasClearRunToFinish(balls[i])) {
				if (this.selectedMenuMode != MenuMode.Freeze) {
					balls[i].SetRollSpeed(ballRollSpeed);
				}
				
				crisisModeReady = false;
				
				balls[i].hasClearPathToFinish = false;
			} else {
				
				// Only the change from no path to a path speeds the ball up and plays sounds, so
				// repeated calls for a ball whose path is unchanged do nothing here.
				if (!balls[i].hasClearPathToFinish) {
					balls[i].hasClearPathToFinish = true;
				
					// A ball still waiting on its countdown starts at once when a path appears,
					// skipping the rest of its start delay.
					if (!balls[i].IsRolling()) {
						// Find current ball position
						Vector2 ballTilePos = GetCurrentBallTileIndex(balls[i]);
						balls[i].prevBallTileXPos = (int) ballTilePos.x; 
						balls[i].prevBallTileYPos = (int) ballTilePos.y;
						// Get the row type based on the current ball position and convert it to an index to the tileObjects array
						int currentTileTypeIndex = currentLevel[balls[i].prevBallTileYPos, balls[i].prevBallTileXPos];
						// Get the tile based on the tileID.
						Tile currentTile = tileObjects[currentTileTypeIndex];
						
						// Get the tile position in world space based on the index.
						Vector3 tileWorldPos = GetTileWorldPosFromIndex(balls[i].prevBallTileXPos, balls[i].prevBallTileYPos);
				
						// Set the first waypoint
						Vector3 nextWaypoint = currentTile.GetNextWaypoint(balls[i].GetRollDirection(), tileWorldPos, tileWidth, tileHeight);
						// Keep the z axis back offset to make sure ball renders items on the tiles
						nextWaypoint.z = balls[i].GetPosition().z;
						balls[i].SetNextWaypoint(nextWaypoint, currentTile.IsCurvedTile(), gameGridDimension);
						// Start the ball rolling to the waypoint.
						balls[i].StartRolling();
					}
					
					// Only play sounds when a way to end is found and when we are not not in freeze state
					if (this.selectedMenuMode != MenuMode.Freeze) {
						// set the balls roll speed to the fast forward for when they all find a way to end
						balls[i].SetRollSpeed(GlobalSettings.ROLL_SPEED_FAST);
						
						// Clear the start count text if a path is found while the ball is waiting to start
						this.startCountDownTexts[i].GetComponent<TextMesh>().text = string.Empty;
						
						// Play a game end sound for crisis mode.
						Helpers.PlaySound(soundPathComplete.audio);
					
						// Play ball roll sound
						Helpers.PlaySound(soundBallRoll.audio);	
					}
				}
			}
		}
		
		// Every ball must have a path. fastForwardingToFinish is never set back to false in this
		// class. From here on, StopFastForward returns early, the Freeze button is ignored and the
		// forced-freeze timer stops counting.
		if (crisisModeReady) {
			
			if (!playedPathCompleteSoundOnce) {
				this.playedPathCompleteSoundOnce = true;
				
				// Play the end game crisis mode / fast forward sound
				Helpers.PlaySound(soundPathComplete.audio);
				
				// Show the way to end text, but for only once we don't
				// want it coming up and down everytime the tiles are changed.
				Helpers.ShowItem(pathCompleteText.transform);
			}
			
			fastForwardingToFinish = true;
			
			// Hide the start count down
			for (int i = 0; i < this.balls.Length; i++) {
				this.startCountDownTexts[i].GetComponent<TextMesh>().text = string.Empty;
			}
			
			// Start fast forward the game automatically
			// end ball freeze power up timer
			if (this.selectedMenuMode == MenuMode.Freeze && this.ballFreezeTimer > this.ballFreezeTimeLimit) {
				// While a freeze is still in its hold phase, the freeze is cut short instead of
				// fast forwarding now. When UnfreezeBall finishes it calls SetMenuMode(None),
				// which starts fast forward because fastForwardingToFinish is set.
				SetTimerToUnfreezeBallNow();
			}
			else {
				this.StartFastForward();
			}
		}
		else {
			// Resetting playedPathCompleteSoundOnce makes the sound and the path text come back
			// the next time every ball regains a path.
			this.flashingFastForwardButton = false;
			
			this.playedPathCompleteSoundOnce = false;
			
			Helpers.HideItem(pathCompleteText.transform);
		}
	}
	
	// Get a random tile type.
	private int GetRandomTileType(){
		// Random.Range with int bounds excludes the upper value, so this returns 1 to 25 and never
		// the blank tile 0.
		return UnityEngine.Random.Range(1, numberOfTileTypes); // does not include high value
	}
	
	// find any balls at the position
	private List<int> CheckTileContainsBallIndexes(int xIndex, int yIndex) {
		// Matches on the tile index computed from each ball's position, so it still finds balls on
		// the source cell after currentLevel has been updated.
		List<int> ballsIndexesFoundAtTile = new List<int>();
		
		int arrayIndex = 0;
		foreach (Ball ball in balls) {
			
			Vector2 ballTileIndex = GetCurrentBallTileIndex(ball);
			
			if ((int) ballTileIndex.x == xIndex && (int) ballTileIndex.y == yIndex) {
				ballsIndexesFoundAtTile.Add(arrayIndex);
			}
			
			arrayIndex++;
		}
		
		return ballsIndexesFoundAtTile;
	}

	/// <summary>
	/// Follows the ball's path from its current tile without moving it. The ball's stored direction
	/// is already the exit direction of the tile it is on, because OnBallEnteredNewTile updates it
	/// on entry. So the walk starts at the neighbour in that direction, and the current tile itself
	/// is never tested.
	/// </summary>
	private bool HasClearRunToFinish(Ball ball) {
		int xIndex = 0, yIndex = 0;
		
		// Start by getting the path of the ball based on the tile index
		Vector2 ballTileIndex = GetCurrentBallTileIndex(ball);
		xIndex = (int) ballTileIndex.x;
		yIndex = (int) ballTileIndex.y;
		
		// Use current ball tiles position and follow path to Finish
		int currentTileTypeIndex = this.currentLevel[yIndex,xIndex];
		Tile currentTile = tileObjects[currentTileTypeIndex];
		Ball.RollDirection ballDirection = ball.GetRollDirection();
		
		// Follow the next avaiable tiles in the Ball starting direction to make sure
		// it is going towards finish on the open curve or series of tiles
		// since this function is not actually moving the ball, make sure we don't
		// get into a infinite loop.
		for (int x = 0; x < 100; x++) {
			// The 100-step cap ends the walk on a closed loop of tiles. A 6x6 grid has only 36
			// cells, so a path that reaches the finish without repeating is found well inside the
			// cap, while a loop returns false after 100 steps.
			if (ballDirection == Ball.RollDirection.EAST) {
				xIndex++;
			}
			else if (ballDirection == Ball.RollDirection.WEST) {
				xIndex--;
			}
			else if (ballDirection == Ball.RollDirection.NORTH) {
				yIndex--;
			}
			else if (ballDirection == Ball.RollDirection.SOUTH) {
				yIndex++;
			}
			
			// Prevent index out of bounds, e.g. last tile
			if (xIndex >= this.currentLevel.GetLength(1) || 
				yIndex >= this.currentLevel.GetLength(0) || 
				xIndex < 0 || 
				yIndex < 0) {
				
				return false;
			}
			
			currentTileTypeIndex = this.currentLevel[yIndex,xIndex];
			
			// Stop if the ball hits a wall
			if (currentTileTypeIndex == -1) {
				return false;
			}
			
			currentTile = tileObjects[currentTileTypeIndex];
		
			// Entry is checked before the finish test, so a finish tile only counts when the ball
			// can roll into it from its current direction.
			if (currentTile.CanEnterFromDirection(ballDirection)) {
				// set for the next tile if there is one
				ballDirection = currentTile.GetNewRollDirection(ballDirection);
				
				if (currentTile.IsFinishTile()) {
					return true;
				}
			} else {
				return false;
			}
		}
		
		// if we get here then we have a run but never got to the finish tile
		return false;
	}

	/// <summary>
	/// Precondition: CheckCanMoveTile returned true. The tile's transform, tiles[x, y] and
	/// currentLevel[y, x] move together, and the source cell becomes -1. Balls on the source cell
	/// ride along by one tile. NORTH is index y - 1, which is +tileHeight in world space.
	/// </summary>
	private void MoveTile(int sourceTileXPos, int sourceTileYPos, MoveDirection direction) {
		if (direction == MoveDirection.NORTH) {
			
			this.tiles[sourceTileXPos, sourceTileYPos].position = GetTileWorldPosFromIndex(sourceTileXPos, sourceTileYPos-1);
			
			// Change it's underlying tile array position
			this.tiles[sourceTileXPos, sourceTileYPos-1] = this.tiles[sourceTileXPos, sourceTileYPos];
			this.tiles[sourceTileXPos, sourceTileYPos] = null;
			
			// Change it's level numbers position
			this.currentLevel[sourceTileYPos-1, sourceTileXPos] = this.currentLevel[sourceTileYPos, sourceTileXPos];
			this.currentLevel[sourceTileYPos, sourceTileXPos] = -1;
			
			// Did we pick up any balls, move the balls off with the tile.
			List<int> indexesFound = CheckTileContainsBallIndexes(sourceTileXPos, sourceTileYPos);
			
			if (indexesFound.Count > 0) {
				foreach (int ballIndex in indexesFound) {
					this.balls[ballIndex].ShiftWithTile(0.0f, this.tileHeight);
					
					// sinchronize frozen ball position with ball position
					AlignFrozenBallPositionWithBall(frozenBalls[ballIndex], balls[ballIndex].transform.position);
				}
			}
		}
		else if (direction == MoveDirection.SOUTH) {
			this.tiles[sourceTileXPos, sourceTileYPos].position = GetTileWorldPosFromIndex(sourceTileXPos, sourceTileYPos+1);
			
			// Change it's underlying tile array position
			this.tiles[sourceTileXPos, sourceTileYPos+1] = this.tiles[sourceTileXPos, sourceTileYPos];
			this.tiles[sourceTileXPos, sourceTileYPos] = null;
			
			// Change it's level numbers position
			this.currentLevel[sourceTileYPos+1, sourceTileXPos] = this.currentLevel[sourceTileYPos, sourceTileXPos];
			this.currentLevel[sourceTileYPos, sourceTileXPos] = -1;
			
			// Did we pick up any balls, move the balls off with the tile.
			List<int> indexesFound = CheckTileContainsBallIndexes(sourceTileXPos, sourceTileYPos);
			
			if (indexesFound.Count > 0) {
				foreach (int ballIndex in indexesFound) {
					this.balls[ballIndex].ShiftWithTile(0.0f, -this.tileHeight);
					
					// sinchronize frozen ball position with ball position
					AlignFrozenBallPositionWithBall(frozenBalls[ballIndex], balls[ballIndex].transform.position);
				}
			}
		}
		else if (direction == MoveDirection.EAST) {
			this.tiles[sourceTileXPos, sourceTileYPos].position = GetTileWorldPosFromIndex(sourceTileXPos+1, sourceTileYPos);
			
			// Change it's underlying tile array position
			this.tiles[sourceTileXPos+1, sourceTileYPos] = this.tiles[sourceTileXPos, sourceTileYPos];
			this.tiles[sourceTileXPos, sourceTileYPos] = null;
			
			// Change it's level numbers position
			this.currentLevel[sourceTileYPos, sourceTileXPos+1] = this.currentLevel[sourceTileYPos, sourceTileXPos];
			this.currentLevel[sourceTileYPos, sourceTileXPos] = -1;
			
			// Did we pick up any balls, move the balls off with the tile.
			List<int> indexesFound = CheckTileContainsBallIndexes(sourceTileXPos, sourceTileYPos);
			
			if (indexesFound.Count > 0) {
				foreach (int ballIndex in indexesFound) {
					this.balls[ballIndex].ShiftWithTile(this.tileWidth, 0.0f);
					
					// sinchronize frozen ball position with ball position
					AlignFrozenBallPositionWithBall(frozenBalls[ballIndex], balls[ballIndex].transform.position);
				}
			}
		}
		else if (direction == MoveDirection.WEST) {
			this.tiles[sourceTileXPos, sourceTileYPos].position = GetTileWorldPosFromIndex(sourceTileXPos-1, sourceTileYPos);
			
			// Change it's underlying tile array position
			this.tiles[sourceTileXPos-1, sourceTileYPos] = this.tiles[sourceTileXPos, sourceTileYPos];
			this.tiles[sourceTileXPos, sourceTileYPos] = null;
			
			// Change it's level numbers position
			this.currentLevel[sourceTileYPos, sourceTileXPos-1] = this.currentLevel[sourceTileYPos, sourceTileXPos];
			this.currentLevel[sourceTileYPos, sourceTileXPos] = -1;
			
			// Did we pick up any balls, move the balls off with the tile.
			List<int> indexesFound = CheckTileContainsBallIndexes(sourceTileXPos, sourceTileYPos);
			
			if (indexesFound.Count > 0) {
				foreach (int ballIndex in indexesFound) {
					this.balls[ballIndex].ShiftWithTile(-this.tileWidth, 0.0f);
					
					// sinchronize frozen ball position with ball position
					AlignFrozenBallPositionWithBall(frozenBalls[ballIndex], balls[ballIndex].transform.position);
				}
			}
		}
		
		// One move is counted per tile shifted; this is the count scored and shown in the level
		// completed popup.
		movesCount++;
		movesNumberText.GetComponent<TextMesh>().text = movesCount.ToString();
		
		Helpers.PlaySound(soundBlockHit.audio);
		
		dragging = false;
	}
	
	/// <summary>
	/// A tile may only slide one cell into an empty (-1) neighbour inside the grid. Fixed tiles are
	/// always refused, and the first attempt also opens the fixed tiles tip.
	/// </summary>
	private bool CheckCanMoveTile(int sourceTileXPos, int sourceTileYPos, MoveDirection direction) {
		int tileType = currentLevel[sourceTileYPos, sourceTileXPos];
		
		// Fixed tile?
		if (tileObjects[tileType].IsFixed) {
			if (!GlobalSettings.HasShownFixedTilesTip()) {
				// Play the error sound
				Helpers.PlaySound(soundError.audio);
				
				// Show the fixed tile tip on the first drag attempt
				SetMenuMode(MenuMode.FixedTilesTip);
				GlobalSettings.DisableFixedTilesTip();
			}
			
			return false;
		}
		
		if (direction == MoveDirection.NORTH) {
			if (sourceTileYPos == 0 || currentLevel[sourceTileYPos-1, sourceTileXPos] != -1) {
				return false;
			}
			return true;
		}
		else if (direction == MoveDirection.SOUTH) {
			if (sourceTileYPos == tilesHigh-1 || currentLevel[sourceTileYPos+1, sourceTileXPos] != -1) {
				return false;
			}
			return true;
		}
		else if (direction == MoveDirection.EAST) {
			if (sourceTileXPos == tilesWide-1 || currentLevel[sourceTileYPos, sourceTileXPos+1] != -1) {
				return false;
			}
			return true;
		}
		else if (direction == MoveDirection.WEST) {
			if (sourceTileXPos == 0 || currentLevel[sourceTileYPos, sourceTileXPos-1] != -1) {
				return false;
			}
			return true;
		}
		
		return false;
	}
	
	// Get the world coordinate position of the tile at an index position
	// Based on 2d array.
	private Vector3 GetTileWorldPosFromIndex(int xIndex, int yIndex) {
		// calculate the world position of a tile at a grid x, y position.
		float xPos = this.tileStartPos.x + (xIndex * tileWidth) + (xIndex * tileXGap);
		// tileXGap and tileYGap are never assigned in this class, so they stay 0 and this matches
		// the inverse in GetCurrentBallTileIndex. Example: tileStartPos (0,0) with 2-unit tiles
		// puts index (2,1) at (4, -2).
		float yPos = this.tileStartPos.y + (yIndex * -tileHeight) + (yIndex * -tileYGap);
		
		return new Vector3(xPos, yPos, this.tileMaster.position.z);
	}
	
	/// <summary>
	/// Builds one textured quad centred on pos. Changes made through sharedMaterial (filter mode,
	/// aniso level, shader) apply to every renderer using that material, here every tile.
	/// </summary>
	public GameObject CreateQuadMesh(string labelText, Vector3 pos, 
		float quadWidth, float quadHeight, Material objMaterial, 
		float[] atlasCoords, float textureWidth, float textureHeight 
	) {
		GameObject obj = new GameObject(labelText);
		obj.AddComponent(typeof(MeshRenderer));
		Vector3[] newVertices = new Vector3[4];
		Vector2[] newUV = new Vector2[4];
		int[] newTriangles = new int[6];
		
		// Set material parameters
		obj.renderer.sharedMaterial = objMaterial;
		obj.renderer.sharedMaterial.mainTexture.filterMode = FilterMode.Bilinear;
		obj.renderer.sharedMaterial.mainTexture.anisoLevel = 0;
		obj.renderer.sharedMaterial.shader = Shader.Find("Unlit/Transparent");
		
		// Add mesh filter
		MeshFilter filter = obj.AddComponent(typeof(MeshFilter)) as MeshFilter;
		
		// Create the new mesh
		Mesh mesh = new Mesh();
		filter.mesh = mesh;
		
		// set the vertex positions based on the width and height
		// create local variable to support looping vertextures like a single tile or multiple subtextures of the same type
		Vector3 topLeft = new Vector3(-quadWidth/2, quadHeight/2, 0);
		// Vertices run top-left, top-right, bottom-right, bottom-left. Both triangles (0,1,2 and
		// 2,3,0) use that same order, so they face the same way.
		newVertices[0] = topLeft;
		
		newVertices[1] = topLeft + new Vector3(quadWidth, 0, 0);
		newVertices[2] = topLeft + new Vector3(quadWidth, -quadHeight, 0);
		newVertices[3] = topLeft + new Vector3(0, -quadHeight, 0);
		
		// set the UV coordinates
		// calculate the uv based on the texture width using float division to get percentages of passed in texture coordinates
		float tLeftU = atlasCoords[0] / textureWidth;
		// V is flipped because atlas pixel rows count from the top while UV V counts from the
		// bottom.
		float tLeftV = 1 - atlasCoords[1] / textureHeight;
		float tRightU = atlasCoords[2] / textureWidth;
		float tRightV = 1 - atlasCoords[1] / textureHeight;
		float bRightU = atlasCoords[2] / textureWidth;
		float bRightV = 1 - atlasCoords[3] / textureHeight;
		float bLeftU = atlasCoords[0] / textureWidth;
		float bLeftV = 1 - atlasCoords[3] / textureHeight;
		
		
		newUV[0] = new Vector2(tLeftU, tLeftV);
		newUV[1] = new Vector2(tRightU, tRightV);
		newUV[2] = new Vector2(bRightU, bRightV);
		newUV[3] = new Vector2(bLeftU, bLeftV);
		
		// Create quad triangles
		newTriangles[0] = 0;
		newTriangles[1] = 1;
		newTriangles[2] = 2;
		newTriangles[3] = 2;
		newTriangles[4] = 3;
		newTriangles[5] = 0;
		
		// Assign UVs, vertices, triangles and update the new Mesh.
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		mesh.RecalculateNormals();
		
		// Update the gameobject transform position.
		obj.transform.position = pos;
		
		return obj;
	}
	
	// Create a grid of tiles from texture
	private void CreateTilesFromAtlas() {
		// Instantiate a new array of tile objects.
		tiles = new Transform[tilesWide, tilesHigh];
		
		// Must be read after InitGameAndUISettings has reset tileMaster to the origin; every tile
		// and ball position derives from it.
		tileStartPos = tileMaster.position;

		// instantiate a new array of tile objects
		tiles = new Transform[tilesWide, tilesHigh];
		// set a reference to the newly instantiated quad for creating tiles
		GameObject go;
		
		// The atlas is taken to be square with 8 x 8 cells, and its width is used for both texture
		// dimensions. Example: a 1024 px atlas gives 128 px cells.
		int tileDimension = tileSheetMaterial.mainTexture.width;
		
		float tileAtlasTilesWide = 8;
		float tileAtlasTilesHigh = 8;
		int tileAtlasTileSize = (int) (tileDimension / tileAtlasTilesWide);
		// sometimes we see a sliced off pixel, possibly due to a rotation or rounding warping
		// keep a boader of couple of pixels to prevent it
		// requires atlas boarders also
		float texBoarder = 0.5f;
		
		tileStartPos = this.tileMaster.position;
		for (int row = 0; row < this.tilesHigh; row++) {
			for (int col = 0; col < this.tilesWide; col++) {
				
				// Empty cells (-1) leave tiles[col, row] null, which is how the drag code tells an
				// empty cell.
				int tileID = currentLevel[row, col];
				
				// Non-blank tile occupied
				if (tileID != -1) {
					// Calculate tile atlas coordinates
					// Height and width in tiles to cut out the texture.     
					// tile atlas coordinates, x 0-7, y 0-7
					// in the atlas, y axis is reversed.
					float tileIdCoordX = tileID % (int) tileAtlasTilesWide;
					
					// The tile ID picks its cell in row-major order, so ID 10 is column 2, row 1.
					// On a 1024 px atlas with the 0.5 px inset, its coordinates are 256.5 to 383.5
					// by 128.5 to 255.5. That gives U from 0.2505 to 0.3745 and V from 0.8745 down
					// to 0.7505.
					float tileIdCoordY = tileID / (int) tileAtlasTilesHigh;
		
					// Get the atlas coords for the tileID
					float uvXStart = tileIdCoordX * tileAtlasTileSize;
					float uvYStart = tileIdCoordY * tileAtlasTileSize;
					
					// Get the tile position in world space based on the index.
					Vector3 tilePos = GetTileWorldPosFromIndex(col, row);
					
					// Get the index of this tile in the Array so we can change the tile around and keep it's position.
					float[] atlasCoords = {uvXStart+(texBoarder), uvYStart+(texBoarder), 
						uvXStart+(tileAtlasTileSize-(texBoarder)), uvYStart+(tileAtlasTileSize-(texBoarder)) };
					
					// Set the gameobject in the tilelocations to the GameObject Tile
					go = CreateQuadMesh("TILE_" + tileID, tilePos, tileWidth, tileHeight, tileSheetMaterial, atlasCoords, 
						tileDimension, tileDimension);
					
					// add a collider for mouse clicks
					go.AddComponent("MeshCollider");
					
					// Store the tiles for detecting collisions with balls.
					tiles[col, row] = go.transform;
				}
			}
		}
		
		Helpers.HideItem(tileMaster);
	}
	
	void OnDestroy() {
		if (this.tileSheetMaterial.mainTexture != null) {
			Resources.UnloadAsset(this.tileSheetMaterial.mainTexture);
		}
		if (this.tileSheetMaterial != null) {
			Resources.UnloadAsset(tileSheetMaterial);
		}
	}
	
	/// <summary>
	/// Zero or fewer freezes shows nothing; 3 shows "[3]".
	/// </summary>
	private void RefreshBallFreezeCounts() {
		
		string refreshBallFreezeText = GlobalSettings.NUMBER_OF_BALL_FREEZES <= 0 ? 
			string.Empty : 
			string.Format("[{0}]", GlobalSettings.NUMBER_OF_BALL_FREEZES.ToString());
		
		buttonFreezeTextRemaining.GetComponent<TextMesh>().text = refreshBallFreezeText;
	}
	
	/// <summary>
	/// Outside Freeze, the overlay's position is left as it is.
	/// </summary>
	private void AlignFrozenBallPositionWithBall(Transform frozenBall, Vector3 ballPos) {
		if (this.selectedMenuMode == MenuMode.Freeze) {
				
			Vector3 frozenBallPos = frozenBall.position;
			frozenBall.position = new Vector3(ballPos.x, ballPos.y, frozenBallPos.z);
		}
		
	}
	
	/// <summary>
	/// Alpha rises by freezeRate per second and is clamped at 1, so from 0 the overlay is opaque
	/// after 0.5 s.
	/// </summary>
	private void FreezeBall() {
		
		foreach (Transform frozenBall in this.frozenBalls) {
			Color frozenBallColor = frozenBall.renderer.material.color;
			if (frozenBallColor.a < 1) {
				// Move towards the max.
				float alphaValue = frozenBallColor.a + Time.deltaTime * this.freezeRate;
				if (alphaValue > 1.0f) {
					alphaValue = 1.0f;
				}
				
				frozenBallColor.a = alphaValue;
				
				frozenBall.renderer.material.color = frozenBallColor;
			}
		}
	}
	
	// End the freeze now, because the player called fast foward
	// while the freeze button was down.
	private void SetTimerToUnfreezeBallNow() {
		// Latecomers will call this multiple times, without the check
		// for the frozen state, they would stop unfreezing altogether.
		if (this.ballFreezeTimer > this.ballFreezeTimeLimit) {
			this.ballFreezeTimer = this.ballFreezeTimeLimit;
		}
	}
	
	// Flip back the frozen overlay balls alpha to zero which is invisible.
	private void UnfreezeBall() {
		// Plays the freeze clip backwards, once per freeze, by starting at its last sample with
		// pitch -1. Freeze ends only when some overlay's alpha drops below 0 during this call.
		if (!this.unfreezeSoundPlayed) {
			this.unfreezeSoundPlayed = true;
			
			soundFreeze.audio.timeSamples = (soundFreeze.audio.clip.samples - 1);
			soundFreeze.audio.pitch = -1.0f;
			Helpers.PlaySound(soundFreeze.audio);
		}
		
		bool unfreezeComplete = false;
		
		foreach (Transform frozenBall in this.frozenBalls) {
			Color frozenBallColor = frozenBall.renderer.material.color;
			if (frozenBallColor.a > 0) {
				// Move towards the max transparency.
				float alphaValue = frozenBallColor.a - Time.deltaTime * this.freezeRate;
				if (alphaValue < 0) {
					alphaValue = 0;
					unfreezeComplete = true;
				}
				
				frozenBallColor.a = alphaValue;
				
				frozenBall.renderer.material.color = frozenBallColor;
			}
				
		}
		
		if (unfreezeComplete) {
			// Restore to previous state, make sure ice overlay on the button is removed.
			HideFreezeButtonIceOverlayCompletely();
			
			FrozenBallsSetTransparentAndHide();
			
			// Restore to the original button color.
			UnfreezeButton();
			
			SetMenuMode(MenuMode.None);
		}
	}
	
	private void FrozenBallsSetTransparentAndHide() {
		foreach (Transform frozenBall in this.frozenBalls) {
			Color frozenBallColor = frozenBall.renderer.material.color;
			frozenBall.renderer.material.color = new Color(
				frozenBallColor.r, 
				frozenBallColor.g, 
				frozenBallColor.b, 
				0);
			
			Helpers.HideItem(frozenBall);
			
		}
	}
	
	private void FreezeButton() {
		this.buttonFreeze.renderer.material = this.buttonFreezeOnMaterial;
		this.buttonFreezeTextRemaining.GetComponent<TextMesh>().color = this.buttonFreezeTextPressColor;
		this.buttonFreezeText.GetComponent<TextMesh>().color = this.buttonFreezeTextPressColor;
	}
	
	/// <summary>
	/// Restores the material and text colour captured in Start.
	/// </summary>
	private void UnfreezeButton() {
		this.buttonFreeze.renderer.material = this.buttonFreezeMaterial;
		this.buttonFreezeTextRemaining.GetComponent<TextMesh>().color = this.buttonFreezeTextColor;
		this.buttonFreezeText.GetComponent<TextMesh>().color = this.buttonFreezeTextColor;
	}
	
	private void FadeInFreezeButtonIceOverlay() {
		Color iceOverlayColor = this.buttonFreezeIceOverlay.renderer.material.color;
		
		if (iceOverlayColor.a < 1) {
			// Move towards the max.
			float alphaValue = iceOverlayColor.a + Time.deltaTime * this.freezeRate;
			if (alphaValue > 1.0f) {
				alphaValue = 1.0f;
			}
			
			iceOverlayColor.a = alphaValue;
			
			this.buttonFreezeIceOverlay.renderer.material.color = iceOverlayColor;
		}
	}
	
	// overlay ice button fades less than it fads into frozen state
	// we don't use the same timers and rates for both, just faster on way to frozen state
	private void FadeOutFreezeButtonIceOverlay() {
		Color iceOverlayColor = this.buttonFreezeIceOverlay.renderer.material.color;
		
		if (iceOverlayColor.a > 0) {
			// Move towards the transparency.
			float alphaValue = iceOverlayColor.a - Time.deltaTime * (freezeRate / 8.0f);
			if (alphaValue < 0f) {
				alphaValue = 0f;
			}
			
			iceOverlayColor.a = alphaValue;
			
			this.buttonFreezeIceOverlay.renderer.material.color = iceOverlayColor;
		}
	}
	
	// After the ball unfreezes, call this to reset the visible state of the button transparent
	private void HideFreezeButtonIceOverlayCompletely() {
		Color iceOverlayColor = this.buttonFreezeIceOverlay.renderer.material.color;
		iceOverlayColor.a = 0f;
		
		this.buttonFreezeIceOverlay.renderer.material.color = iceOverlayColor;
	}
	
    private void RefreshIAPPrices() {
		this.popupBuyBallFreeze5PriceText.GetComponent<TextMesh>().text = GlobalSettings.FREEZE_PACK_5_PRICE;
		this.popupBuyBallFreeze20PriceText.GetComponent<TextMesh>().text = GlobalSettings.FREEZE_PACK_20_PRICE;
	}
	
	/// <summary>
	/// On the Amazon store no load screen is shown, so Update never blocks on it there.
	/// </summary>
	private void ShowLoadingScreen() {
		if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON) {
			// Amazon's IAP is too fast for us to see the load screen
			return;
		}

		this.showingLoadScreen = true;
		
		Helpers.ShowItem(this.loadingScreen);
	}
	
	private void HideLoadingScreen() {
		this.showingLoadScreen = false;
		
		Helpers.HideItem(this.loadingScreen);
	}
	
	// Google IAB callbacks
	
	// query inventory event, also consumes any test purchases still pending
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		HideLoadingScreen();
		
		// get the prices for info
		foreach (GoogleSkuInfo sku in skus)
		{
			// Product IDs are compared lower-cased on both sides, matching the lower-cased IDs
			// sent to the store.
			if (sku.productId.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack5.ToLowerInvariant()))
			{
				GlobalSettings.FREEZE_PACK_5_PRICE = sku.price;
			}
			else if (sku.productId.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack20.ToLowerInvariant()))
			{
				GlobalSettings.FREEZE_PACK_20_PRICE = sku.price;
			}
		}
		
		// just querying results so consume any test purchases of freeze' that are still pending
		foreach (GooglePurchase purchase in purchases)
		{
			// Owned freeze packs are consumed here without adding to NUMBER_OF_BALL_FREEZES; only
			// purchaseSucceededEvent credits freezes.
			string sku = purchase.productId;
			
			if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack5.ToLowerInvariant())) 
			{
				GoogleIAB.consumeProduct(GlobalSettings.IAPFreezePack5.ToLowerInvariant());
			}
			else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack20.ToLowerInvariant())) 
			{
				GoogleIAB.consumeProduct(GlobalSettings.IAPFreezePack20.ToLowerInvariant());
			}
		}
	}
	
	// query inventory failed event
	void queryInventoryFailedEvent(string error)
	{
		HideLoadingScreen();
		
		// A null error shows no alert, and the "iab helper is not set up" message is never shown
		// to the player.
		if (error != null && !error.ToLowerInvariant().Contains("iab helper is not set up")) {
			EtceteraAndroid.showAlert("Purchase Product Failed", "Error: " + error, "OK");
		}
	}
	
    // Product was purchased event
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
		HideLoadingScreen();
		
		string sku = purchase.productId;
		string signature = purchase.signature;
		
		// Tracking failures are swallowed so they cannot stop the freezes being credited below.
		try {
			Upsight.trackInAppPurchase(purchase.productId, 1 /*amount*/, 
			    UpsightAndroidPurchaseResolution.GooglePlay,
			    0.0 /*pricePaid*/, purchase.orderId /*transactionId*/, purchase.signature);
		}catch{}
		
		bool purchaseConsumed = false;
		
		// Store the receipt.
		// Note: receipts are only issued for Consumables and Non-Consumables
		if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack5.ToLowerInvariant()))
		{
			// Freezes are credited first, then the pack is consumed; a consumable must be consumed
			// before the store allows it to be bought again.
			GlobalSettings.NUMBER_OF_BALL_FREEZES += 5;
			GoogleIAB.consumeProduct(GlobalSettings.IAPFreezePack5.ToLowerInvariant());
			purchaseConsumed = true;
			
			// Lets keep track of number of 5 pack ball freezes purchased
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
					GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
			parameters.Add("movesTaken", this.movesCount.ToString());
			parameters.Add("freezesRemaining", GlobalSettings.NUMBER_OF_BALL_FREEZES.ToString());
			parameters.Add("inGameDeathCount", GlobalSettings.INGAME_DEATH_COUNT.ToString());
			FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_FREEZE_5_PACK_PURCHASED, parameters, false);
		}
		else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack20.ToLowerInvariant()))
		{
			GlobalSettings.NUMBER_OF_BALL_FREEZES += 20;
			GoogleIAB.consumeProduct(GlobalSettings.IAPFreezePack20.ToLowerInvariant());
			purchaseConsumed = true;
			
			// Lets keep track of number of 20 pack ball freezes purchased
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("level", string.Format("{0}_{1}", GlobalSettings.LEVEL_PACK_SELECTED.ToString(), 
					GlobalSettings.PLAYER_LEVEL_CURRENT.ToString()));
			parameters.Add("movesTaken", this.movesCount.ToString());
			parameters.Add("freezesRemaining", GlobalSettings.NUMBER_OF_BALL_FREEZES.ToString());
			parameters.Add("inGameDeathCount", GlobalSettings.INGAME_DEATH_COUNT.ToString());
			FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_FREEZE_20_PACK_PURCHASED, parameters, false);
		}
			
		// Any freeze pack bought through this callback also removes ads; the Amazon purchase
		// callback does not.
		if (purchaseConsumed && !GlobalSettings.HasRemovedAds()) {
			GlobalSettings.RemoveAds();
			
			AdHelper.DestroyBanner();
			
			NoBannerAdsAlignInGameButtons();
		}
		
		// An unrecognised SKU still closes the popup and returns to None without adding freezes.
		RefreshBallFreezeCounts();
		
		Helpers.PlaySound(soundPurchase.audio);
		
		Helpers.HideItem(popupBuyBallFreeze);
		
		SetMenuMode(MenuMode.None);
    }
	
	void purchaseFailedEventGoogle(string error)
	{
		HideLoadingScreen();
		
		string additionError = string.Empty;
		// if error contains response 7 then the item is already owned
		// response: 7:Item Already Owned
		// Means the user already purchase the ball freeze pack and has not restored it by calling
		// Restore Purchases in main menu at least once before since it was this phone device/Google account 
		// was used to purchase it.
		if (error != null && error.ToLowerInvariant().Contains("response: 7")) {
			additionError = ". Select Restore Purchases option in main menu.";
		}
		// A null error is concatenated as empty text.
		EtceteraAndroid.showAlert("Purchase Failed", "Error: " + error + additionError, "OK");
	}
	
    // Consumable was successfully consumed
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		HideLoadingScreen();
		
		Debug.Log("Consume purchase succeeded.");
	}

    // Consumable failed to consume
    void consumePurchaseFailedEvent(string error)
	{
		HideLoadingScreen();
	
		string additionError = string.Empty;
		// if error contains response 7 then the item is already owned
		// response: 7:Item Already Owned
		if (error != null && error.ToLowerInvariant().Contains("response: 7")) {
			additionError = ". Select Restore Purchases option in main menu.";
		}
		EtceteraAndroid.showAlert("Consume product failed", "Error: " + error + additionError, "OK");
	}
	
	// Amazon callbacks

	void purchaseFailedEvent(string reason)
	{
		AmazonIAP.Log("purchaseFailedEvent: " + reason);
		Debug.Log("purchaseFailedEvent: " + reason);
		HideLoadingScreen();
		
		if (reason == null) {
			EtceteraAndroid.showAlert("Purchase Failed", "Failed to purchase item, please try again.", "OK");
		}
		else {
			EtceteraAndroid.showAlert("Purchase Failed", "Failed to purchase item reason: " + reason, "OK");
		}
	}
	
	void purchaseSuccessfulEvent(AmazonReceipt receipt)
	{
		AmazonIAP.Log("purchaseSuccessfulEvent: " + receipt);
		HideLoadingScreen();
		
		// Store the receipt.
		// Note: receipts are only issued for Consumables and Non-Consumables
		string sku = receipt.sku;
		// Unlike the Google path, there is no consume step and no ad removal here.
		if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack5.ToLowerInvariant()))
		{
			GlobalSettings.NUMBER_OF_BALL_FREEZES += 5;
		}
		else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack20.ToLowerInvariant()))
		{
			GlobalSettings.NUMBER_OF_BALL_FREEZES += 20;
		}

		RefreshBallFreezeCounts();
		
		Helpers.PlaySound(soundPurchase.audio);
		
		Helpers.HideItem(popupBuyBallFreeze);
		
		SetMenuMode(MenuMode.None);
	}
	
	void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts)
	{
		AmazonIAP.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
		Debug.Log ("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
	}

	void itemDataRequestFailedEvent()
	{
		AmazonIAP.Log("itemDataRequestFailedEvent");
		Debug.Log("itemDataRequestFailedEvent");
		HideLoadingScreen();
	}
	
	void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		AmazonIAP.Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);
		Debug.Log ("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);
		
		HideLoadingScreen();
		
		// get the prices for info
		foreach (AmazonItem item in availableItems)
		{
			// SKUs missing from availableItems leave their price null, which sends the buy popup
			// through the deferred path in SetMenuMode(Freeze).
			if (item.sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack5.ToLowerInvariant()))
			{
				GlobalSettings.FREEZE_PACK_5_PRICE = item.price;
			}
			else if (item.sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack20.ToLowerInvariant()))
			{
				GlobalSettings.FREEZE_PACK_20_PRICE = item.price;
			}
		}
	}
}
