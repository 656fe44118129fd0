/*
 * Drives both the main menu and the level-select screen, reading which one is active from
 * Helpers.CurrentScene at run time. Start places the camera and corner controls, asks the selected
 * Android store (Google Play or Amazon) for product data and past purchases, sets up ads, builds a
 * grid of level buttons for the selected pack, and paints each pack's lock state and progress.
 * Each frame, Update advances two delay timers, blocks input while the loading overlay is up, and
 * otherwise routes taps to menu buttons, level buttons or a swipe that switches between two level
 * pages. Store callbacks subscribed in OnEnable turn purchased SKUs into pack ids, unlock packs,
 * remove ads and repaint the pack buttons. They share purchaseProductId and the overlay state with
 * the tap handlers that start purchases. Player progress lives in static GlobalSettings and
 * PlayerScore members, which MarkCurrentLevelComplete advances from outside this component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelNavigation : MonoBehaviour
{
    public GameObject kddiPrivacyPolicyLink;
    public GameObject kddiPrivacyPolicyLinkButton;
    public GameObject titleUnrollMe;

    public Material menuButtonMaterial;
    public Material menuButtonLockedMaterial;
    public GameObject mainMenuButtonLevelPack0;
    public GameObject mainMenuButtonLevelPack0Text;
    public GameObject mainMenuButtonLevelPack0DescText;
    public GameObject mainMenuButtonLevelPack0ProgressText;
    public GameObject mainMenuButtonLevelPack1;
    public GameObject mainMenuButtonLevelPack1Text;
    public GameObject mainMenuButtonLevelPack1DescText;
    public GameObject mainMenuButtonLevelPack1ProgressText;
    public GameObject mainMenuButtonLevelPack2;
    public GameObject mainMenuButtonLevelPack2Text;
    public GameObject mainMenuButtonLevelPack2DescText;
    public GameObject mainMenuButtonLevelPack2ProgressText;
    public GameObject mainMenuButtonLevelPack3;
    public GameObject mainMenuButtonLevelPack3Text;
    public GameObject mainMenuButtonLevelPack3DescText;
    public GameObject mainMenuButtonLevelPack3ProgressText;

    public GameObject mainMenuMultiballLevelPack0;
    public GameObject mainMenuMultiballLevelPack0Text;
    public GameObject mainMenuMultiballLevelPack0DescText;
    public GameObject mainMenuMultiballLevelPack0ProgressText;

    public GameObject mainMenuButtonRestorePurchases;
    public GameObject mainMenuButtonRemoveAds;
    public Material mainMenuButtonRestorePurchasesMaterial;
    public Material mainMenuButtonRestorePurchasesPressedMaterial;
    public Material mainMenuButtonRemoveAdsMaterial;
    public Material mainMenuButtonRemoveAdsPressedMaterial;

    public GameObject mainMenuButtonSoundsToggle;
    public Material mainMenuButtonSoundsToggleOnMaterial;
    public Material mainMenuButtonSoundsToggleOffMaterial;

    public GameObject levelPackButtons;
    public GameObject bottomRowButtons;
    public Transform levelMaster;
    public Transform levelNumberMaster;
    public GameObject starsAcquiredCountText;
    public GameObject levelNavigationTitleText;
    /// <summary>
    /// Clones of levelMaster, levelNumberMaster and levelStarsMaster, one per slot on a page and
    /// indexed in build order. They are allocated with LEVELS_PER_PAGE slots on the first
    /// CreateLevelSelectButtonsAndTotalStarsAcquired call and reused afterwards, so null here means
    /// the grid has not been built yet.
    /// </summary>
    private Transform[] levelSelectButtons;
    private Transform[] levelSelectButtonTexts;
    private Transform[] starsRating;
    public Material padlockLevelMaterial;
    /// <summary>
    /// Material read from levelMaster on the first grid build; unlocked level buttons return to it
    /// after they have shown the padlock material.
    /// </summary>
    private Material levelMaterial;

    public Transform levelStarsMaster;
    public Material levelStarsClearMaterial;
    public Material levelStars0Material;
    public Material levelStars1Material;
    public Material levelStars2Material;
    public Material levelStars3Material;
    public Material levelButtonPressedMaterial;

    /// <summary>
    /// Lower-cased SKU of the purchase most recently started by a tap. The Amazon failure handler
    /// reads it because an ALREADY ENTITLED reason carries no SKU of its own.
    /// </summary>
    private string purchaseProductId = string.Empty;
    public Transform loadingScreen;
    /// <summary>
    /// Set once the home and page buttons have been pinned to screen corners, so that later Start
    /// calls skip the pinning.
    /// </summary>
    private bool anchorControls;
    /// <summary>
    /// True while the loading overlay is shown. Update then skips all input handling and only
    /// counts loadTimer toward the timeout.
    /// </summary>
    private bool showingLoadScreen;
    /// <summary>
    /// Both timers are created lazily at the top of Update, so they are still null during Start.
    /// Code that schedules actions on them is reached only from Update.
    /// </summary>
    private DelayTimerAction delayActionResetButtonPress;
    private DelayTimerAction delayActionTimer;
    private bool queryProductsOnly = true;
    /// <summary>
    /// Level-select page currently shown, 1 or 2. The page buttons, indicators and swipe only
    /// switch between these two values, and SelectedPageLevelNumber turns the page into a level
    /// offset.
    /// </summary>
    private int currentLevelSelectPage = 1;

    public GameObject buttonHome;
    public GameObject buttonPageNext;
    public GameObject buttonPagePrevious;

    public GameObject soundButtonClick;
    public GameObject soundPurchase;

    public GameObject buttonPageIndicator1;
    public GameObject buttonPageIndicator2;
    public Material pageIndicatorOnMaterial;
    public Material pageIndicatorOffMaterial;

    public Transform newPackHighlight;

    /// <summary>
    /// Swipe state: the world position where the press began, the minimum world distance before a
    /// move counts as a swipe, and whether a press is being tracked.
    /// </summary>
    private Vector3 startDragPos;
    private float dragMoveThreshold = 3.2f;
    private bool dragging;

    /// <summary>
    /// Static, so the last Amazon item-data reply stays readable through the properties below after
    /// this component is destroyed or the scene reloads.
    /// </summary>
    private static List<AmazonItem> availableItems;
    private static List<string> unavailableSkus;
    private static string userId;

    /// <summary>
    /// Seconds the loading overlay has been up. Once it passes loadMaxDelay, Update hides the
    /// overlay and shows a timeout alert.
    /// </summary>
    private float loadTimer;
    private float loadMaxDelay = 60f;

    /// <summary>
    /// Both kddiPrivacyPolicy objects are hidden unconditionally, every time Start runs.
    /// </summary>
    private void InitLocalization()
    {
        Helpers.HideItem(kddiPrivacyPolicyLink.transform);
        Helpers.HideItem(kddiPrivacyPolicyLinkButton.transform);
    }

    /// <summary>
    /// Called from outside when a level is won. It records the result for LEVEL_PACK_SELECTED and
    /// PLAYER_LEVEL_CURRENT, then moves PLAYER_LEVEL_CURRENT on by one so the next level is ready.
    /// </summary>
    public static void MarkCurrentLevelComplete(int movesTaken, int starRating)
    {
        Score s = PlayerScore.GetScore(GlobalSettings.LEVEL_PACK_SELECTED, GlobalSettings.PLAYER_LEVEL_CURRENT);
        // if movesTaken is not more than saved score or starRating is higher than saved star rating save players score and star rating
        if (s == null || (movesTaken <= s.MovesTaken) || (starRating > s.StarRating))
        {
            // Only movesTaken is passed to SaveScore. The condition above lets a missing score, a
            // tie, fewer moves or a higher star rating reach this line.
            PlayerScore.SaveScore(GlobalSettings.LEVEL_PACK_SELECTED, GlobalSettings.PLAYER_LEVEL_CURRENT, movesTaken);
        }

        GlobalSettings.PLAYER_LEVEL_CURRENT += 1;
        // PLAYER_LEVEL_MAX rises only when the new current level exceeds it and stays within total
        // levels + 1. In a 40-level pack, finishing level 40 sets both to 41, which
        // EnableLevelSelectPageNavigation treats as past the last level. Replaying level 5 while
        // max is 12 leaves max at 12.
        if (GlobalSettings.PLAYER_LEVEL_CURRENT > GlobalSettings.PLAYER_LEVEL_MAX && GlobalSettings.PLAYER_LEVEL_CURRENT <= GlobalSettings.SelectedLevelPackTotalLevels() + 1)
        {
            GlobalSettings.PLAYER_LEVEL_MAX = GlobalSettings.PLAYER_LEVEL_CURRENT;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Start runs its steps in a fixed order: positions first, then page state, store and ad
        // setup, the free-unlock check, the grid, and finally the pack buttons.
        InitLocalization();

        JapaneseBallFreezeBonus.CheckBallFreezeGiveAwayAlertMsgShown(true, false);

        if (!GlobalSettings.HighlightNewMultiPack())
        {
            Helpers.HideItem(newPackHighlight);
        }

        // The refresh coroutine starts only when RefreshServerConfigs reports a refresh is due.
        // The refresh date is stamped right after the coroutine starts, not when it finishes.
        if (ServerConfigs.RefreshServerConfigs()) {
            StartCoroutine(ServerConfigs.RefreshData());
            ServerConfigs.UpdateDataRefreshDate();
        }

        // One script serves both scenes, so the camera x snaps to each scene's fixed position. Any
        // other scene keeps the camera's current x.
        Vector3 cameraPositionAdj = Camera.main.transform.position;
        if (Scene.MainMenu == Helpers.CurrentScene) {
            cameraPositionAdj.x = Helpers.CAMPOSX_MAIN_MENU;
        } else if (Scene.LevelSelect == Helpers.CurrentScene) {
            cameraPositionAdj.x = Helpers.CAMPOSX_LEVEL_SELECT;
        }
        Camera.main.transform.position = cameraPositionAdj;

        // Pins the home and page buttons 5 and 4 units in from their corners. On the main menu an
        // extra x offset is passed as well.
        if (!anchorControls) {
            float adjX = 0f;
            if (Scene.MainMenu == Helpers.CurrentScene) {
                adjX = 95.107f;
            }
            Helpers.SetTransformRelativeToCorner(Helpers.GUICorner.CORNER_TOP_LEFT, 5, 4, buttonHome.transform, Camera.main, adjX);
            Helpers.SetTransformRelativeToCorner(Helpers.GUICorner.CORNER_TOP_RIGHT, 5, 4, buttonPageNext.transform, Camera.main, adjX);
            Helpers.SetTransformRelativeToCorner(Helpers.GUICorner.CORNER_TOP_RIGHT, 5, 4, buttonPagePrevious.transform, Camera.main, adjX);
            anchorControls = true;
        }

        // This must run before CreateLevelSelectButtonsAndTotalStarsAcquired below, because the
        // grid numbers its slots from the currentLevelSelectPage chosen here.
        EnableLevelSelectPageNavigation();

        // The automatic restore repeats on every Start until the flag is set. Only the successful
        // Google inventory reply and the successful Amazon purchase-updates reply set it, so a
        // failed query retries on the next Start.
        if (!GlobalSettings.HasAutoRestoreAndroidPurchases()) {
            RestoreAndroidPurchases();
        }

        // On Amazon, item data for the same seven lower-cased SKUs that RestoreAndroidPurchases
        // builds is requested up front; the reply fills the static lists and the freeze pack
        // prices. The restore button is hidden and the bottom row shifts 9 units right.
        if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON) {
            string skuLevelPack1 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 1);
            string skuLevelPack2 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 2);
            string skuLevelPack3 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 3);
            string skuLevelPack4 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 4);

            string[] productIdsLevelPacks = { skuLevelPack1, skuLevelPack2, skuLevelPack3, skuLevelPack4, GlobalSettings.IAPRemoveAdsID.ToLowerInvariant(), GlobalSettings.IAPFreezePack5.ToLowerInvariant(), GlobalSettings.IAPFreezePack20.ToLowerInvariant() };
            AmazonIAP.initiateItemDataRequest(productIdsLevelPacks);

            Helpers.HideItem(mainMenuButtonRestorePurchases.transform);
            bottomRowButtons.transform.position = new Vector3(bottomRowButtons.transform.position.x + 9f, bottomRowButtons.transform.position.y, bottomRowButtons.transform.position.z);
        }

        // When ads are already removed, the button is hidden and the rows are shifted here
        // directly. Going through RemoveAdsDestroyBannerAndAlignPackButtons would do nothing,
        // because its HasRemovedAds guard would skip the work.
        if (!GlobalSettings.HasRemovedAds())
        {
            AdHelper.CreateBanner();
        }
        else
        {
            RemoveAdsButtonAndAlignPacks();
        }

        // Leaves the overlay hidden and showingLoadScreen false, so Update handles input from the
        // first frame.
        HideLoadingScreen();

        // Check if completed the pack with 3 stars and no previous maxed packs, then unlock next pack free
        PackCompletedWithAllStarsUnlockNextPackFree(GlobalSettings.LEVEL_PACK_SELECTED);

        if (!GlobalSettings.HasRemovedAds()) {
            AdHelper.ShowAdLevelSelectMenu();
        }

        // Runs in both scenes. Tapping a pack button later rebuilds the grid for the newly
        // selected pack.
        CreateLevelSelectButtonsAndTotalStarsAcquired();

        if (GlobalSettings.SOUND_ON) {
            mainMenuButtonSoundsToggle.renderer.material = mainMenuButtonSoundsToggleOnMaterial;
        } else {
            mainMenuButtonSoundsToggle.renderer.material = mainMenuButtonSoundsToggleOffMaterial;
        }

        // The pack buttons are painted only after the free-unlock check above, so a pack unlocked
        // there already shows as unlocked.
        RefreshLevelPackButtons();

        LoadLevelPackProgress();
    }
    /// <summary>
    /// Subscribes the handlers for whichever store GlobalSettings.SelectedAndroidStore names, and
    /// calls GoogleIAB.init on every enable. OnDisable removes the same set of handlers chosen by
    /// the same setting, so the setting must not change between the two calls for the handlers to
    /// come off.
    /// </summary>
    private void OnEnable()
    {
        AdHelper.RegisterEventHandlers();
        if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
        {            
            GoogleIAB.init(GlobalSettings.GoogleIABKey);

            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEventGoogle;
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
    /// <summary>
    /// Mirrors OnEnable, so store and ad events stop calling into this component once it is
    /// disabled.
    /// </summary>
    private void OnDisable()
    {
        AdHelper.DeregisterEventHandlers();
        if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
        {
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEventGoogle;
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
    /// Builds seven lower-cased SKUs: the level pack prefix followed by 1 to 4, then the remove-ads
    /// id and the two freeze pack ids. On Google Play the inventory query reports back through
    /// queryInventorySucceededEvent or queryInventoryFailedEvent. The Amazon branch sends no
    /// request here.
    /// </summary>
    private void RestoreAndroidPurchases()
    {
        string skuLevelPack1 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 1);
        string skuLevelPack2 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 2);
        string skuLevelPack3 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 3);
        string skuLevelPack4 = string.Format("{0}{1}", GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), 4);

        // Restores all managed in-app purchases for the current user.
        string[] productIdsLevelPacks = { skuLevelPack1, skuLevelPack2, skuLevelPack3, skuLevelPack4, GlobalSettings.IAPRemoveAdsID.ToLowerInvariant(),
            GlobalSettings.IAPFreezePack5.ToLowerInvariant(), GlobalSettings.IAPFreezePack20.ToLowerInvariant() };
        if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
        {
            GoogleIAB.queryInventory(productIdsLevelPacks);
        }
        else if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
        {
        }
    }

    #region Amazon IAP
    /// <summary>
    /// AvailableItems and UnavailableSkus give read-only access to the static fields, which stay
    /// null until an Amazon item-data reply arrives.
    /// </summary>
    public static List<AmazonItem> AvailableItems
    {
        get { return availableItems; }
    }

    public static List<string> UnavailableSkus
    {
        get { return unavailableSkus; }
    }

    public static string UserId
    {
        get { return userId; }
    }
		
    /// <summary>
    /// A failed item-data request only logs and hides the overlay. The freeze pack prices keep
    /// whatever values they held before.
    /// </summary>
    private void itemDataRequestFailedEvent()
    {
        AmazonIAP.Log("itemDataRequestFailedEvent");
        Debug.Log("itemDataRequestFailedEvent");
        HideLoadingScreen();
    }

    /// <summary>
    /// Stores both lists in the static fields. It then compares each available item's SKU with the
    /// two freeze pack ids, ignoring case, and copies the matching price into GlobalSettings.
    /// </summary>
    private void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
    {
        LevelNavigation.availableItems = availableItems;
        LevelNavigation.unavailableSkus = unavailableSkus;

        AmazonIAP.Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);
        Debug.Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);

        HideLoadingScreen();

        foreach (AmazonItem item in availableItems)
        {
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

    /// <summary>
    /// Amazon purchase failure. A null reason returns right after the overlay is hidden. A reason
    /// containing ALREADY ENTITLED means the store already holds the SKU in purchaseProductId, so
    /// it is granted as if just bought. Any other reason shows the earn-free-pack message rather
    /// than an error.
    /// </summary>
    private void purchaseFailedEvent(string reason)
    {
        AmazonIAP.Log("purchaseFailedEvent: " + reason);
        Debug.Log("purchaseFailedEvent: " + reason);
        HideLoadingScreen();

        if (reason == null) { return; }
        if (reason.ToUpperInvariant().Contains("ALREADY ENTITLED"))
        {
            
            bool unlockedPack = false;

            string sku = purchaseProductId;
            if (sku.ToLowerInvariant().StartsWith(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant()))
            {
                // Strips the prefix and surrounding spaces to leave the pack number; the prefix
                // followed by 3 yields 3 and unlocks pack 3. A remainder that does not parse as an
                // integer unlocks nothing, and unlockedPack stays false.
                string levelPackId = sku.ToLowerInvariant().Replace(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), string.Empty);
                levelPackId = levelPackId.Trim();
                int unlockPackId;
                if (int.TryParse(levelPackId, out unlockPackId))
                {
                    //unlock level pack
                    GlobalSettings.UnlockLevelPack(unlockPackId);
                    unlockedPack = true;
                }
            }
            else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPRemoveAdsID.ToLowerInvariant()))
            {
                unlockedPack = true;
            }

            // Both a level pack and the remove-ads SKU end here: ads are removed and the pack
            // buttons repainted.
            if (unlockedPack)
            {
                RemoveAdsDestroyBannerAndAlignPackButtons();
                RefreshLevelPackButtons();
            }
        }
        else
        {
            EtceteraAndroid.showAlert(string.Empty, GlobalSettings.MSG_EARN_FREE_PACK, "OK");
        }
    }

    /// <summary>
    /// Amazon purchase success. The purchase sound plays only for a level pack whose number parses
    /// or for the remove-ads SKU. Every successful purchase then removes ads and repaints the pack
    /// buttons, whatever the SKU.
    /// </summary>
    private void purchaseSuccessfulEvent(AmazonReceipt receipt)
    {
        AmazonIAP.Log("purchaseSuccessfulEvent: " + receipt);
        HideLoadingScreen();

        string sku = receipt.sku;

        if (sku.ToLowerInvariant().StartsWith(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant()))
        {
            string levelPackId = sku.ToLowerInvariant().Replace(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), string.Empty);
            levelPackId = levelPackId.Trim();
            int unlockPackId;
            if (int.TryParse(levelPackId, out unlockPackId))
            {
                //unlock level pack
                GlobalSettings.UnlockLevelPack(unlockPackId);
                Helpers.PlaySound(soundPurchase.audio);
            }
        }
        else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPRemoveAdsID.ToLowerInvariant()))
        {
            Helpers.PlaySound(soundPurchase.audio);
        }

        RemoveAdsDestroyBannerAndAlignPackButtons();

        RefreshLevelPackButtons();
    }

    /// <summary>
    /// Amazon's list of past purchases. Receipts whose lower-cased SKU appears in revokedSkus are
    /// skipped. A level pack receipt with a numeric suffix unlocks its pack and, like a remove-ads
    /// receipt, marks an update as processed, which removes ads once after the loop.
    /// </summary>
    private void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts)
    {
        AmazonIAP.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
        Debug.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
        HideLoadingScreen();

        bool processedPurchaseUpdate = false;
        foreach (AmazonReceipt receipt in receipts)
        {
            string sku = receipt.sku;

            if (revokedSkus != null && revokedSkus.Contains(sku.ToLowerInvariant())) 
            {
                // This sku cannot be shown in the UI.
            } 
            else if (sku.ToLowerInvariant().StartsWith(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant()))
            {
                string levelPackId = sku.ToLowerInvariant().Replace(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), string.Empty);
                levelPackId = levelPackId.Trim();
                int unlockPackId;
                if (int.TryParse(levelPackId, out unlockPackId))
                {
                    //unlock level pack
                    processedPurchaseUpdate = true;
                    GlobalSettings.UnlockLevelPack(unlockPackId);
                }
            }
            else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPRemoveAdsID.ToLowerInvariant()))
            {
                processedPurchaseUpdate = true;
            }
        }

        if (processedPurchaseUpdate)
        {
            RemoveAdsDestroyBannerAndAlignPackButtons();
        }

        // Repaints on every reply, even when nothing was processed. The auto-restore flag is then
        // set on the first reply, so Start stops repeating the restore.
        RefreshLevelPackButtons();

        if (!GlobalSettings.HasAutoRestoreAndroidPurchases())
        {
            GlobalSettings.DisableAutoRestoreAndroidPurchases();
        }
    }
    #endregion Amazon IAP

    #region Google IAB
    /// <summary>
    /// Google Play inventory reply, used by both the automatic restore in Start and the Restore
    /// Purchases button. Freeze pack prices are read from skus first, then each owned purchase is
    /// replayed.
    /// </summary>
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        HideLoadingScreen();

        foreach (GoogleSkuInfo skuInfo in skus)
        {
            if (skuInfo.productId.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack5.ToLowerInvariant()))
            {
                GlobalSettings.FREEZE_PACK_5_PRICE = skuInfo.price;
            }
            else if (skuInfo.productId.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack20.ToLowerInvariant()))
            {
                GlobalSettings.FREEZE_PACK_20_PRICE = skuInfo.price;
            }
        }

        bool restorePerformed = false;
        foreach (GooglePurchase purchase in purchases)
        {
            string sku = purchase.productId;

            if (sku.ToLowerInvariant().StartsWith(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant()))
            {
                string levelPackId = sku.ToLowerInvariant().Replace(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), string.Empty);
                levelPackId = levelPackId.Trim();
                int unlockPackId;
                if (int.TryParse(levelPackId, out unlockPackId))
                {
                    // Only the Purchased state unlocks the pack and counts as a restore. A level
                    // pack SKU in any other state stays locked.
                    if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                    {
                        restorePerformed = true;

                        ///unlock level pack
                        GlobalSettings.UnlockLevelPack(unlockPackId);
                    }
                }
            }
            else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPRemoveAdsID.ToLowerInvariant()))
            {
                restorePerformed = true;                
            }
            else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack5.ToLowerInvariant()))
            {
                restorePerformed = true;
                // Freeze packs found in the inventory are consumed, which makes them purchasable
                // again on Google Play.
                GoogleIAB.consumeProduct(GlobalSettings.IAPFreezePack5.ToLowerInvariant());
            }
            else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPFreezePack20.ToLowerInvariant()))
            {
                restorePerformed = true;
                GoogleIAB.consumeProduct(GlobalSettings.IAPFreezePack20.ToLowerInvariant());
            }
        }

        // Any restored level pack, remove-ads or freeze pack purchase removes ads.
        if (restorePerformed)
        {
            // get remove ads
            RemoveAdsDestroyBannerAndAlignPackButtons();
        }

        RefreshLevelPackButtons();

        // If the auto-restore flag is still unset, this reply answers Start's automatic restore,
        // so the flag is set and no alert appears. Otherwise the player pressed Restore Purchases
        // and gets a confirmation alert.
        if (!GlobalSettings.HasAutoRestoreAndroidPurchases())
        {
            GlobalSettings.DisableAutoRestoreAndroidPurchases();
        }
        else
        {
            EtceteraAndroid.showAlert("Purchases Restored", "Successful!", "OK");
        }
    }

    /// <summary>
    /// Hides the overlay. A null error, or one containing "iab helper is not set up", shows
    /// nothing; any other error is shown in an alert.
    /// </summary>
    void queryInventoryFailedEvent(string error)
    {
        HideLoadingScreen();
        if (error != null && !error.ToLowerInvariant().Contains("iab helper is not set up"))
        {
            EtceteraAndroid.showAlert("Purchase Get Product Failed", "Error: " + error, "OK");
        }
    }

    /// <summary>
    /// Google Play purchase success. The level pack number is parsed the same way as in the Amazon
    /// handlers, and a successful parse unlocks the pack with a congratulation alert.
    /// </summary>
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        HideLoadingScreen();

        string sku = purchase.productId;

        string signature = purchase.signature;

        int amount = 1;

        double dollars = 0.0;
        // The analytics call records amount 1 and a price of 0.0. Any exception it throws is
        // swallowed, so the unlock below still runs.
        try
        {
            Upsight.trackInAppPurchase(purchase.productId, amount, UpsightAndroidPurchaseResolution.GooglePlay, dollars,  purchase.orderId, purchase.signature);                                    
        }
        catch
        {
        }

        if (sku.ToLowerInvariant().StartsWith(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant()))
        {
            string levelPackId = sku.ToLowerInvariant().Replace(GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant(), string.Empty);
            levelPackId = levelPackId.Trim();
            int unlockPackId;
            if (int.TryParse(levelPackId, out unlockPackId))
            {
                //unlock level pack
                GlobalSettings.UnlockLevelPack(unlockPackId);
                EtceteraAndroid.showAlert("CONGRATULATIONS!", "You've unlocked a new Level Pack!", "OK");
                Helpers.PlaySound(soundPurchase.audio);
            }
        }
        else if (sku.ToLowerInvariant().Equals(GlobalSettings.IAPRemoveAdsID.ToLowerInvariant()))
        {
            // Called here and again just below. The HasRemovedAds guard makes the second call do
            // nothing, so the buttons move only once.
            RemoveAdsDestroyBannerAndAlignPackButtons();
            EtceteraAndroid.showAlert("CONGRATULATIONS!", "You have removed all 3rd party ads.", "OK");
            Helpers.PlaySound(soundPurchase.audio);
        }

        // Every successful purchase reaches this call, so buying a level pack also removes ads.
        RemoveAdsDestroyBannerAndAlignPackButtons();

        RefreshLevelPackButtons();
    }

    /// <summary>
    /// Maps a Google Play failure by a substring of the lower-cased error. Response -1005 shows the
    /// earn-free-pack message. Errors that match neither substring, including a null error, show
    /// "Purchase Failed" followed by the error text.
    /// </summary>
    void purchaseFailedEventGoogle(string error)
    {
        HideLoadingScreen();
        string errorAddon = string.Empty;
        if (error != null && error.ToLowerInvariant().Contains("response: 7")) // item already owned
        {
            errorAddon = ". Select Restore Purchases option in main menu.";
        }
        else if (error != null && error.ToLowerInvariant().Contains("response: -1005")) // user cancelled purchase dialog
        {
            EtceteraAndroid.showAlert(string.Empty, GlobalSettings.MSG_EARN_FREE_PACK, "OK");
        }
        else
        {
            EtceteraAndroid.showAlert("Purchase Failed", "Error: " + error + errorAddon, "OK");
        }
    }
    #endregion Google IAB

    /// <summary>
    /// Repaints the five pack buttons as locked or unlocked. It runs after every event that may
    /// unlock a pack.
    /// </summary>
    private void RefreshLevelPackButtons()
    {
        SetLevelPackLockedStyle(GlobalSettings.LEVEL_PACK_0, mainMenuButtonLevelPack0);
        SetLevelPackLockedStyle(GlobalSettings.LEVEL_PACK_1, mainMenuButtonLevelPack1);
        SetLevelPackLockedStyle(GlobalSettings.LEVEL_PACK_2, mainMenuButtonLevelPack2);
        SetLevelPackLockedStyle(GlobalSettings.LEVEL_PACK_3, mainMenuButtonLevelPack3);
        SetLevelPackLockedStyle(GlobalSettings.MULTIBALL_LEVEL_PACK_0, mainMenuMultiballLevelPack0);
    }

    /// <summary>
    /// Each pack's text reads completed/total, where completed is the highest unlocked level minus
    /// 1. A highest unlocked level of 6 in a 40-level pack reads 5/40, and a finished pack at 41
    /// reads 40/40.
    /// </summary>
    private void LoadLevelPackProgress()
    {
        mainMenuButtonLevelPack0ProgressText.GetComponent<TextMesh>().text = string.Format("{0}/{1}", GlobalSettings.MaxLevelUnlockedByPackId(GlobalSettings.LEVEL_PACK_0) - 1, GlobalSettings.SelectedLevelPackTotalLevels(GlobalSettings.LEVEL_PACK_0));
        mainMenuButtonLevelPack1ProgressText.GetComponent<TextMesh>().text = string.Format("{0}/{1}", GlobalSettings.MaxLevelUnlockedByPackId(GlobalSettings.LEVEL_PACK_1) - 1, GlobalSettings.SelectedLevelPackTotalLevels(GlobalSettings.LEVEL_PACK_1));
        mainMenuButtonLevelPack2ProgressText.GetComponent<TextMesh>().text = string.Format("{0}/{1}", GlobalSettings.MaxLevelUnlockedByPackId(GlobalSettings.LEVEL_PACK_2) - 1, GlobalSettings.SelectedLevelPackTotalLevels(GlobalSettings.LEVEL_PACK_2));
        mainMenuButtonLevelPack3ProgressText.GetComponent<TextMesh>().text = string.Format("{0}/{1}", GlobalSettings.MaxLevelUnlockedByPackId(GlobalSettings.LEVEL_PACK_3) - 1, GlobalSettings.SelectedLevelPackTotalLevels(GlobalSettings.LEVEL_PACK_3));
        mainMenuMultiballLevelPack0ProgressText.GetComponent<TextMesh>().text = string.Format("{0}/{1}", GlobalSettings.MaxLevelUnlockedByPackId(GlobalSettings.MULTIBALL_LEVEL_PACK_0) - 1, GlobalSettings.SelectedLevelPackTotalLevels(GlobalSettings.MULTIBALL_LEVEL_PACK_0));
    }

    // Update is called once per frame
    void Update()
    {
        // The cold-start ad check and the back-button check run every frame, even while the
        // overlay blocks all other input.
        AdHelper.ShowColdStartAdCheck();

        CheckAndroidBackButton();
        // The timers are created here, before any tap handling below schedules button resets or
        // delayed navigation on them.
        if (delayActionResetButtonPress == null) // init
        {
            delayActionResetButtonPress = new DelayTimerAction(0.1f);
        }
        if (delayActionTimer == null) // init
        {
            delayActionTimer = new DelayTimerAction(0.1f);
        }
        delayActionResetButtonPress.UpdateDelayTimer(Time.deltaTime);
        delayActionTimer.UpdateDelayTimer(Time.deltaTime);
        
        // While the overlay is up, only the timeout runs. After more than loadMaxDelay seconds the
        // overlay is hidden and a localized timeout alert shown, and the return skips every check
        // below.
        if (showingLoadScreen)
        {
            loadTimer += Time.deltaTime;
            if (loadTimer > loadMaxDelay)
            {
                loadTimer = 0f;
                HideLoadingScreen();
                EtceteraAndroid.showAlert(LangHelper.GetLocalText("ConnectionTimedOut"), LangHelper.GetLocalText("ConnectionTimedOutMsg"), "OK");
            }
            return;
        }

        // Menu buttons are checked before level buttons in the same frame.
        CheckMenuButtons();

        if (Input.GetButtonDown("Fire1"))
        {
            // A tap on an unlocked level button resets the in-game death count and loads gameplay.
            // PLAYER_LEVEL_CURRENT has already been set by the hit check.
            if (CheckLevelSelectButtonHit())
            {
                GlobalSettings.INGAME_DEATH_COUNT = 0;
                Helpers.NavigateTo(Scene.GamePlay);
            }
        }

        // Press and release start and stop swipe tracking. UpdateDragMove then acts on the current
        // pointer position every frame.
        if (Input.GetMouseButtonDown(0))
        {
            StartDragMove();
        }

        if (Input.GetMouseButtonUp(0))
        {
            EndDragMove();
        }

        UpdateDragMove();
    }

    /// <summary>
    /// Removes ads, destroys the banner and shifts the buttons only while ads are not yet removed.
    /// Once GlobalSettings.RemoveAds has run, later calls do nothing.
    /// </summary>
    private void RemoveAdsDestroyBannerAndAlignPackButtons() {
        if (!GlobalSettings.HasRemovedAds()) {
            GlobalSettings.RemoveAds();
            AdHelper.DestroyBanner();
            RemoveAdsButtonAndAlignPacks();
        }
    }

    /// <summary>
    /// Moves the pack buttons down 4 units and the bottom row down 7 units from wherever they
    /// currently are, so every call shifts them again. In the callers shown, it runs at most once
    /// per scene load.
    /// </summary>
    private void RemoveAdsButtonAndAlignPacks()
    {
        Helpers.HideItem(mainMenuButtonRemoveAds.transform);
        levelPackButtons.transform.position = new Vector3(levelPackButtons.transform.position.x, levelPackButtons.transform.position.y - 4f, levelPackButtons.transform.position.z);
        bottomRowButtons.transform.position = new Vector3(bottomRowButtons.transform.position.x, bottomRowButtons.transform.position.y - 7f, bottomRowButtons.transform.position.z);
    }

    /// <summary>
    /// Escape, which Unity reports for the Android back button, goes from level select to the main
    /// menu and quits from any other scene.
    /// </summary>
    private void CheckAndroidBackButton() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (Scene.LevelSelect == Helpers.CurrentScene) {
                Helpers.NavigateTo(Scene.MainMenu);
            } else {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Resets the page controls for the selected pack. All four controls are hidden first. A pack
    /// with more than LEVELS_PER_PAGE levels then gets both indicators and opens on the page
    /// holding PLAYER_LEVEL_MAX, with Previous shown on page 2 and Next on page 1. Smaller packs
    /// always use page 1.
    /// </summary>
    private void EnableLevelSelectPageNavigation() {
        dragging = false;

        Helpers.HideItem(buttonPageIndicator1.transform);
        Helpers.HideItem(buttonPageIndicator2.transform);
        Helpers.HideItem(buttonPageNext.transform);
        Helpers.HideItem(buttonPagePrevious.transform);
        if (GlobalSettings.SelectedLevelPackTotalLevels() > GlobalSettings.LEVELS_PER_PAGE) {
            Helpers.ShowItem(buttonPageIndicator1.transform);
            Helpers.ShowItem(buttonPageIndicator2.transform);
            // With 20 levels per page, a max of 25 gives 24 / 20 floored to 1, plus 1, which is
            // page 2. A max of 41 in a finished 40-level pack gives page 3, and the step below
            // brings it back to page 2.
            currentLevelSelectPage = Mathf.FloorToInt((GlobalSettings.PLAYER_LEVEL_MAX - 1) / GlobalSettings.LEVELS_PER_PAGE) + 1;                
            if (GlobalSettings.PLAYER_LEVEL_MAX > GlobalSettings.SelectedLevelPackTotalLevels()) {
                currentLevelSelectPage -= 1;
            }
            if (currentLevelSelectPage > 1) {
                Helpers.ShowItem(buttonPagePrevious.transform);
                buttonPageIndicator1.renderer.sharedMaterial = pageIndicatorOffMaterial;
                buttonPageIndicator2.renderer.sharedMaterial = pageIndicatorOnMaterial;
            } else {
                Helpers.ShowItem(buttonPageNext.transform);
                buttonPageIndicator1.renderer.sharedMaterial = pageIndicatorOnMaterial;
                buttonPageIndicator2.renderer.sharedMaterial = pageIndicatorOffMaterial;
            }
        } else {
            currentLevelSelectPage = 1;
        }
    }

    /// <summary>
    /// Maps a 1-based slot on the current page to a level number. With 20 per page, slot 3 on page
    /// 2 is 3 + 20 = 23.
    /// </summary>
    private int SelectedPageLevelNumber(int levelNumber) {
        return levelNumber + (currentLevelSelectPage - 1) * GlobalSettings.LEVELS_PER_PAGE;
    }

    /// <summary>
    /// Fills the pack title, the star count and the level grid for the selected pack. The first
    /// call clones the three templates into a grid 4 wide and 5 high. Later calls, where createOnce
    /// is true, reuse the clones and only update each slot's material, number and stars.
    /// </summary>
    private void CreateLevelSelectButtonsAndTotalStarsAcquired() { 
        levelNavigationTitleText.GetComponent<TextMesh>().text = GlobalSettings.SelectedLevelPackName();
        int starsAcquired = PlayerScore.TotalStarsAcquiredByPlayer(GlobalSettings.LEVEL_PACK_SELECTED);
        // Each level gives at most 3 stars, so a 40-level pack shows its count out of 120.
        int maxStars = GlobalSettings.SelectedLevelPackTotalLevels() * 3;
        starsAcquiredCountText.GetComponent<TextMesh>().text = string.Format("{0} / {1}", starsAcquired, maxStars);

        bool createOnce = false;
        int levelButtonRowCount = 4;
        int levelButtonColCount = 5;
        float levelButtonPosX = 12.5f;
        float levelButtonPosY = 13.2f;

        if (levelSelectButtons == null) { // initialize
            levelSelectButtons = new Transform[GlobalSettings.LEVELS_PER_PAGE];
            levelSelectButtonTexts = new Transform[GlobalSettings.LEVELS_PER_PAGE];
            starsRating = new Transform[GlobalSettings.LEVELS_PER_PAGE];
            // Read from the template before any clone exists, so unlocked buttons can go back to
            // the template's own material.
            levelMaterial = levelMaster.renderer.material;
            levelStars0Material = levelStarsMaster.renderer.material;
        } else {
            createOnce = true;
        }
        int levelButtonIndex = 0;

        if (!createOnce) {
            Helpers.ShowItem(levelMaster);
            Helpers.ShowItem(levelStarsMaster);
        }

        Vector3 levelMasterXYZ = levelMaster.position;
        Vector3 levelStarsMasterXYZ = levelStarsMaster.position;
        // The slot index runs c * 4 + r. Each step in r moves 12.5 to the right and each step in c
        // moves 13.2 down, so slot 5 (c 1, r 1) sits 12.5 right of and 13.2 below the template.
        for (int c = 0; c < levelButtonColCount; c++) {
            for (int r = 0; r < levelButtonRowCount; r++) {
                Vector3 vertPos;
                if (!createOnce) {
                    vertPos = new Vector3(levelMasterXYZ.x + r * levelButtonPosX, levelMasterXYZ.y - c * levelButtonPosY, levelMasterXYZ.z);
                    levelSelectButtons[levelButtonIndex] = (Transform)Instantiate(levelMaster, vertPos, levelMaster.rotation);

                    // The number text uses the button's x and y but keeps the depth of its own
                    // template.
                    vertPos.z = levelNumberMaster.position.z;
                    levelSelectButtonTexts[levelButtonIndex] = (Transform)Instantiate(levelNumberMaster, vertPos, levelNumberMaster.rotation);                        
                }

                int levelNumber = SelectedPageLevelNumber(levelButtonIndex + 1);
                // Levels above PLAYER_LEVEL_MAX get the padlock material and an empty number.
                if (levelNumber > GlobalSettings.PLAYER_LEVEL_MAX) { // lock level buttons                    
                    levelSelectButtons[levelButtonIndex].transform.renderer.sharedMaterial = padlockLevelMaterial;
                    levelSelectButtonTexts[levelButtonIndex].GetComponent<TextMesh>().text = string.Empty;
                } else {
                    levelSelectButtons[levelButtonIndex].transform.renderer.sharedMaterial = levelMaterial;
                    levelSelectButtonTexts[levelButtonIndex].GetComponent<TextMesh>().text = levelNumber.ToString();
                }

                if (!createOnce) {
                    Vector3 starPos = new Vector3(levelStarsMasterXYZ.x + r * levelButtonPosX, levelStarsMasterXYZ.y - c * levelButtonPosY, levelStarsMasterXYZ.z);
                    starsRating[levelButtonIndex] = (Transform)Instantiate(levelStarsMaster, starPos, levelStarsMaster.rotation);
                }

                // Scores are looked up for locked slots too. Stars start cleared and change only
                // for ratings 1, 2 or 3, so a missing score or any other rating leaves them
                // cleared.
                Score playerScore = PlayerScore.GetScore(GlobalSettings.LEVEL_PACK_SELECTED, levelNumber);
                starsRating[levelButtonIndex].renderer.sharedMaterial = levelStarsClearMaterial;
                if (playerScore != null) {
                    if (playerScore.StarRating == 1) {
                        starsRating[levelButtonIndex].renderer.sharedMaterial = levelStars1Material;
                    } else if (playerScore.StarRating == 2) {
                        starsRating[levelButtonIndex].renderer.sharedMaterial = levelStars2Material;
                    } else if (playerScore.StarRating == 3) {
                        starsRating[levelButtonIndex].renderer.sharedMaterial = levelStars3Material;
                    }
                }

                levelButtonIndex += 1;
            }
        }

        // The templates are hidden once, after the first build has cloned them.
        if (!createOnce) {
            Helpers.HideItem(levelMaster);
            Helpers.HideItem(levelStarsMaster);
            Helpers.HideItem(levelNumberMaster);
        }
    }
		
    /// <summary>
    /// Scans the slots in index order and stops at the first hit. An unlocked level gets the
    /// pressed material, becomes PLAYER_LEVEL_CURRENT and returns true, so Update loads gameplay. A
    /// hit on a locked level returns false at once. It indexes levelSelectButtons, so the grid must
    /// already be built by Start.
    /// </summary>
    private bool CheckLevelSelectButtonHit() {
        int maxLevelNumber = GlobalSettings.LEVELS_PER_PAGE; // the number of level buttons on screen
        for (int levelButtonIndex = 0; levelButtonIndex < maxLevelNumber; levelButtonIndex++) {
            if (Helpers.CheckButtonHit(levelSelectButtons[levelButtonIndex])) {
                int levelNumber = SelectedPageLevelNumber(levelButtonIndex + 1);
                if (levelNumber <= GlobalSettings.PLAYER_LEVEL_MAX) {
                    ButtonClickSwapMaterial(levelSelectButtons[levelButtonIndex].gameObject, levelButtonPressedMaterial);
                    GlobalSettings.PLAYER_LEVEL_CURRENT = levelNumber;
                    return true;
                }
                else {
                    return false;
                }
            }
        }
        return false;
    }
		
    /// <summary>
    /// Handles one button per press, in the order of the else-if chain, so overlapping buttons
    /// resolve to whichever is listed first. The page buttons and indicators set the page directly
    /// to 1 or 2 and rebuild the grid.
    /// </summary>
    private void CheckMenuButtons() {
        if (Input.GetMouseButtonDown(0)) {
            if (Helpers.CheckButtonHit(buttonHome.transform)) {
                ButtonClick(buttonHome);
                Helpers.NavigateTo(Scene.MainMenu);
            } else if (Helpers.CheckButtonHit(buttonPageNext.transform) || Helpers.CheckButtonHit(buttonPageIndicator2.transform)) {
                ButtonClick(buttonPageNext);
                currentLevelSelectPage = 2;
                Helpers.HideItem(buttonPageNext.transform);
                Helpers.ShowItem(buttonPagePrevious.transform);
                buttonPageIndicator1.renderer.sharedMaterial = pageIndicatorOffMaterial;
                buttonPageIndicator2.renderer.sharedMaterial = pageIndicatorOnMaterial;
                CreateLevelSelectButtonsAndTotalStarsAcquired();
            } else if (Helpers.CheckButtonHit(buttonPagePrevious.transform) || Helpers.CheckButtonHit(buttonPageIndicator1.transform)) {
                ButtonClick(buttonPagePrevious);
                currentLevelSelectPage = 1;
                Helpers.HideItem(buttonPagePrevious.transform);
                Helpers.ShowItem(buttonPageNext.transform);
                buttonPageIndicator1.renderer.sharedMaterial = pageIndicatorOnMaterial;
                buttonPageIndicator2.renderer.sharedMaterial = pageIndicatorOffMaterial;
                CreateLevelSelectButtonsAndTotalStarsAcquired();
            } else if (Helpers.CheckButtonHit(mainMenuButtonSoundsToggle.transform)) {
                // Flips the global sound flag, swaps the toggle material to match it, then plays
                // the click sound.
                GlobalSettings.SOUND_ON = !GlobalSettings.SOUND_ON;
                if (GlobalSettings.SOUND_ON) {
                    mainMenuButtonSoundsToggle.renderer.material = mainMenuButtonSoundsToggleOnMaterial;
                } else {
                    mainMenuButtonSoundsToggle.renderer.material = mainMenuButtonSoundsToggleOffMaterial;
                }                
                Helpers.PlaySound(soundButtonClick.audio);
            } else if (Helpers.CheckButtonHit(mainMenuButtonRestorePurchases.transform)) {
                // Both purchase buttons require an internet connection. The overlay goes up before
                // the request, so Update blocks taps until a store callback or the timeout hides
                // it. On Amazon, ShowLoadingScreen shows nothing and RestoreAndroidPurchases sends
                // no request.
                if (!Helpers.HasInternetConnection())
                {
                    EtceteraAndroid.showAlert("Internet Required", "Internet connection required to restore purchases.", "OK");
                }
                else
                {
                    // button material puch and timer to revert back to released state                
                    ButtonClickSwapMaterial(mainMenuButtonRestorePurchases, mainMenuButtonRestorePurchasesPressedMaterial, mainMenuButtonRestorePurchasesMaterial);
                    // Show loading screen
                    ShowLoadingScreen();
                    RestoreAndroidPurchases();
                }
            } else if (Helpers.CheckButtonHit(mainMenuButtonRemoveAds.transform)) {
                if (!Helpers.HasInternetConnection())
                {
                    EtceteraAndroid.showAlert("Internet Required", "Internet connection required to remove ads.", "OK");
                }
                else
                {
                    // button material puch and timer to revert back to released state                
                    ButtonClickSwapMaterial(mainMenuButtonRemoveAds, mainMenuButtonRemoveAdsPressedMaterial, mainMenuButtonRemoveAdsMaterial);
                    // Show loading screen
                    ShowLoadingScreen();

                    // Stored before the request, so the Amazon failure handler knows which SKU an
                    // ALREADY ENTITLED reply refers to.
                    purchaseProductId = GlobalSettings.IAPRemoveAdsID.ToLowerInvariant();
                    if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
                    {
                        GoogleIAB.purchaseProduct(purchaseProductId);
                    }
                    else if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
                    {
                        AmazonIAP.initiatePurchaseRequest(purchaseProductId);
                    }
                }                
            } else if (Helpers.CheckButtonHit(mainMenuButtonLevelPack0.transform)) {
                // Pack 0 has no lock check and always opens. Its navigation to level select waits
                // 0.1 s on delayActionTimer, like the other packs.
                ButtonClick(mainMenuButtonLevelPack0);
                GlobalSettings.LEVEL_PACK_SELECTED = GlobalSettings.LEVEL_PACK_0;
                EnableLevelSelectPageNavigation();
                CreateLevelSelectButtonsAndTotalStarsAcquired();
                delayActionTimer.RunActionWithDelay(() => Helpers.NavigateTo(Scene.LevelSelect), 0.1f);
            } else if (Helpers.CheckButtonHit(mainMenuButtonLevelPack1.transform)) {
                ButtonClick(mainMenuButtonLevelPack1);
                // An unlocked pack becomes the selected pack, and the page state and grid are
                // rebuilt before the delayed scene change. A locked pack goes to
                // ShowPurchaseWindow instead.
                if (!GlobalSettings.LevelPackLocked(GlobalSettings.LEVEL_PACK_1)) {
                    GlobalSettings.LEVEL_PACK_SELECTED = GlobalSettings.LEVEL_PACK_1;
                    GlobalSettings.SetAccessedLevelPack(GlobalSettings.LEVEL_PACK_1);
                    EnableLevelSelectPageNavigation();
                    CreateLevelSelectButtonsAndTotalStarsAcquired();
                    delayActionTimer.RunActionWithDelay(() => Helpers.NavigateTo(Scene.LevelSelect), 0.1f);
                }
                else
                {
                    ShowPurchaseWindow(GlobalSettings.LEVEL_PACK_1);
                }
            } else if (Helpers.CheckButtonHit(mainMenuButtonLevelPack2.transform)) {
                ButtonClick(mainMenuButtonLevelPack2);

                if (!GlobalSettings.LevelPackLocked(GlobalSettings.LEVEL_PACK_2)) {
                    GlobalSettings.LEVEL_PACK_SELECTED = GlobalSettings.LEVEL_PACK_2;
                    GlobalSettings.SetAccessedLevelPack(GlobalSettings.LEVEL_PACK_2);
                    EnableLevelSelectPageNavigation();
                    CreateLevelSelectButtonsAndTotalStarsAcquired();
                    delayActionTimer.RunActionWithDelay(() => Helpers.NavigateTo(Scene.LevelSelect), 0.1f);
                }
                else
                {
                    ShowPurchaseWindow(GlobalSettings.LEVEL_PACK_2);                    
                }
            } else if (Helpers.CheckButtonHit(mainMenuButtonLevelPack3.transform)) {
                ButtonClick(mainMenuButtonLevelPack3);

                if (!GlobalSettings.LevelPackLocked(GlobalSettings.LEVEL_PACK_3)) {
                    GlobalSettings.LEVEL_PACK_SELECTED = GlobalSettings.LEVEL_PACK_3;
                    GlobalSettings.SetAccessedLevelPack(GlobalSettings.LEVEL_PACK_3);
                    EnableLevelSelectPageNavigation();
                    CreateLevelSelectButtonsAndTotalStarsAcquired();
                    delayActionTimer.RunActionWithDelay(() => Helpers.NavigateTo(Scene.LevelSelect), 0.1f);
                } else {
                    ShowPurchaseWindow(GlobalSettings.LEVEL_PACK_3);
                }
            } else if (Helpers.CheckButtonHit(mainMenuMultiballLevelPack0.transform)) {
                ButtonClick(mainMenuMultiballLevelPack0);

                if (!GlobalSettings.LevelPackLocked(GlobalSettings.MULTIBALL_LEVEL_PACK_0)) {
                    GlobalSettings.LEVEL_PACK_SELECTED = GlobalSettings.MULTIBALL_LEVEL_PACK_0;
                    GlobalSettings.SetAccessedLevelPack(GlobalSettings.MULTIBALL_LEVEL_PACK_0);
                    EnableLevelSelectPageNavigation();
                    CreateLevelSelectButtonsAndTotalStarsAcquired();
                    delayActionTimer.RunActionWithDelay(() => Helpers.NavigateTo(Scene.LevelSelect), 0.1f);
                } else {
                    ShowPurchaseWindow(GlobalSettings.MULTIBALL_LEVEL_PACK_0);
                }
            }        
        }
    }

    /// <summary>
    /// On Amazon the overlay is never shown, so taps keep working and no timeout runs while Amazon
    /// requests are pending.
    /// </summary>
    private void ShowLoadingScreen()
    {
        if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
        {
            return;
        }
        showingLoadScreen = true;
        Helpers.ShowItem(loadingScreen);
    }

    /// <summary>
    /// Called by every store callback, on success and on failure, and by the timeout. Clearing
    /// showingLoadScreen lets Update handle input again.
    /// </summary>
    private void HideLoadingScreen()
    {
        showingLoadScreen = false;
        Helpers.HideItem(loadingScreen);
    }

    // Returns true if the next pack was unlocked for free, false otherwise
    private bool PackCompletedWithAllStarsUnlockNextPackFree(int levelPackIdToCheck)
    {
        // Ids at or past LEVEL_PACK_LAST_PACK_ID have no next pack and return false.
        if (levelPackIdToCheck >= GlobalSettings.LEVEL_PACK_LAST_PACK_ID) { return false; }

        int levelPackId = levelPackIdToCheck + 1;
        // An already-unlocked next pack returns false, so the reward and its alert come only once
        // per pack.
        if (!GlobalSettings.LevelPackLocked(levelPackId))
        {
            return false;
        }

        int starAcquired = PlayerScore.TotalStarsAcquiredByPlayer(levelPackIdToCheck);
        int maxStars = GlobalSettings.SelectedLevelPackTotalLevels(levelPackIdToCheck) * 3;
        // Every level must have 3 stars; a 40-level pack needs all 120.
        if (starAcquired < maxStars) {
            return false;
        }

        // Unlocks the next pack, plays the purchase sound, repaints the buttons, logs an analytics
        // event with the unlocked id, and shows a localized alert naming the pack.
        GlobalSettings.UnlockLevelPack(levelPackId);
        Helpers.PlaySound(soundPurchase.audio);

        RefreshLevelPackButtons();

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("levelPackIdUnlocked", levelPackId.ToString());
        FlurryHelper.logEventWithParameters(GlobalSettings.FLURRY_EVENT_UNLOCKED_PACK_WITH_PERFECT_STARS, eventParams, false);

        EtceteraAndroid.showAlert(LangHelper.GetLocalText("Congrats"),
            string.Format(LangHelper.GetLocalText("PerfectStarsMsg"), GlobalSettings.LevelPackName(levelPackId)),
            "OK");

        return true;
    }

    private void ShowPurchaseWindow(int levelPackId)
    {
        // Treats levelPackId - 1 as the previous pack. If that pack was finished with all stars,
        // this pack unlocks for free and no purchase starts.
        int checkCompleteLevelPackId = levelPackId - 1;
        // Check if completed the previous pack with 3 stars, then unlock next pack free
        bool packCompletedWithStars = PackCompletedWithAllStarsUnlockNextPackFree(checkCompleteLevelPackId);
        if (packCompletedWithStars)
        {            
            return;
        }

        // No Internet Connection
        if (!Helpers.HasInternetConnection())
        {
            EtceteraAndroid.showAlert("No Internet Connection", "Internet connection required to purchase items", "OK");
            return;
        }

        // The SKU is the lower-cased prefix followed by the pack id; the result arrives later
        // through the store callbacks.
        purchaseProductId = GlobalSettings.IAPLevelPackIDPrefix.ToLowerInvariant() + levelPackId;

        //Purchase Level Pack
        ShowLoadingScreen();
        if (GlobalSettings.SelectedAndroidStore == AndroidStore.GOOGLE_PLAY)
        {
            GoogleIAB.purchaseProduct(purchaseProductId);
        }
        else if (GlobalSettings.SelectedAndroidStore == AndroidStore.AMAZON)
        {
            AmazonIAP.initiatePurchaseRequest(purchaseProductId);
        }
    }

    /// <summary>
    /// Plays the click and tints the button; this form always schedules the tint reset.
    /// </summary>
    private void ButtonClick(GameObject button)
    {
        ButtonClick(button, true);
    }

    /// <summary>
    /// Tints the button's own renderer.material. With resetColor set, the released color comes back
    /// through delayActionResetButtonPress, which Update must already have created.
    /// </summary>
    private void ButtonClick(GameObject button, bool resetColor)
    {
        Helpers.PlaySound(soundButtonClick.audio);
        button.renderer.material.color = GlobalSettings.BUTTON_PRESSED_COLOR;

        if (!resetColor)
        {
            return;
        }

        delayActionResetButtonPress.RunAction(() => {
            button.renderer.material.color = GlobalSettings.BUTTON_RELEASED_COLOR;
        });
    }

    /// <summary>
    /// Chooses the material from LevelPackLocked alone. A pack that is locked but free to earn
    /// looks the same as any other locked pack.
    /// </summary>
    private void SetLevelPackLockedStyle(int levelPackId, GameObject button)
    {
        if (GlobalSettings.LevelPackLocked(levelPackId))
        {
            button.renderer.material = menuButtonLockedMaterial;
        }
        else
        {
            button.renderer.material = menuButtonMaterial;
        }
    }

    /// <summary>
    /// Swaps in the material with no swap back. It is used on level buttons just before the
    /// gameplay scene loads.
    /// </summary>
    private void ButtonClickSwapMaterial(GameObject button, Material material)
    {
        Helpers.PlaySound(soundButtonClick.audio);
        button.renderer.material = material;
    }

    /// <summary>
    /// When swapBackMaterial is not null, the original material returns through
    /// delayActionResetButtonPress; when it is null, the pressed material stays.
    /// </summary>
    private void ButtonClickSwapMaterial(GameObject button, Material material, Material swapBackMaterial)
    {
        Helpers.PlaySound(soundButtonClick.audio);
        button.renderer.material = material;

        if (swapBackMaterial != null)
        {
            delayActionResetButtonPress.RunAction(() => {
                button.renderer.material = swapBackMaterial;
            });
        }
    }

    /// <summary>
    /// A swipe starts only on level select and only for packs with more than one page. It records
    /// the press position in world space.
    /// </summary>
    private void StartDragMove() {
        if (Scene.LevelSelect == Helpers.CurrentScene) {
            if (GlobalSettings.SelectedLevelPackTotalLevels() > GlobalSettings.LEVELS_PER_PAGE) {
                Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                startDragPos = mouseWorldPoint;
                dragging = true;
            }
        }
    }

    private void EndDragMove() {
        dragging = false;
    }

    /// <summary>
    /// Runs every frame while dragging. A move no farther than dragMoveThreshold from the start is
    /// ignored. Beyond that, a mostly horizontal move ends the drag and switches the page at most
    /// once, so one swipe changes at most one page. A mostly vertical move keeps the drag alive and
    /// does nothing.
    /// </summary>
    private void UpdateDragMove() {
        if (!dragging) {
            return;
        }

        Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (startDragPos.x == mouseWorldPoint.x && startDragPos.y == mouseWorldPoint.y) {
            // Did not drag, nothing happend
            return;
        }

        float distance = Mathf.Abs(Vector3.Distance(startDragPos, mouseWorldPoint));

        if (distance <= dragMoveThreshold) {
            // No major distance dragged
            return;
        }

        float deltaX = Mathf.Abs(startDragPos.x - mouseWorldPoint.x);
        float deltaY = Mathf.Abs(startDragPos.y - mouseWorldPoint.y);
        // Ties count as vertical, because deltaX must be strictly greater than deltaY. For
        // example, starting at (0,0) and now at (-4,1), the distance of about 4.12 exceeds 3.2 and
        // 4 exceeds 1, so it is a left drag that takes page 2 back to page 1.
        if (deltaX > deltaY) {
            //horizontal            
            if (mouseWorldPoint.x < startDragPos.x) {                
                //dragging to left
                EndDragMove();
                if (currentLevelSelectPage == 2) {
                    currentLevelSelectPage = 1;
                    Helpers.HideItem(buttonPagePrevious.transform);
                    Helpers.ShowItem(buttonPageNext.transform);
                    buttonPageIndicator1.renderer.sharedMaterial = pageIndicatorOnMaterial;
                    buttonPageIndicator2.renderer.sharedMaterial = pageIndicatorOffMaterial;
                    CreateLevelSelectButtonsAndTotalStarsAcquired();
                }
            } else {                
                //dragging to right
                EndDragMove();
                // A right drag on page 1 shows page 2. A right drag on page 2, or a left drag on
                // page 1, ends the drag with no change.
                if (currentLevelSelectPage == 1) {
                    currentLevelSelectPage = 2;
                    Helpers.HideItem(buttonPageNext.transform);
                    Helpers.ShowItem(buttonPagePrevious.transform);
                    buttonPageIndicator1.renderer.sharedMaterial = pageIndicatorOffMaterial;
                    buttonPageIndicator2.renderer.sharedMaterial = pageIndicatorOnMaterial;
                    CreateLevelSelectButtonsAndTotalStarsAcquired();
                }
            }
        }
    }
}
