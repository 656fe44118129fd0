/*
 * Checks that settings fetched by ServerConfigs.RefreshData reach stored settings and the menu.
 * Serve writes the reply text to a temp file, starts SettingsServer on it and points http_proxy at
 * that listener, so requests during a refresh reach it. RefreshFrom stops the listener in a
 * finally block, and Refresh drives the coroutine to its end synchronously.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// Settings from the server, with the proxy pointed at the settings server stand-in on this machine.
/// </summary>
public class Settings
{
	static TcpListener Serve(string text)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, text);
		TcpListener listener = SettingsServer.Start(0, file);
		// LocalEndpoint gives the host and port the listener bound, which form the proxy URL.
		Environment.SetEnvironmentVariable("http_proxy", "http://" + listener.LocalEndpoint);
		return listener;
	}

	static void Refresh()
	{
		IEnumerator refresh = ServerConfigs.RefreshData();
		// Each MoveNext runs the coroutine to its next yield; the empty loop runs it to the end
		// with no frame loop.
		while (refresh.MoveNext())
		{
		}
	}

	static void RefreshFrom(string text)
	{
		TcpListener listener = Serve(text);
		try
		{
			Refresh();
		}
		finally
		{
			listener.Stop();
		}
	}

	[Fact]
	public void RefreshKeepsTheServersValues()
	{
		Fresh.Player();
		// Entries are name=value pairs joined by '|'.
		RefreshFrom("pack1Free=1|secsBtwAdAndroid=45|gameAdDelaySecs=2.5|bfStartNum=9");

		Assert.False(GlobalSettings.LevelPackLocked(1));
		Assert.Equal(45, ServerConfigs.IntervalBetweenAdSecs);
		Assert.Equal(2.5f, ServerConfigs.InGamePopupAdDelaySecs);
		Assert.Equal(9, GlobalSettings.NUMBER_OF_BALL_FREEZES);

		// Once a freeze has been used, a new starting number no longer changes the player's count.
		GlobalSettings.DisableUsedBallFreeze();
		RefreshFrom("bfStartNum=20");
		Assert.Equal(20, ServerConfigs.BallFreezeInitialFreeNumber);
		Assert.Equal(9, GlobalSettings.NUMBER_OF_BALL_FREEZES);
	}

	[Fact]
	public void BadEntriesAndAFailedFetchChangeNothing()
	{
		Fresh.Player();
		// A non-number, a name with no value and a value with two '=' signs are all ignored; the
		// second Refresh, with the listener stopped, fails to fetch and changes nothing either.
		RefreshFrom("secsBtwAdAndroid=soon|pack1Free|bfStartNum=1=2");
		Refresh();

		Assert.Equal(120, ServerConfigs.IntervalBetweenAdSecs);
		Assert.True(GlobalSettings.LevelPackLocked(1));
		Assert.Equal(6, GlobalSettings.NUMBER_OF_BALL_FREEZES);
		Assert.False(PlayerPrefs.HasKey("SC_BallFreezeInitialFreeNumber"));
	}

	[Fact]
	public void FirstStartFetchesTheFileAndTheMenuShowsTheFreedPackOpen()
	{
		Fresh.Player();
		TcpListener listener = Serve("pack2Free=1");
		try
		{
			// Starting the host and playing 3.1 s of waiting makes the first-start fetch request
			// unroll_settings.txt through the proxy.
			string printed = Fresh.Printed(() => { Host.Start(); Games.Play("wait 3.1"); });
			Assert.Contains("settings server: GET http://settings.example/unroll_settings.txt", printed);
		}
		finally
		{
			listener.Stop();
		}
		// pack2Free=1 from the server gives pack 2's menu button the normal material, while pack 1
		// keeps a locked one.
		Assert.Equal("menuButtonMaterial", Games.MaterialOf("mainMenuButtonLevelPack2"));
		Assert.StartsWith("menuButtonLocked", Games.MaterialOf("mainMenuButtonLevelPack1"));
	}
}
