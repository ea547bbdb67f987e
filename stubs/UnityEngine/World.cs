// Stand-in for the game engine's scripting API; not the engine.
// The engine's side of the game: the live objects, the frame, messages, coroutines, destroys,
// clones and level loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<string> loadedLevels = new List<string>();
		internal static readonly Dictionary<string, int> levelIndexes = new Dictionary<string, int>();
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>The message's method, looked up by name on the class and then its bases, whatever its access.</summary>
		private static MethodInfo FindMessage(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			if (!messages.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name)
						{
							found = m;
							break;
						}
					}
				}
				messages[key] = found;
			}
			return found;
		}

		internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo m = FindMessage(behaviour.GetType(), message);
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(behaviour, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
		}

		internal static void WakeUp(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && go.Live)
				{
					Awake(mb);
				}
			}
		}

		internal static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (Transform child in go.transform.children)
			{
				MarkPrefab(child.gameObject);
			}
		}

		private static Dictionary<string, int> executionOrder;

		/// <summary>
		/// A script's place in each pass of the frame, read from ProjectSettings/ScriptExecutionOrder.txt
		/// (one line per script: order and class name); the rest run at 0, in the order they were made.
		/// </summary>
		private static int ExecutionOrder(MonoBehaviour behaviour)
		{
			if (executionOrder == null)
			{
				executionOrder = Settings.Read("ScriptExecutionOrder.txt");
			}
			return executionOrder.TryGetValue(behaviour.GetType().Name, out int order) ? order : 0;
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.Live)
				{
					foreach (Component c in go.components.ToArray())
					{
						if (c is MonoBehaviour mb && !mb.destroyed)
						{
							live.Add(mb);
						}
					}
				}
			}
			return live.OrderBy(ExecutionOrder).ToList();
		}

		private static void SendAll(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.started && mb.enabled && mb.gameObject.Live && !mb.destroyed)
				{
					Send(mb, message);
				}
			}
		}

		/// <summary>
		/// Runs FixedUpdate once per frame with that frame's own deltaTime, unlike Unity, which
		/// steps it on a fixed timestep zero or more times per frame.
		/// </summary>
		internal static void Frame(float seconds)
		{
			Time.frameCount += 1;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += seconds;

			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				Awake(mb);
			}
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.started && mb.enabled)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			}
			SendAll("FixedUpdate");
			MoveBodies();
			SendAll("Update");
			RunCoroutines();
			SendAll("LateUpdate");
			SendAll("OnGUI");
			DestroyDue();
			LoadQueuedLevels();

			Input.touches = new Touch[0];
			Input.keysDown.Clear();
		}

		/// <summary>
		/// Moves bodies by velocity and gravity only: nothing is pushed apart and no collision
		/// messages are sent, as Unity's physics would do.
		/// </summary>
		private static void MoveBodies()
		{
			foreach (GameObject go in objects.ToArray())
			{
				Rigidbody body = go.Live ? go.GetComponent<Rigidbody>() : null;
				if (body == null || body.isKinematic || body.constraints == RigidbodyConstraints.FreezeAll)
				{
					continue;
				}
				if (body.useGravity)
				{
					body.velocity = body.velocity + new Vector3(0f, -9.81f, 0f) * Time.deltaTime;
				}
				go.transform.position = go.transform.position + body.velocity * Time.deltaTime;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		private static void Step(Coroutine co)
		{
			co.steppedFrame = Time.frameCount;
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				return;
			}
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == null)
				{
					co.done = true;
				}
				else if (!co.done && co.owner.gameObject.Live && Time.frameCount > co.steppedFrame && Time.time + 1e-5f >= co.resumeAt)
				{
					Step(co);
				}
			}
			coroutines.RemoveAll(co => co.done);
		}

		private static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> due in pendingDestroys.ToArray())
			{
				if (Time.time + 1e-5f >= due.Value)
				{
					pendingDestroys.Remove(due);
					DestroyNow(due.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj is GameObject go)
			{
				SendOnDestroy(go);
				MarkDestroyed(go);
				Transform parent = go.transform.parent;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void SendOnDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					Send(mb, "OnDestroy");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				SendOnDestroy(child.gameObject);
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				MarkDestroyed(child.gameObject);
			}
		}

		/// <summary>
		/// Loads no objects of the new level; it only destroys root objects that are neither kept
		/// on load nor prefabs.
		/// </summary>
		private static void LoadQueuedLevels()
		{
			while (Application.queuedLevels.Count > 0)
			{
				string level = Application.queuedLevels[0];
				Application.queuedLevels.RemoveAt(0);
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad && !go.isPrefab)
					{
						DestroyNow(go);
					}
				}
				loadedLevels.Add(level);
				if (!levelIndexes.ContainsKey(level))
				{
					// The index given to OnLevelWasLoaded is the order in which a level was first
					// loaded here, counting from 0, not the level's build index as in Unity.
					levelIndexes[level] = levelIndexes.Count;
				}
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					Send(mb, "OnLevelWasLoaded", levelIndexes[level]);
				}
			}
		}

		/// <summary>
		/// A clone of the original's whole object, named "name(Clone)"; scripts get their public fields
		/// copied, and references into the original's hierarchy point into the clone's.
		/// </summary>
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<MonoBehaviour, MonoBehaviour>> scripts = new List<KeyValuePair<MonoBehaviour, MonoBehaviour>>();
			GameObject copy = CloneTree(source, null, map, scripts);
			copy.name = source.name + "(Clone)";
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;

			foreach (KeyValuePair<MonoBehaviour, MonoBehaviour> pair in scripts)
			{
				for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				{
					// Only public fields are copied, so private fields marked SerializeField keep
					// their constructed defaults, unlike in Unity's Instantiate.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					{
						if (!f.IsNotSerialized && !f.IsInitOnly)
						{
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
						}
					}
				}
			}
			foreach (KeyValuePair<MonoBehaviour, MonoBehaviour> pair in scripts)
			{
				if (pair.Value.gameObject.Live)
				{
					Awake(pair.Value);
				}
			}
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<MonoBehaviour, MonoBehaviour>> scripts)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.isPrefab = false;
			map[source] = copy;
			map[source.transform] = source.transform.CloneFor(copy);
			if (parent != null)
			{
				parent.children.Add(copy.transform);
				copy.transform.parentTransform = parent;
			}
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component made;
				if (c is MonoBehaviour mb)
				{
					MonoBehaviour script = (MonoBehaviour)Activator.CreateInstance(c.GetType(), true);
					script.gameObject = copy;
					script.enabled = mb.enabled;
					scripts.Add(new KeyValuePair<MonoBehaviour, MonoBehaviour>(mb, script));
					made = script;
				}
				else
				{
					made = c.CloneFor(copy);
				}
				map[c] = made;
				copy.components.Add(made);
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copy.transform, map, scripts);
			}
			copy.active = source.active;
			return copy;
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped))
			{
				return mapped;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; ++i)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}
	}
}
