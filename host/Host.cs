// The engine's part, in short: builds scenes 0 to 3 from the scripts' public fields, runs frames
// of 1/60 s when a command asks, and passes on the player's typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	public const float FrameSeconds = 1f / 60f;

	static readonly Dictionary<string, Vector3> fixedSpots = new Dictionary<string, Vector3>
	{
		// The level select page clones these masters in a grid of 12.5 by 13.2 below and to the right.
		{ "levelMaster", new Vector3(5f, 20f, 0f) },
		{ "levelStarsMaster", new Vector3(5f, 14f, 0f) },
		{ "levelNumberMaster", new Vector3(5f, 20f, 2f) }
	};

	static int spotsTaken;

	public static void Start()
	{
		Screen.width = 640;
		Screen.height = 960;
		Engine.RegisterScene(Helpers.SCENE_START, () => Build(0, "start", new Vector3(0f, 0f, -10f),
			typeof(StartScene), typeof(TCUpsightHandler), typeof(ServerConfigs)));
		Engine.RegisterScene(Helpers.SCENE_MAIN_MENU, () => Build(1, "menu", new Vector3(Helpers.CAMPOSX_MAIN_MENU, 0f, -10f),
			typeof(LevelNavigation)));
		Engine.RegisterScene(Helpers.SCENE_GAMEPLAY, () => Build(2, "gameplay", new Vector3(20f, -20f, -10f),
			typeof(Gameplay)));
		Engine.RegisterScene(Helpers.SCENE_LOADING, () => Build(3, "loading", new Vector3(0f, 0f, -10f),
			typeof(SceneLoadingController)));
		Engine.Boot(Helpers.SCENE_START);
	}

	/// <summary>
	/// A scene is its scripts, each on an object of its own, with every empty public field given a
	/// blank placeholder; the camera is sized so that a 6x6 board fits.
	/// </summary>
	static void Build(int index, string title, Vector3 cameraPosition, params Type[] scripts)
	{
		Console.WriteLine("== scene " + index + " (" + title + ") loaded");
		spotsTaken = 0;
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = cameraPosition;
		cameraObject.AddComponent<Camera>().orthographicSize = 45f;
		foreach (Type script in scripts)
		{
			Fill(new GameObject(script.Name).AddComponent(script));
		}
	}

	static void Fill(Component script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.GetValue(script) == null)
			{
				field.SetValue(script, Placeholder(field.FieldType, field.Name));
			}
		}
	}

	static object Placeholder(Type type, string name)
	{
		if (type == typeof(Material))
		{
			return NamedMaterial(name);
		}
		if (type == typeof(GameObject))
		{
			return Blank(name);
		}
		if (type == typeof(Transform))
		{
			return Blank(name).transform;
		}
		if (type == typeof(ParticleSystem))
		{
			GameObject emitter = new GameObject(name);
			emitter.transform.position = NextSpot(name);
			return emitter.AddComponent<ParticleSystem>();
		}
		if (type == typeof(Ball))
		{
			GameObject ball = new GameObject(name);
			ball.tag = "Ball";
			ball.transform.position = NextSpot(name);
			ball.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			ball.AddComponent<MeshRenderer>().sharedMaterial = NamedMaterial(name);
			BoxCollider collider = ball.AddComponent<BoxCollider>();
			collider.size = new Vector3(20f, 20f, 20f);
			collider.isTrigger = true;
			Ball script = ball.AddComponent<Ball>();
			Fill(script);
			return script;
		}
		return null;
	}

	static Material NamedMaterial(string name)
	{
		Material material = new Material(Shader.Find("Unlit/Texture"));
		material.name = name;
		if (name == "tileSheetMaterial")
		{
			material.mainTexture = new Texture2D(512, 512);
		}
		return material;
	}

	static GameObject Blank(string name)
	{
		GameObject blank = new GameObject(name);
		blank.transform.position = NextSpot(name);
		blank.AddComponent<MeshRenderer>().sharedMaterial = NamedMaterial(name);
		blank.AddComponent<TextMesh>();
		AudioClip clip = new AudioClip();
		clip.name = name;
		blank.AddComponent<AudioSource>().clip = clip;
		blank.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
		return blank;
	}

	/// <summary>
	/// Spots 12 apart in rows below every board, so that no two placeholders overlap.
	/// </summary>
	static Vector3 NextSpot(string name)
	{
		if (fixedSpots.ContainsKey(name))
		{
			return fixedSpots[name];
		}
		int i = spotsTaken++;
		return new Vector3(-150f + (i % 25) * 12f, -60f - (i / 25) * 12f, 0f);
	}

	static bool Visible(GameObject o)
	{
		return o.transform.position.x > -200f;
	}

	public static GameObject Find(string name)
	{
		return Engine.Objects.FirstOrDefault(o => o.name == name && Visible(o));
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / FrameSeconds) && !Engine.QuitRequested; i++)
		{
			Engine.Frame(FrameSeconds);
		}
	}

	static void Touch(Vector3 world, bool press, bool release)
	{
		Engine.MousePosition = Camera.main.WorldToScreenPoint(world);
		Engine.MousePressed = press;
		Engine.MouseReleased = release;
		Engine.Frame(FrameSeconds);
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Runs one typed command; false when the game has ended.
	/// </summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string command = words[0].ToLowerInvariant();
		try
		{
			if (command == "quit")
			{
				return false;
			}
			else if (command == "wait")
			{
				Wait(Number(words[1]));
			}
			else if (command == "tap" || command == "hold")
			{
				Vector3 at;
				if (command == "tap" && words.Length == 3)
				{
					at = new Vector3(Number(words[1]), Number(words[2]), 0f);
				}
				else
				{
					GameObject target = Find(words[1]);
					if (target == null)
					{
						Console.WriteLine("nothing named " + words[1] + " is shown");
						return true;
					}
					at = target.transform.position;
				}
				Touch(at, true, false);
				if (command == "hold")
				{
					Wait(Number(words[2]));
				}
				Touch(at, false, true);
			}
			else if (command == "drag")
			{
				Vector3 from = new Vector3(Number(words[1]), Number(words[2]), 0f);
				Dictionary<string, Vector3> directions = new Dictionary<string, Vector3>
				{
					{ "north", new Vector3(0f, 1f, 0f) }, { "south", new Vector3(0f, -1f, 0f) },
					{ "east", new Vector3(1f, 0f, 0f) }, { "west", new Vector3(-1f, 0f, 0f) }
				};
				GameObject tile = Engine.Objects.FirstOrDefault(o => o.name.StartsWith("TILE_") && Visible(o));
				float step = tile != null ? tile.renderer.bounds.extents.x * 2f : 5f;
				Touch(from, true, false);
				Touch(from + directions[words[3].ToLowerInvariant()] * step, false, false);
				Touch(from + directions[words[3].ToLowerInvariant()] * step, false, true);
			}
			else if (command == "back")
			{
				Engine.BackPressed = true;
				Engine.Frame(FrameSeconds);
			}
			else if (command == "away")
			{
				Engine.Broadcast("OnApplicationPause", true);
				Engine.Broadcast("OnApplicationPause", false);
			}
			else if (command == "ok" || command == "rate" || command == "later" || command == "never")
			{
				bool answered = command == "ok" ? EtceteraAndroidManager.alertButtonClicked()
					: command == "rate" ? EtceteraAndroidManager.askForReviewWillOpenMarket()
					: command == "later" ? EtceteraAndroidManager.askForReviewRemindMeLater()
					: EtceteraAndroidManager.askForReviewDontAskAgain();
				if (!answered)
				{
					Console.WriteLine("no such prompt is open");
				}
			}
			else if (command == "show")
			{
				Show();
			}
			else
			{
				Console.WriteLine("commands: wait S, tap NAME, tap X Y, drag X Y DIR, hold NAME S, back, away, ok, rate, later, never, show, quit");
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is KeyNotFoundException)
		{
			Console.WriteLine("could not read: " + line);
		}
		return !Engine.QuitRequested;
	}

	static void Show()
	{
		Console.WriteLine("camera at " + Camera.main.transform.position);
		foreach (GameObject o in Engine.Objects.Where(o => Visible(o) && o.tag != "MainCamera"))
		{
			Renderer renderer = o.renderer;
			TextMesh text = o.GetComponent<TextMesh>();
			Console.WriteLine(string.Format("  {0} at {1}{2}{3}", o.name, o.transform.position,
				renderer != null && renderer.sharedMaterial != null ? " material " + renderer.sharedMaterial.name : "",
				text != null && !string.IsNullOrEmpty(text.text) ? " text \"" + text.text + "\"" : ""));
		}
	}

	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null && Run(line))
		{
		}
		Console.WriteLine("game ended");
	}
}
