using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new player on a device with a network: empty PlayerPrefs, the game's statics back at their
/// start, and the settings URL led to a closed port on this machine.
/// </summary>
static class Fresh
{
	public static void Player()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid() + ".prefs"));
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// The game caches the max level and the scores per selected pack: another pack drops them.
		GlobalSettings.LEVEL_PACK_SELECTED = -1;
		Assert.Equal(1, GlobalSettings.PLAYER_LEVEL_MAX);
		Assert.Null(PlayerScore.GetScore(-1, 1));
		GlobalSettings.LEVEL_PACK_SELECTED = 0;
		GlobalSettings.PLAYER_LEVEL_CURRENT = 1;
		GlobalSettings.INGAME_DEATH_COUNT = 0;
		Helpers.SCENE_CURRENT = Scene.MainMenu;
		AdHelper.ReEnableIntersitialAds();
		// A process makes the banner once: a new player's process has not made it yet.
		typeof(AdHelper).GetField("bannerAdLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	/// <summary>
	/// What the code prints while the action runs.
	/// </summary>
	public static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}
}
