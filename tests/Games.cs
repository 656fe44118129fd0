/*
 * Plays the game end to end through Host, giving text commands (tap, drag, wait, hold, back, rate,
 * ok) in order through Play. Each test starts a new player: ToMenu or ToFirstLevel call
 * Fresh.Player, then Host.Start. Afterwards a test checks what is shown by object name, the text
 * and material names on those objects, the saved scores and GlobalSettings statics, and what was
 * printed to the console. The PlayerPrefs file, environment settings and game statics are shared
 * by the whole process, so every test resets them before it starts and none may run in parallel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game, played through the host's scene builders and typed commands.
/// </summary>
public class Games
{
	// Pack 0 level 1 is solved in these seven moves: the ball then runs south, turns east and finishes.
	static readonly string[] level1Solution =
	{
		"drag 12.5 -25 west", "drag 25 -37.5 west", "drag 12.5 -37.5 north", "drag 25 -25 south",
		"drag 12.5 -25 east", "drag 12.5 -12.5 south", "drag 12.5 -25 south"
	};

	/// <summary>
	/// Commands run one after another, so each command sees the state the previous ones left.
	/// </summary>
	internal static void Play(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Run(command);
		}
	}

	internal static bool Shown(string name)
	{
		return Host.Find(name) != null;
	}

	internal static string Text(string name)
	{
		return Host.Find(name).GetComponent<TextMesh>().text;
	}

	internal static string MaterialOf(string name)
	{
		return Host.Find(name).renderer.sharedMaterial.name;
	}

	/// <summary>
	/// Looks through every engine object rather than using Host.Find, so duplicates such as the 20
	/// level buttons all come back, in the engine's list order. Objects at x of -200 or less are
	/// left out.
	/// </summary>
	internal static GameObject[] Objects(string name)
	{
		return Engine.Objects.Where(o => o.name == name && o.transform.position.x > -200f).ToArray();
	}

	/// <summary>
	/// arrange runs after Fresh.Player's reset, which would otherwise undo it, and before
	/// Host.Start, so that prefs and statics it sets are in place when the game starts. The 3.1 s
	/// wait gets past the splash: in StartShowsTheSplashStartsTheServicesThenTheMenu the splash is
	/// still up at 2.9 s and gone 0.2 s later.
	/// </summary>
	internal static void ToMenu(System.Action arrange = null)
	{
		Fresh.Player();
		if (arrange != null)
		{
			arrange();
		}
		Host.Start();
		Play("wait 3.1");
	}

	/// <summary>
	/// From the menu, through pack 0's level page, into level n.
	/// </summary>
	static void TapLevel(int n)
	{
		Play("tap mainMenuButtonLevelPack0", "wait 0.5");
		// Takes the nth button in the engine's object order. For example, n = 4 takes index 3.
		Vector3 button = Objects("levelMaster(Clone)")[n - 1].transform.position;
		// Invariant culture writes coordinates such as 12.5 with a dot whatever the machine's
		// culture, so the command text stays the same everywhere.
		Play(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", button.x, button.y), "wait 0.5");
	}

	/// <summary>
	/// A new player's first game: pack 0 level 1, with the how-to-play tip closed.
	/// </summary>
	internal static void ToFirstLevel()
	{
		ToMenu();
		// Tapping levelMaster(Clone) by name hits the first such button, which is level 1. The tap
		// at 100 100 closes the how-to-play tip that a new player's first game opens.
		Play("tap mainMenuButtonLevelPack0", "wait 0.5", "tap levelMaster(Clone)", "wait 0.5", "tap 100 100");
	}

	internal static Vector3 Ball()
	{
		return Host.Find("ball2(Clone)").transform.position;
	}

	[Fact]
	public void StartShowsTheSplashStartsTheServicesThenTheMenu()
	{
		Fresh.Player();
		string printed = Fresh.Printed(() => { Host.Start(); Play("wait 2.9"); });

		Assert.True(Shown("fendaRoSplash"));
		Assert.Contains("Flurry: session started", printed);
		Assert.Contains("Chartboost: started", printed);
		Assert.Contains("Upsight: preload of main_menu_2", printed);
		Assert.Contains("Upsight: app open", printed);
		// The game stores this key during the splash, before the menu appears.
		Assert.True(PlayerPrefs.HasKey("SC_LastRefreshDataDate"));
		Play("wait 0.2");
		Assert.False(Shown("fendaRoSplash"));
		Assert.True(Shown("mainMenuButtonLevelPack0"));
		// At the menu the camera sits at the main-menu x.
		Assert.Equal(Helpers.CAMPOSX_MAIN_MENU, Camera.main.transform.position.x);
	}

	[Fact]
	public void MainMenuShowsPacksProgressAndSoundAndBackQuits()
	{
		ToMenu();

		Assert.Equal("menuButtonMaterial", MaterialOf("mainMenuButtonLevelPack0"));
		Assert.Equal("menuButtonLockedMaterial", MaterialOf("mainMenuButtonLevelPack1"));
		Assert.Equal("menuButtonLockedMaterial", MaterialOf("mainMenuButtonLevelPack3"));
		Assert.Equal("menuButtonMaterial", MaterialOf("mainMenuMultiballLevelPack0"));
		// A new player has no progress, so both counters start at 0.
		Assert.Equal("0/40", Text("mainMenuButtonLevelPack0ProgressText"));
		Assert.Equal("0/20", Text("mainMenuMultiballLevelPack0ProgressText"));
		Play("tap mainMenuButtonSoundsToggle");
		Assert.False(GlobalSettings.SOUND_ON);
		Assert.Equal("mainMenuButtonSoundsToggleOffMaterial", MaterialOf("mainMenuButtonSoundsToggle"));
		Play("tap mainMenuButtonSoundsToggle");
		Assert.True(GlobalSettings.SOUND_ON);
		// Back on the main menu quits, which the test sees through Engine.QuitRequested.
		Play("back");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void Pack0OpensItsTwoLevelPagesAndHomeReturns()
	{
		ToMenu();
		Play("tap mainMenuButtonLevelPack0", "wait 0.5");

		Assert.Equal(Helpers.CAMPOSX_LEVEL_SELECT, Camera.main.transform.position.x);
		Assert.Equal("Beginner", Text("levelNavigationTitleText"));
		Assert.Equal("0 / 120", Text("starsAcquiredCountText"));
		GameObject[] buttons = Objects("levelMaster(Clone)");
		GameObject[] numbers = Objects("levelNumberMaster(Clone)");
		Assert.Equal(20, buttons.Length);
		Assert.StartsWith("levelMaster", buttons[0].renderer.sharedMaterial.name);
		Assert.Equal("1", numbers[0].GetComponent<TextMesh>().text);
		// Only level 1 is open on page 1. Every other button shows the padlock material.
		Assert.All(buttons.Skip(1), b => Assert.Equal("padlockLevelMaterial", b.renderer.sharedMaterial.name));
		Assert.True(Shown("buttonPageNext"));
		Assert.False(Shown("buttonPagePrevious"));

		Play("tap buttonPageNext");
		Assert.True(Shown("buttonPagePrevious"));
		Assert.Equal("pageIndicatorOnMaterial", MaterialOf("buttonPageIndicator2"));
		// Page 2 reuses the same button objects, so buttons[0] now stands for a locked level on
		// that page and shows the padlock with a blank number.
		Assert.Equal("padlockLevelMaterial", buttons[0].renderer.sharedMaterial.name);
		Assert.Equal("", numbers[0].GetComponent<TextMesh>().text);

		Play("tap buttonHome", "wait 0.2");
		Assert.Equal(Helpers.CAMPOSX_MAIN_MENU, Camera.main.transform.position.x);
	}

	[Fact]
	public void LockedPackAsksTheStoreAndOpensOnlyWhenBought()
	{
		ToMenu();
		string printed = Fresh.Printed(() => Play("tap mainMenuButtonLevelPack1", "wait 0.2"));

		Assert.Contains("purchase of umiaplevelpack1 asked", printed);
		Assert.Contains("ALERT: Purchase Failed", printed);
		// The store's purchase fails, so pack 1 stays locked and the camera stays on the menu.
		Assert.StartsWith("menuButtonLockedMaterial", MaterialOf("mainMenuButtonLevelPack1"));
		Assert.Equal(Helpers.CAMPOSX_MAIN_MENU, Camera.main.transform.position.x);

		// The test calls the purchase-succeeded handler itself. That alone unlocks the pack, with
		// no restart.
		GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = "umiaplevelpack1", purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
		Assert.Equal("menuButtonMaterial", MaterialOf("mainMenuButtonLevelPack1"));
		Play("tap mainMenuButtonLevelPack1", "wait 0.2");
		Assert.Equal("Medium", Text("levelNavigationTitleText"));
	}

	[Fact]
	public void SolvingLevel1WinsSavesTheScoreAndUnlocksLevel2()
	{
		ToFirstLevel();
		// A drag from the empty cell at the south edge has no tile behind it to pull, and moves nothing.
		Assert.DoesNotContain("Exception", Fresh.Printed(() => Play("drag 12.5 -42 north")));
		Play(level1Solution);
		// The moves counter shows one per drag in the solution, 7 in all.
		Assert.Equal("7", Text("movesNumberText"));
		// The clear run fast-forwards: the ball finishes before its 7 s countdown would have ended.
		Play("wait 5");

		Assert.True(Shown("popupLevelCompleted"));
		Assert.Equal("Solved in 7 moves", Text("popupLevelCompletedMovesTakenText"));
		Score score = PlayerScore.GetScore(0, 1);
		Assert.Equal(7, score.MovesTaken);
		// A 7-move solve earns 3 stars. It also raises pack 0's unlocked maximum from 1 to 2.
		Assert.Equal(3, score.StarRating);
		Assert.Equal(2, GlobalSettings.MaxLevelUnlockedByPackId(0));
		Play("tap popupLevelCompletedButtonNext", "wait 0.5");
		Assert.Equal("2", Text("levelNumberText"));
	}

	[Fact]
	public void BallMeetingAnEmptyCellCrashesIntoGameOver()
	{
		ToFirstLevel();
		// Without moves the ball is still on the board at 16 s and gone by 17 s. The game-over
		// popup comes between 1 and 3 s after that.
		Play("wait 16");
		Assert.True(Shown("ball2(Clone)"));

		Play("wait 1");
		Assert.False(Shown("ball2(Clone)"));
		Assert.False(Shown("popupGameOver"));
		Play("wait 2");
		Assert.True(Shown("popupGameOver"));
		Play("tap popupGameOverButtonRetry", "wait 0.5");
		// Retry builds the level again with a new ball.
		Assert.True(Shown("ball2(Clone)"));
	}

	[Fact]
	public void BallRollingOffTheBoardCrashes()
	{
		ToFirstLevel();
		// These moves send the ball down column 0 and out past the south edge.
		Play("drag 12.5 -25 west", "drag 25 -25 west", "drag 37.5 -25 west", "drag 12.5 -25 south", "drag 25 -25 west",
			"drag 25 -37.5 north", "drag 12.5 -37.5 east", "drag 0 -37.5 east", "drag 0 -25 south", "drag 12.5 -25 west");
		string printed = Fresh.Printed(() => Play("wait 30"));

		Assert.DoesNotContain("Exception", printed);
		// The crash's particle emission shows only as a printed line, since nothing is drawn.
		Assert.Contains("ballExplosionEmitter emits", printed);
		Assert.True(Shown("popupGameOver"));
	}

	[Fact]
	public void PauseHoldsTheBallUntilResume()
	{
		ToFirstLevel();
		// Back during play opens the pause popup. For 10 s the ball stays at its start height, y =
		// 0.
		Play("back");
		Assert.True(Shown("popupPaused"));
		Play("wait 10");
		Assert.Equal(0f, Ball().y);

		Play("tap popupPausedButtonResume");
		Assert.False(Shown("popupPaused"));
		// After resume, 8 s is long enough for the ball to leave y = 0.
		Play("wait 8");
		Assert.True(Ball().y < 0f);
	}

	[Fact]
	public void HoldingFastForwardStartsTheBallAtOnceAndFast()
	{
		ToFirstLevel();
		Play("hold buttonFastForward 1.5");

		// Without the hold the ball is still there at 16 s. Holding fast-forward for 1.5 s is
		// enough for it to finish or crash.
		Assert.False(Shown("ball2(Clone)"));
	}

	[Fact]
	public void BallFreezeUsesOneAndHoldsTheBall()
	{
		ToFirstLevel();
		Play("wait 8");
		float rolling = Ball().y;
		Assert.True(rolling < 0f);

		Play("tap buttonFreeze");
		// After one use the count is 5, so a new player starts with 6 freezes.
		Assert.Equal(5, GlobalSettings.NUMBER_OF_BALL_FREEZES);
		Assert.Equal("[5]", Text("buttonFreezeTextRemaining"));
		Play("wait 5");
		// Compared to two decimals: across 5 s of freeze the ball does not move.
		Assert.Equal(rolling, Ball().y, 2);
		Play("wait 3");
		// Within 3 s more the ball has dropped by more than half a unit.
		Assert.True(Ball().y < rolling - 0.5f);
	}

	[Fact]
	public void FirstGameShowsHowToPlayAndHoldsTheCountdown()
	{
		ToMenu();
		Play("tap mainMenuButtonLevelPack0", "wait 0.5", "tap levelMaster(Clone)", "wait 0.5");

		Assert.True(Shown("popupHowToPlayTip"));
		Play("wait 10");
		// While the tip is open the countdown waits, so after 10 s the ball has not moved from y =
		// 0.
		Assert.Equal(0f, Ball().y);
		Play("tap 100 100");
		Assert.False(Shown("popupHowToPlayTip"));
		Assert.True(GlobalSettings.HasShownHowToPlayTip());
	}

	[Fact]
	public void MultiBallLevelNeedsBothBallsAtTheFinish()
	{
		ToMenu();
		Play("tap mainMenuMultiballLevelPack0", "wait 0.5", "tap levelMaster(Clone)", "wait 0.5", "tap 100 100");
		Assert.Equal(2, Objects("ball2(Clone)").Length);

		// The east ball's run to the finish, first; it rolls there at once.
		Play("drag 25 -12.5 west", "drag 25 -25 north", "drag 25 -12.5 east", "drag 25 0 south",
			"drag 37.5 -25 west", "drag 37.5 -12.5 south", "drag 25 -12.5 east", "wait 3");
		Ball[] balls = Objects("ball2(Clone)").Select(o => o.GetComponent<Ball>()).ToArray();
		// One ball at the finish is not enough: the level is completed only when every ball has
		// reached it.
		Assert.Equal(1, balls.Count(b => b.GetHasReachedFinish()));
		Assert.False(Shown("popupLevelCompleted"));

		// Then the north ball's run, which ends touching the finished ball.
		Play("drag 37.5 -12.5 west", "drag 37.5 -25 north", "drag 12.5 -25 west", "drag 12.5 -37.5 north",
			"drag 37.5 -37.5 north", "wait 4");
		Assert.All(balls, b => Assert.True(b.GetHasReachedFinish()));
		Assert.True(Shown("popupLevelCompleted"));
	}

	[Fact]
	public void OutOfFreezesWithNoPricesOpensTheBuyPopupAndItsCloseLetsTheBallRoll()
	{
		ToFirstLevel();
		// No freezes left, and the rate offer turned off. With no freeze-pack prices set, the buy
		// popup still opens.
		GlobalSettings.NUMBER_OF_BALL_FREEZES = 0;
		GlobalSettings.DisableBallFreezeRateOffer();
		Play("wait 8", "tap buttonFreeze", "wait 0.1");

		Assert.True(Shown("popupBuyBallFreeze"));
		float held = Ball().y;
		Play("wait 1");
		// While the buy popup is open the ball is held exactly where it was.
		Assert.Equal(held, Ball().y);
		Play("tap popupBuyBallFreezeCloseButton", "wait 1");
		Assert.False(Shown("popupBuyBallFreeze"));
		Assert.True(Ball().y < held);
	}

	[Fact]
	public void ThreeStarsOnEveryLevelOfAPackFreeTheNextWithAMessage()
	{
		// PlayerScoresPack0 holds one entry per level joined by '|', such as "lp=0,l=1,m=1,sr=3"
		// for level 1 in 1 move with 3 stars. Here all 40 levels have 3 stars, written before the
		// game starts.
		string printed = Fresh.Printed(() => ToMenu(() => PlayerPrefs.SetString("PlayerScoresPack0",
			string.Join("|", Enumerable.Range(1, 40).Select(l => "lp=0,l=" + l + ",m=1,sr=3")))));

		Assert.Contains("ALERT: Congratulations!", printed);
		Assert.Equal("menuButtonMaterial", MaterialOf("mainMenuButtonLevelPack1"));
		// Only the next pack, pack 1, opens. Pack 2 stays locked.
		Assert.StartsWith("menuButtonLocked", MaterialOf("mainMenuButtonLevelPack2"));
	}

	[Fact]
	public void TipsShowAtTheirLevelsAndAFixedTileRefusesToMove()
	{
		ToMenu(() =>
		{
			// With the how-to-play tip off, the first tap at 100 100 closes the level's own tip
			// instead. A saved maximum of 11 opens levels 4, 5 and 11.
			GlobalSettings.DisableHowToPlayTip();
			PlayerPrefs.SetInt("Pack0PlayerLevelMax", 11);
		});
		TapLevel(4);
		Assert.True(Shown("popupBallFreezeTip"));
		Play("tap 100 100", "drag 0 -37.5 east");
		Assert.True(Shown("popupFixedTilesTip"));
		// The drag on the fixed tile opens its tip and leaves TILE_18 where it was, at (0, -37.5).
		Assert.Single(Objects("TILE_18"), t => t.transform.position.y == -37.5f && t.transform.position.x == 0f);

		// Back, then the pause popup's main-menu button, returns to the menu, where TapLevel
		// starts again.
		Play("tap 100 100", "back", "tap popupPausedButtonMainMenu", "wait 0.5");
		TapLevel(5);
		Assert.True(Shown("popupMoveTileWithBallTip"));
		Play("tap 100 100", "back", "tap popupPausedButtonMainMenu", "wait 0.5");
		TapLevel(11);
		Assert.True(Shown("popupFastForwardTip"));
	}

	[Fact]
	public void OutOfFreezesTheRateOfferGivesFiveAndWithoutNetworkAnAlert()
	{
		ToFirstLevel();
		GlobalSettings.NUMBER_OF_BALL_FREEZES = 0;
		string printed = Fresh.Printed(() => Play("tap buttonFreeze"));
		Assert.Contains("REVIEW PROMPT: RATE APP", printed);
		// The rate offer is printed as a review prompt. The rate command grants 5 freezes.
		Play("rate");
		Assert.Equal(5, GlobalSettings.NUMBER_OF_BALL_FREEZES);
		Assert.Equal("[5]", Text("buttonFreezeTextRemaining"));

		GlobalSettings.NUMBER_OF_BALL_FREEZES = 0;
		Application.internetReachability = NetworkReachability.NotReachable;
		printed = Fresh.Printed(() => Play("tap buttonFreeze"));
		Assert.Contains("ALERT: Ball Freeze: Out of freezes.", printed);
		// Without network the game raises an alert instead. After ok the ball rolls on, as no
		// popup holds it.
		Play("ok", "wait 8");
		Assert.True(Ball().y < 0f);
	}

	[Fact]
	public void FreezePacksAskTheStoreAndOnlyABoughtPackAddsFreezes()
	{
		ToFirstLevel();
		GlobalSettings.NUMBER_OF_BALL_FREEZES = 0;
		// With prices set, the buy popup offers the packs.
		GlobalSettings.FREEZE_PACK_5_PRICE = "$0.99";
		GlobalSettings.FREEZE_PACK_20_PRICE = "$2.99";
		GlobalSettings.DisableBallFreezeRateOffer();
		Play("tap buttonFreeze");
		Assert.True(Shown("popupBuyBallFreeze"));

		string printed = Fresh.Printed(() => Play("tap popupBuyBallFreeze5Button"));
		Assert.Contains("purchase of umiapfreezepack5 asked", printed);
		Assert.Contains("ALERT: Purchase Failed", printed);
		// A failed purchase adds nothing.
		Assert.Equal(0, GlobalSettings.NUMBER_OF_BALL_FREEZES);

		GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = "umiapfreezepack5" });
		// The success handler adds the pack's 5 freezes and closes the popup.
		Assert.Equal(5, GlobalSettings.NUMBER_OF_BALL_FREEZES);
		Assert.False(Shown("popupBuyBallFreeze"));
	}

	[Fact]
	public void MenuPurchasesRemoveAdsRestoreAndTheAmazonStore()
	{
		ToMenu();
		string printed = Fresh.Printed(() => Play("tap mainMenuButtonRemoveAds", "wait 0.2"));
		Assert.Contains("purchase of umiapremoveads asked", printed);
		Assert.False(GlobalSettings.HasRemovedAds());
		GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = "umiapremoveads" });
		Assert.True(GlobalSettings.HasRemovedAds());
		// Once ads are removed, the remove-ads button is hidden.
		Assert.False(Shown("mainMenuButtonRemoveAds"));

		printed = Fresh.Printed(() => Play("tap mainMenuButtonRestorePurchases", "wait 0.2"));
		Assert.Contains("Google Play billing: inventory asked", printed);
		Assert.Contains("ALERT: Purchases Restored", printed);

		// SelectedAndroidStore is a static, so it must be put back. The finally block does this
		// even when an assert fails, so later tests do not run against the Amazon store.
		GlobalSettings.SelectedAndroidStore = AndroidStore.AMAZON;
		try
		{
			ToMenu();
			printed = Fresh.Printed(() => Play("tap mainMenuButtonLevelPack1", "wait 0.2"));
			Assert.Contains("Amazon store: purchase of umiaplevelpack1 asked", printed);
			Assert.DoesNotContain("Google Play", printed);
			AmazonIAPManager.purchaseSuccessful(new AmazonReceipt { sku = "umiaplevelpack1" });
			Assert.Equal("menuButtonMaterial", MaterialOf("mainMenuButtonLevelPack1"));
		}
		finally
		{
			Rules.EmptyWorld();
			GlobalSettings.SelectedAndroidStore = AndroidStore.GOOGLE_PLAY;
		}
	}

	[Fact]
	public void ReturningPlayersGetTheBannerAndInterstitialsOnTheMenuAndAfterAWin()
	{
		Rules.EmptyWorld();
		Engine.Frame(1000f);
		string printed = Fresh.Printed(() => ToMenu(() =>
		{
			// The player is set as returning, with 5 s between ads, before the game starts.
			GlobalSettings.SetIsNotFirstTimePlayer();
			PlayerPrefs.SetInt("SC_IntervalBetweenAdsSecs", 5);
		}));
		Assert.Contains("AdMob: banner shown", printed);
		Assert.Contains("Upsight: content request for main_menu_2", printed);
		Assert.Contains("AD shown", printed);

		Play("tap mainMenuButtonLevelPack0", "wait 0.5", "tap levelMaster(Clone)", "wait 0.5", "tap 100 100");
		Play(level1Solution);
		// Winning level 1 again requests the level-complete interstitial and shows an ad.
		printed = Fresh.Printed(() => Play("wait 5"));
		Assert.Contains("Upsight: content request for level_complete_menu_2", printed);
		Assert.Contains("AD shown", printed);
	}
}
