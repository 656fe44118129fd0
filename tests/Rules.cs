/*
 * Checks game rules that need no scene by calling the game's scripts directly: level grids and
 * star limits, saved scores, pack locks, how often server settings refresh, tile routing, delayed
 * actions, the order ads fall back through, and ball motion. Tests that read or write
 * PlayerPrefs-backed state call Fresh.Player first. Tests that advance frames call EmptyWorld
 * first, so only objects the test creates take part. The ad test registers event handlers and
 * always deregisters them in a finally block, even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that need no scene, through the scripts' own code.
/// </summary>
public class Rules
{
	/// <summary>
	/// A world with no scene in it, so that frames run only what a test builds.
	/// </summary>
	internal static void EmptyWorld()
	{
		// Scene 99 is registered with an empty builder, so booting it leaves no scene objects for
		// Engine.Frame to update.
		Engine.RegisterScene(99, () => { });
		Engine.Boot(99);
	}

	[Fact]
	public void LevelsGiveGridsAndStarsByMoves()
	{
		int[,] level1 = Levels.GetLevel(0, 1);
		// The first row of pack 0 level 1 must read 8, 4, 0, 2, indexed as [0, column].
		Assert.Equal(new[] { 8, 4, 0, 2 }, new[] { level1[0, 0], level1[0, 1], level1[0, 2], level1[0, 3] });
		// Level 11 of pack 0 has five rows, so grid size can differ between levels of one pack.
		Assert.Equal(5, Levels.GetLevel(0, 11).GetLength(0));
		// Pack 7 level 1 equals pack 0 level 1 while pack 4 level 1 differs.
		Assert.Equal(level1, Levels.GetLevel(7, 1));
		Assert.NotEqual(level1, Levels.GetLevel(4, 1));
		// Levels are numbered from 1: level 0 throws, and level 21 throws for pack 1.
		Assert.Throws<ArgumentOutOfRangeException>(() => Levels.GetLevel(0, 0));
		Assert.Throws<ArgumentOutOfRangeException>(() => Levels.GetLevel(1, 21));

		// Pack 0 level 1 gives 3 stars up to 10 moves and 2 up to 14.
		Assert.Equal(3, Levels.GetStarRating(0, 1, 10));
		// Limits are inclusive: 11 moves is one past the three-star limit of 10 and gives 2, 14
		// still gives 2, and 15 gives 1.
		Assert.Equal(2, Levels.GetStarRating(0, 1, 11));
		Assert.Equal(2, Levels.GetStarRating(0, 1, 14));
		Assert.Equal(1, Levels.GetStarRating(0, 1, 15));
		// Zero moves and an unknown level both give 0 stars, where GetLevel would throw for a bad
		// level.
		Assert.Equal(0, Levels.GetStarRating(0, 1, 0));
		Assert.Equal(0, Levels.GetStarRating(0, 99, 5));
	}

	[Fact]
	public void ScoresSurviveAReloadAndCountStarsPerPack()
	{
		Fresh.Player();
		PlayerScore.SaveScore(0, 1, 9);
		PlayerScore.SaveScore(0, 2, 40);
		// Saving level 1 again with 12 moves replaces the 9-move entry even though 9 was better;
		// SaveScore keeps only the latest entry per level.
		PlayerScore.SaveScore(0, 1, 12);
		// A pack's scores are one PlayerPrefs string: entries joined by '|', each a comma list of
		// lp, l, m and sr pairs; 12 moves on level 1 is stored with sr=2, and 40 moves on level 2
		// with sr=1.
		Assert.Equal("lp=0,l=1,m=12,sr=2|lp=0,l=2,m=40,sr=1", PlayerPrefs.GetString("PlayerScoresPack0"));

		// Pack 1 has no saved entries, so GetScore returns null; each lookup is made with
		// LEVEL_PACK_SELECTED set to the pack being read.
		GlobalSettings.LEVEL_PACK_SELECTED = 1;
		Assert.Null(PlayerScore.GetScore(1, 1));
		GlobalSettings.LEVEL_PACK_SELECTED = 0;
		Score score = PlayerScore.GetScore(0, 1);
		Assert.Equal(12, score.MovesTaken);
		Assert.Equal(2, score.StarRating);
		// Stars for pack 0 are summed from the stored ratings: 2 for level 1 plus 1 for level 2
		// gives 3.
		Assert.Equal(3, PlayerScore.TotalStarsAcquiredByPlayer(0));
	}

	[Fact]
	public void WinningMarksTheLevelAndKeepsTheBetterScore()
	{
		Fresh.Player();
		// Winning level 1 in 12 moves with 2 stars moves both the current and the highest level to
		// 2.
		LevelNavigation.MarkCurrentLevelComplete(12, 2);
		Assert.Equal(2, GlobalSettings.PLAYER_LEVEL_CURRENT);
		Assert.Equal(2, GlobalSettings.PLAYER_LEVEL_MAX);

		GlobalSettings.PLAYER_LEVEL_CURRENT = 1;
		// Replaying level 1 with a worse 20 moves keeps the stored 12, unlike a direct SaveScore,
		// and PLAYER_LEVEL_MAX does not go back.
		LevelNavigation.MarkCurrentLevelComplete(20, 1);
		Assert.Equal(12, PlayerScore.GetScore(0, 1).MovesTaken);
		Assert.Equal(2, GlobalSettings.PLAYER_LEVEL_MAX);
	}

	[Fact]
	public void PacksOpenByServerFlagAccessOrPurchase()
	{
		Fresh.Player();
		// With nothing stored, packs 0 and 4 are open and pack 1 is locked.
		Assert.False(GlobalSettings.LevelPackLocked(0));
		Assert.True(GlobalSettings.LevelPackLocked(1));
		Assert.False(GlobalSettings.LevelPackLocked(4));

		// SC_LevelPack2Free set to 1 opens pack 2; pack 4 follows its own flag,
		// SC_MultiballLevelPack0Free, and 0 there locks it.
		PlayerPrefs.SetInt("SC_LevelPack2Free", 1);
		Assert.False(GlobalSettings.LevelPackLocked(2));
		PlayerPrefs.SetInt("SC_MultiballLevelPack0Free", 0);
		Assert.True(GlobalSettings.LevelPackLocked(4));

		// Once pack 2 has been accessed it stays open after its free flag is cleared.
		GlobalSettings.SetAccessedLevelPack(2);
		PlayerPrefs.SetInt("SC_LevelPack2Free", 0);
		Assert.False(GlobalSettings.LevelPackLocked(2));

		// UnlockLevelPack opens pack 3 with no server flag set for it.
		GlobalSettings.UnlockLevelPack(3);
		Assert.False(GlobalSettings.LevelPackLocked(3));
	}

	[Fact]
	public void SettingsRefreshAtMostEveryTwoDays()
	{
		Fresh.Player();
		// With no refresh date stored a refresh is due; recording today's date makes it not due.
		Assert.True(ServerConfigs.RefreshServerConfigs());
		ServerConfigs.UpdateDataRefreshDate();
		Assert.False(ServerConfigs.RefreshServerConfigs());

		// Dates are stored as invariant yyyy-MM-dd strings from UTC; one day old is not due, two
		// days old is.
		PlayerPrefs.SetString("SC_LastRefreshDataDate", DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		Assert.False(ServerConfigs.RefreshServerConfigs());
		PlayerPrefs.SetString("SC_LastRefreshDataDate", DateTime.UtcNow.AddDays(-2).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		Assert.True(ServerConfigs.RefreshServerConfigs());
		// A stored date that cannot be parsed counts as not due.
		PlayerPrefs.SetString("SC_LastRefreshDataDate", "last week");
		Assert.False(ServerConfigs.RefreshServerConfigs());
	}

	[Fact]
	public void TilesLetBallsInOnlyAlongTheirTrackAndTurnThem()
	{
		// TileNorthEast joins its north and east sides: a ball moving SOUTH enters and leaves
		// EAST, one moving WEST leaves NORTH, and one moving NORTH cannot enter.
		Tile curve = new TileNorthEast();
		Assert.True(curve.CanEnterFromDirection(Ball.RollDirection.SOUTH));
		Assert.Equal(Ball.RollDirection.EAST, curve.GetNewRollDirection(Ball.RollDirection.SOUTH));
		Assert.Equal(Ball.RollDirection.NORTH, curve.GetNewRollDirection(Ball.RollDirection.WEST));
		Assert.False(curve.CanEnterFromDirection(Ball.RollDirection.NORTH));
		Assert.True(curve.IsCurvedTile());
		// For a 12.5 by 12.5 tile centred at the origin, a ball entering southward gets its next
		// waypoint at x = 7.25, on the east side it leaves by.
		Assert.Equal(new Vector3(7.25f, 0f, 0f), curve.GetNextWaypoint(Ball.RollDirection.SOUTH, new Vector3(0f, 0f, 0f), 12.5f, 12.5f));

		// The true argument gives a fixed tile; a straight tile passes SOUTH through unchanged and
		// refuses a ball moving EAST.
		Tile straight = new TileNorthSouth(true);
		Assert.True(straight.IsFixed);
		Assert.Equal(Ball.RollDirection.SOUTH, straight.GetNewRollDirection(Ball.RollDirection.SOUTH));
		Assert.False(straight.CanEnterFromDirection(Ball.RollDirection.EAST));

		Tile cross = new TileCrossNorthWest();
		// TileCrossNorthWest turns NORTH into EAST and WEST into SOUTH.
		Assert.Equal(Ball.RollDirection.EAST, cross.GetNewRollDirection(Ball.RollDirection.NORTH));
		Assert.Equal(Ball.RollDirection.SOUTH, cross.GetNewRollDirection(Ball.RollDirection.WEST));

		// A finish tile opening WEST takes a ball moving EAST, which arrives through its west
		// side, and refuses one moving WEST.
		Tile finish = new TileFinish(Ball.RollDirection.WEST);
		Assert.True(finish.IsFixed);
		Assert.True(finish.CanEnterFromDirection(Ball.RollDirection.EAST));
		Assert.False(finish.CanEnterFromDirection(Ball.RollDirection.WEST));

		Tile start = new TileStart(Ball.RollDirection.SOUTH);
		Assert.True(start.IsFixed);
		Assert.False(start.CanEnterFromDirection(Ball.RollDirection.NORTH));
		// A start tile facing SOUTH gives its first waypoint for RollDirection.NONE, 7.25 below
		// the centre, and refuses a ball moving NORTH.
		Assert.Equal(new Vector3(0f, -7.25f, 0f), start.GetNextWaypoint(Ball.RollDirection.NONE, new Vector3(0f, 0f, 0f), 12.5f, 12.5f));
		Assert.False(new TileBlank().CanEnterFromDirection(Ball.RollDirection.EAST));
	}

	[Fact]
	public void DelayedActionRunsOnceAfterItsDelayAndTheLatestReplacesIt()
	{
		List<string> ran = new List<string>();
		DelayTimerAction timer = new DelayTimerAction(0.1f);
		// RunAction uses the 0.1 s delay given to the constructor, so after 0.05 s nothing has
		// run.
		timer.RunAction(() => ran.Add("first"));
		timer.UpdateDelayTimer(0.05f);
		Assert.Empty(ran);
		// The second call replaces the first action, which never runs; 'second' runs on the update
		// that brings the total passed in to 0.2 s.
		timer.RunActionWithDelay(() => ran.Add("second"), 0.2f);
		timer.UpdateDelayTimer(0.1f);
		Assert.Empty(ran);
		timer.UpdateDelayTimer(0.05f);
		Assert.Equal(new[] { "second" }, ran);
		// A later update does not run the action again, so each scheduled action runs once.
		timer.UpdateDelayTimer(1f);
		Assert.Equal(new[] { "second" }, ran);
	}

	[Fact]
	public void InterstitialsFallFromUpsightToAdMobThenChartboostWithTheirRules()
	{
		EmptyWorld();
		Fresh.Player();
		// Before SetIsNotFirstTimePlayer, showing the menu ad prints no AD shown line.
		Assert.DoesNotContain("AD shown", Fresh.Printed(AdHelper.ShowAdLevelSelectMenu));
		GlobalSettings.SetIsNotFirstTimePlayer();
		AdHelper.RegisterEventHandlers();
		try
		{
			Engine.Frame(1000f);
			AdHelper.CacheAdLevelSelectMenu();
			string first = Fresh.Printed(AdHelper.ShowAdLevelSelectMenu);
			// The first show tries Upsight's main_menu_2 request, which prints a failure, then
			// falls back to AdMob.
			Assert.Contains("Upsight: content request for main_menu_2 failed", first);
			Assert.Contains("AdMob: AD shown", first);

			// Re-enabling at once is not enough: inside IntervalBetweenAdSecs of the last ad,
			// nothing is shown.
			AdHelper.ReEnableIntersitialAds();
			Assert.DoesNotContain("AD shown", Fresh.Printed(AdHelper.ShowAdLevelSelectMenu));

			// After the interval, with AdMob turned off for the menu scene by
			// SC_AdMobPopupEnabledInMenuScene, the fallback reaches Chartboost at menu_navigator.
			Engine.Frame(ServerConfigs.IntervalBetweenAdSecs + 1f);
			AdHelper.ReEnableIntersitialAds();
			PlayerPrefs.SetInt("SC_AdMobPopupEnabledInMenuScene", 0);
			string third = Fresh.Printed(AdHelper.ShowAdLevelSelectMenu);
			Assert.DoesNotContain("AdMob: AD shown", third);
			Assert.Contains("Chartboost: AD shown at menu_navigator", third);
			// Without another ReEnableIntersitialAds call, a second show in a row prints no ad.
			Assert.DoesNotContain("AD shown", Fresh.Printed(AdHelper.ShowAdLevelSelectMenu));
		}
		finally
		{
			AdHelper.DeregisterEventHandlers();
		}
	}

	[Fact]
	public void BallRollsToItsWaypointFinishesAndCrashesOnTouch()
	{
		EmptyWorld();
		Ball ball = NewBall(new Vector3(0f, 0f, 0f));
		Engine.Frame(0f);
		ball.SetNextWaypoint(new Vector3(10f, 0f, 0f), false, GameGridDimension.Grid4x4);
		ball.SetRollSpeed(2f);
		// Before StartRolling the ball stays put even with a waypoint and speed set.
		ball.UpdateBall();
		Assert.Equal(0f, ball.GetPosition().x);
		ball.StartRolling();
		// At speed 2 over a 0.25 s frame the ball reaches x = 5, halfway to the waypoint at x =
		// 10.
		Engine.Frame(0.25f);
		ball.UpdateBall();
		Assert.Equal(5f, ball.GetPosition().x, 3);

		// On a 4x4 board a curve bends away from the straight line.
		ball.SetNextWaypoint(new Vector3(10f, -10f, 0f), true, GameGridDimension.Grid4x4);
		ball.UpdateBall();
		Assert.NotEqual(-5f, ball.GetPosition().y, 1);
		// With the finish tile flag set, after a 1 s frame the ball reports the finish and stops
		// rolling.
		ball.SetFinishTile(true);
		Engine.Frame(1f);
		ball.UpdateBall();
		Assert.True(ball.GetHasReachedFinish());
		Assert.False(ball.IsRolling());

		// Two balls at one point overlap through their 4-unit trigger boxes and both report a
		// collision; the ball placed beside the finished ball reports the finish and no collision.
		Ball other = NewBall(new Vector3(30f, 0f, 0f));
		Ball third = NewBall(new Vector3(30f, 0f, 0f));
		Ball late = NewBall(new Vector3(10f, -9f, 0f));
		Engine.Frame(0f);
		Assert.True(other.GetHasCollided());
		Assert.True(third.GetHasCollided());
		Assert.False(late.GetHasCollided());
		Assert.True(late.GetHasReachedFinish());
	}

	/// <summary>
	/// Builds a ball on an object tagged "Ball" with a 4-unit trigger box, and a separate object
	/// holding the AudioSource used as its soundFinish.
	/// </summary>
	static Ball NewBall(Vector3 at)
	{
		GameObject sound = new GameObject("soundFinish");
		sound.AddComponent<AudioSource>();
		GameObject body = new GameObject("ball");
		body.tag = "Ball";
		body.transform.position = at;
		BoxCollider collider = body.AddComponent<BoxCollider>();
		collider.size = new Vector3(4f, 4f, 4f);
		collider.isTrigger = true;
		Ball ball = body.AddComponent<Ball>();
		ball.soundFinish = sound;
		return ball;
	}

	[Fact]
	public void AspectRatioGoesByTheShortToLongSide()
	{
		// 1024 by 768 and 640 by 1136 map to the 3:4 and 9:16 ratios, since the shorter side is
		// compared with the longer.
		Screen.width = 1024;
		Screen.height = 768;
		Assert.Equal(Helpers.ScreenAspectRatio.ASPECT_3_4_iPad, Helpers.GetAspectRatio());
		Screen.width = 640;
		Screen.height = 1136;
		Assert.Equal(Helpers.ScreenAspectRatio.ASPECT_9_16_i5, Helpers.GetAspectRatio());
	}
}
