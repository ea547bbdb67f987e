// Stand-in for the game engine's scripting API; not the engine.
// The host-side calls: what the engine's player does around the scripts, for the example and the
// tests.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Forgets every object, level, input, saved value and clock reading: a fresh world.</summary>
		public static void Reset()
		{
			foreach (GameObject go in World.objects.ToArray())
			{
				go.destroyed = true;
			}
			World.objects.Clear();
			World.pendingDestroys.Clear();
			World.coroutines.Clear();
			World.loadedLevels.Clear();
			World.levelIndexes.Clear();
			Application.queuedLevels.Clear();
			Application.openedURL = null;
			Application.quitAsked = false;
			AudioSource.playedAtPoint.Clear();
			PlayerPrefs.ints.Clear();
			Physics.ignoredLayers.Clear();
			Physics.ignoredPairs.Clear();
			Input.touches = new Touch[0];
			Input.keysDown.Clear();
			Screen.width = 1280;
			Screen.height = 800;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
		}

		/// <summary>Runs one frame of the given length in seconds.</summary>
		public static void Frame(float seconds) { World.Frame(seconds); }

		/// <summary>The touches of the next frame.</summary>
		public static void Touches(params Touch[] touches) { Input.touches = touches; }

		/// <summary>A key pressed in the next frame.</summary>
		public static void Key(KeyCode key) { Input.keysDown.Add(key); }

		public static void ScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void Seed(int seed) { Random.source = new System.Random(seed); }

		/// <summary>A new object kept out of the scene, as a prefab asset is: it runs no messages and survives loads.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		public static IReadOnlyList<string> LoadedLevels { get { return World.loadedLevels; } }

		public static string OpenedURL { get { return Application.openedURL; } }

		public static bool QuitAsked { get { return Application.quitAsked; } }

		/// <summary>A contact between the two objects' colliders, as the physics engine reports it to both.</summary>
		public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity)
		{
			Collider ca = a.collider;
			Collider cb = b.collider;
			if (ca == null || cb == null || Physics.Ignored(ca, cb))
			{
				return;
			}
			Collision toA = new Collision { collider = cb, relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint { otherCollider = cb } } };
			Collision toB = new Collision { collider = ca, relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint { otherCollider = ca } } };
			SendTo(a, "OnCollisionEnter", toA);
			SendTo(b, "OnCollisionEnter", toB);
		}

		/// <summary>An animation event: the named method of the script, called as an animation calls it.</summary>
		public static void Animate(MonoBehaviour script, string method) { World.Send(script, method); }

		public static void TriggerEnter(Collider trigger, Collider other) { Trigger("OnTriggerEnter", trigger, other); }

		public static void TriggerExit(Collider trigger, Collider other) { Trigger("OnTriggerExit", trigger, other); }

		private static void Trigger(string message, Collider trigger, Collider other)
		{
			if (Physics.Ignored(trigger, other))
			{
				return;
			}
			SendTo(trigger.gameObject, message, other);
			SendTo(other.gameObject, message, trigger);
		}

		private static void SendTo(GameObject go, string message, object argument)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.enabled && go.Live)
				{
					World.Send(mb, message, argument);
				}
			}
		}
	}
}
