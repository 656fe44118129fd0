// Stand-in for the Unity engine's value types (UnityEngine.Vector2, Vector3, Quaternion, Color,
// Bounds, Ray, RaycastHit, Mathf, Random): the members the game's scripts call, with the engine's
// arithmetic.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>
		/// t is clamped to 0..1, as the engine does.
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>
	/// Nothing here rotates: a rotation is carried along and never applied.
	/// </summary>
	public struct Quaternion
	{
		/// <summary>
		/// identity here is the struct's default value, which has no fields. In Unity, identity is
		/// (0, 0, 0, 1) while the default Quaternion is all zeros, so there the two differ.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.extents = size * 0.5f;
		}

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects(Bounds other)
		{
			return min.x <= other.max.x && max.x >= other.min.x &&
				min.y <= other.max.y && max.y >= other.min.y &&
				min.z <= other.max.z && max.z >= other.min.z;
		}

		/// <summary>
		/// Slab test: the distance along the ray to where it enters the box, when it does.
		/// </summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] dir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (dir[i] == 0f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - origin[i]) / dir[i];
				float t2 = (hi[i] - origin[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = Math.Max(near, 0f);
			return near <= far && far >= 0f;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			// The direction is kept exactly as given, whereas Unity's Ray normalizes it.
			// ScreenPointToRay passes (0, 0, 1), so its IntersectRay distances are in world units,
			// but a longer direction would scale those distances down.
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp01(float f) { return f < 0f ? 0f : (f > 1f ? 1f : f); }
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>
		/// From min up to, not including, max.
		/// </summary>
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}
}
