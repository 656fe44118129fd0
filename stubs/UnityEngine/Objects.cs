// Stand-in for the Unity engine's scene objects (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform, Renderer, Collider, Camera and the assets they hold). There is no
// renderer and no physics engine: objects keep their values, and colliders are the boxes of their
// bounds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Clones the whole GameObject with every component and field value, and returns the clone
		/// of what was given.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.KeepOnLoad(target);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			transform = t;
			Engine.Register(this);
		}

		public string tag { get; set; }
		public Transform transform { get; private set; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			Attach(c);
			return c;
		}

		/// <summary>
		/// A UnityEngine component by its class name.
		/// </summary>
		public Component AddComponent(string className)
		{
			return AddComponent(Type.GetType("UnityEngine." + className, true));
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Engine.Call(c, "OnEnable");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Transform()
		{
			localScale = Vector3.one;
			rotation = Quaternion.identity;
		}

		public Vector3 position { get; set; }
		public Vector3 localScale { get; set; }
		public Quaternion rotation { get; set; }
	}

	public class Behaviour : Component
	{
		public Behaviour()
		{
			enabled = true;
		}

		public bool enabled { get; set; }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine up to its first yield now; the engine resumes it each frame after
		/// Update, and a routine that yields a WWW resumes when the fetch is done.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.InvokeRepeating(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}
	}

	public class Renderer : Component
	{
		Material material_;
		bool ownsMaterial;

		public Renderer()
		{
			enabled = true;
		}

		public bool enabled { get; set; }

		public Material sharedMaterial
		{
			get { return material_; }
			set
			{
				material_ = value;
				ownsMaterial = false;
			}
		}

		/// <summary>
		/// On first use the renderer gets its own copy of the shared material, as the engine does.
		/// </summary>
		public Material material
		{
			get
			{
				if (!ownsMaterial && material_ != null)
				{
					material_ = new Material(material_);
					material_.name = material_.name + " (Instance)";
					ownsMaterial = true;
				}
				return material_;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds
		{
			get { return Engine.MeshBounds(gameObject) ?? new Bounds(transform.position, transform.localScale); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }

		/// <summary>
		/// Nothing is lit here: there is no renderer.
		/// </summary>
		public void RecalculateNormals()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Collider : Component
	{
		public bool isTrigger { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, transform.localScale); }
		}
	}

	public class BoxCollider : Collider
	{
		public BoxCollider()
		{
			size = Vector3.one;
		}

		public Vector3 size { get; set; }

		public override Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.Scale(size, transform.localScale)); }
		}
	}

	/// <summary>
	/// Its bounds are those of the mesh in the object's MeshFilter.
	/// </summary>
	public class MeshCollider : Collider
	{
		public override Bounds bounds
		{
			get { return Engine.MeshBounds(gameObject) ?? base.bounds; }
		}
	}

	public class TextMesh : Component
	{
		public TextMesh()
		{
			color = Color.white;
		}

		public string text { get; set; }
		public Color color { get; set; }
	}

	/// <summary>
	/// There is no sound device: a source keeps its settings and plays nothing.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioSource()
		{
			pitch = 1f;
		}

		public AudioClip clip { get; set; }
		public float pitch { get; set; }
		public float time { get; set; }
		public int timeSamples { get; set; }

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class AudioClip : Object
	{
		public int samples { get; set; }
	}

	/// <summary>
	/// Nothing is drawn: an emission is printed, so that a player sees it.
	/// </summary>
	public class ParticleSystem : Component
	{
		public void Emit(int count)
		{
			Debug.Log(string.Format("{0} emits {1} particles at {2}", name, count, transform.position));
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public FilterMode filterMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Font : Object
	{
	}

	public static class Resources
	{
		/// <summary>
		/// The project ships no resources, so every path gives null.
		/// </summary>
		public static Object Load(string path)
		{
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	/// <summary>
	/// An orthographic camera looking along +z; screen pixels map to the world through
	/// orthographicSize, which is half the view's height in world units.
	/// </summary>
	public class Camera : Behaviour
	{
		public Camera()
		{
			orthographicSize = 5f;
			nearClipPlane = 0.3f;
		}

		public static Camera main
		{
			get
			{
				return Engine.Objects.Where(o => o.tag == "MainCamera")
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public float orthographicSize { get; set; }
		public float nearClipPlane { get; set; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3(cam.x + (position.x - pixelWidth / 2f) * UnitsPerPixel,
				cam.y + (position.y - pixelHeight / 2f) * UnitsPerPixel,
				cam.z + position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3((position.x - cam.x) / UnitsPerPixel + pixelWidth / 2f,
				(position.y - cam.y) / UnitsPerPixel + pixelHeight / 2f,
				position.z - cam.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, new Vector3(0f, 0f, 1f));
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest collider whose bounds the ray passes through.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.PositiveInfinity;
			foreach (Collider collider in Engine.Objects.SelectMany(o => o.components.OfType<Collider>()))
			{
				float distance;
				if (collider.bounds.IntersectRay(ray, out distance) && distance < nearest)
				{
					nearest = distance;
					hitInfo.transform = collider.transform;
				}
			}
			return hitInfo.transform != null;
		}
	}
}
