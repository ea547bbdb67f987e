// Stand-in for the game engine's scripting API; not the engine.
// Time, input, screen, levels, storage, logging, random numbers, physics queries and layers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum ForceMode { Force }
	public enum PlayMode { StopAll = 4 }
	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape = 27 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public struct Touch
	{
		public Touch(Vector2 position, int fingerId, TouchPhase phase)
		{
			this.position = position;
			this.fingerId = fingerId;
			this.phase = phase;
		}

		public Vector2 position { get; }
		public int fingerId { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		internal static Touch[] touches = new Touch[0];
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 800;
		public static int sleepTimeout { get; set; }
	}

	public static class Application
	{
		internal static readonly List<string> queuedLevels = new List<string>();
		internal static string openedURL;
		internal static bool quitAsked;

		public static void LoadLevel(string name) { queuedLevels.Add(name); }
		/// <summary>
		/// Only records the URL, unlike Unity, which hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { openedURL = url; }
		/// <summary>
		/// Only sets a flag, unlike Unity, which closes the running player.
		/// </summary>
		public static void Quit() { quitAsked = true; }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		/// <summary>
		/// Does nothing here: values live only in memory for the process, unlike Unity, which
		/// writes them to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class Random
	{
		internal static System.Random source = new System.Random();

		/// <summary>
		/// NextDouble never returns 1, so this gives values in [0, 1), while Unity's value can also
		/// be 1.
		/// </summary>
		public static float value { get { return (float)source.NextDouble(); } }
		public static int Range(int min, int max) { return max > min ? source.Next(min, max) : min; }
	}

	public static class LayerMask
	{
		private static Dictionary<string, int> layers;

		/// <summary>The engine's built-in layers and the game's own, read from ProjectSettings/Layers.txt.</summary>
		public static int NameToLayer(string layerName)
		{
			if (layers == null)
			{
				Dictionary<string, int> read = Settings.Read("Layers.txt");
				foreach (KeyValuePair<string, int> builtIn in new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } })
				{
					read[builtIn.Key] = builtIn.Value;
				}
				layers = read;
			}
			return layers.TryGetValue(layerName, out int layer) ? layer : -1;
		}
	}

	/// <summary>The game's plain settings files in ProjectSettings/: one line each, a number and a name.</summary>
	internal static class Settings
	{
		internal static Dictionary<string, int> Read(string file)
		{
			Dictionary<string, int> read = new Dictionary<string, int>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", file)))
			{
				string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 2 && int.TryParse(parts[0], out int number))
				{
					read[parts[1].Trim()] = number;
				}
			}
			return read;
		}
	}

	public static class Physics
	{
		internal static readonly HashSet<long> ignoredLayers = new HashSet<long>();
		internal static readonly HashSet<KeyValuePair<Collider, Collider>> ignoredPairs = new HashSet<KeyValuePair<Collider, Collider>>();

		private static long LayerPair(int a, int b) { return Math.Min(a, b) * 64L + Math.Max(a, b); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore)
			{
				ignoredLayers.Add(LayerPair(layer1, layer2));
			}
			else
			{
				ignoredLayers.Remove(LayerPair(layer1, layer2));
			}
		}

		internal static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(LayerPair(layer1, layer2)); }

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			ignoredPairs.Add(new KeyValuePair<Collider, Collider>(collider1, collider2));
			ignoredPairs.Add(new KeyValuePair<Collider, Collider>(collider2, collider1));
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			return GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || ignoredPairs.Contains(new KeyValuePair<Collider, Collider>(a, b));
		}

		/// <summary>
		/// Tests each collider's axis-aligned bounds rather than its shape, as Unity does. A
		/// collider the line starts inside counts as a hit at distance 0, while Unity's casts skip
		/// colliders that contain their origin.
		/// </summary>
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			Vector3 along = end - start;
			return Nearest(start, along, along.magnitude, 0f, layerMask, out RaycastHit hit);
		}

		/// <summary>
		/// The sphere is swept as the bounds grown by radius on each axis, which is a box rather
		/// than a sphere.
		/// </summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Nearest(origin, direction, distance, radius, layerMask, out hitInfo);
		}

		/// <summary>The nearest enabled collider whose bounds, grown by radius, the segment from origin meets.</summary>
		private static bool Nearest(Vector3 origin, Vector3 direction, float distance, float radius, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (GameObject go in World.objects.ToArray())
			{
				Collider c = go.Live ? go.GetComponent<Collider>() : null;
				if (c == null || !c.enabled || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				Bounds b = c.bounds;
				Vector3 grow = new Vector3(radius, radius, radius);
				if (Slab(origin, dir, b.min - grow, b.max + grow, out float t) && t <= distance && (!found || t < hit.distance))
				{
					hit.collider = c;
					hit.distance = t;
					found = true;
				}
			}
			return found;
		}

		private static bool Slab(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float enter)
		{
			float tMin = 0f;
			float tMax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z };
			float[] ds = { d.x, d.y, d.z };
			float[] los = { lo.x, lo.y, lo.z };
			float[] his = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; ++i)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < los[i] || os[i] > his[i])
					{
						enter = 0f;
						return false;
					}
					continue;
				}
				float t1 = (los[i] - os[i]) / ds[i];
				float t2 = (his[i] - os[i]) / ds[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			enter = tMin;
			return tMin <= tMax;
		}
	}
}
