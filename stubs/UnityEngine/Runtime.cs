// Stand-in for the Unity engine's runtime services (UnityEngine.Input, Time, Screen, Application,
// Debug, PlayerPrefs and WWW). Input is what the host passes on each frame; PlayerPrefs is kept
// in a file; WWW fetches over HTTP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	/// <summary>
	/// The left mouse button is the player's touch; "Fire1" is that button.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.MousePosition; } }

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && Engine.MousePressed;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && Engine.MouseReleased;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName == "Fire1" && Engine.MousePressed;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == KeyCode.Escape && Engine.BackPressed;
		}
	}

	public static class Time
	{
		static float scale = 1f;

		/// <summary>
		/// The frame's seconds scaled by timeScale.
		/// </summary>
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}
	}

	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static NetworkReachability? reachability;

		public static int targetFrameRate { get; set; }

		/// <summary>
		/// The machine's network state, unless the host or a test sets a device's.
		/// </summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				if (reachability.HasValue)
				{
					return reachability.Value;
				}
				return NetworkInterface.GetIsNetworkAvailable() ?
					NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
			set { reachability = value; }
		}

		/// <summary>
		/// The scene loads at the end of the frame.
		/// </summary>
		public static void LoadLevel(int index)
		{
			Engine.PendingLevel = index;
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>
	/// Kept in memory, written to a file by Save and read back at first use. The file is named by
	/// the PLAYERPREFS_FILE environment setting (default: playerprefs.txt in the user's local
	/// application data folder); a new path is a new store, read at its first use.
	/// </summary>
	public static class PlayerPrefs
	{
		static string loadedPath;
		static Dictionary<string, object> values;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
						"tile-slide", "playerprefs.txt");
				}
				return path;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || path != loadedPath)
				{
					loadedPath = path;
					values = new Dictionary<string, object>();
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 3)
							{
								values[Unescape(parts[1])] = Parse(parts[0], Unescape(parts[2]));
							}
						}
					}
				}
				return values;
			}
		}

		static object Parse(string type, string text)
		{
			if (type == "i")
			{
				return int.Parse(text, CultureInfo.InvariantCulture);
			}
			if (type == "f")
			{
				return float.Parse(text, CultureInfo.InvariantCulture);
			}
			return text;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		}

		static string Unescape(string s)
		{
			return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			if (Values.TryGetValue(key, out value) && value is T)
			{
				return (T)value;
			}
			return defaultValue;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void Save()
		{
			string path = FilePath;
			Dictionary<string, object> current = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, current.Where(kv => kv.Value != null).Select(kv => string.Format(CultureInfo.InvariantCulture,
				"{0}\t{1}\t{2}", kv.Value is int ? "i" : (kv.Value is float ? "f" : "s"),
				Escape(kv.Key), Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)))));
		}
	}

	/// <summary>
	/// Fetches the URL with HttpClient, which goes through the proxy that the standard http_proxy
	/// setting names. text is the body, empty when the fetch fails.
	/// </summary>
	public class WWW
	{
		readonly Task<string> fetch;

		public WWW(string url)
		{
			fetch = Fetch(url);
		}

		static async Task<string> Fetch(string url)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			HttpClientHandler handler = new HttpClientHandler();
			handler.UseProxy = !string.IsNullOrEmpty(proxy);
			if (handler.UseProxy)
			{
				handler.Proxy = new WebProxy(proxy);
			}
			try
			{
				using (HttpClient client = new HttpClient(handler))
				{
					client.Timeout = TimeSpan.FromSeconds(10);
					return await client.GetStringAsync(url).ConfigureAwait(false);
				}
			}
			catch (Exception e)
			{
				Debug.Log("WWW " + url + " failed: " + e.Message);
				return "";
			}
		}

		internal void WaitUntilDone()
		{
			fetch.Wait();
		}

		public string text
		{
			get { return fetch.Result; }
		}
	}
}
