using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world: the stand-in forgotten and every static of the game's scripts
/// set back to its first value, as on a new start of the game.
/// </summary>
public abstract class GameTest
{
	private static readonly Dictionary<FieldInfo, object> firstValues = new Dictionary<FieldInfo, object>();

	protected GameTest()
	{
		Host.Reset();
		if (firstValues.Count == 0)
		{
			foreach (Type type in typeof(MainScript).Assembly.GetTypes())
			{
				if (!type.IsGenericTypeDefinition)
				{
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!field.IsLiteral && !field.IsInitOnly)
						{
							firstValues[field] = Copy(field.GetValue(null));
						}
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			first.Key.SetValue(null, Copy(first.Value));
		}
	}

	/// <summary>A copy of a first value that the game may change in place: arrays, lists and its own objects.</summary>
	private static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		if (value is ArrayList list)
		{
			return new ArrayList(list);
		}
		if (value != null && value.GetType().Assembly == typeof(MainScript).Assembly && !value.GetType().IsEnum)
		{
			object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				field.SetValue(copy, Copy(field.GetValue(value)));
			}
			return copy;
		}
		return value;
	}

	protected const float FrameTime = 1f / 60f;

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; ++i)
		{
			Host.Frame(FrameTime);
		}
	}

	protected static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / FrameTime)); }

	/// <summary>One frame with a finger at the point in the given phase.</summary>
	protected static void Touch(Vector2 at, TouchPhase phase, int finger = 0)
	{
		Host.Touches(new UnityEngine.Touch(at, finger, phase));
		Host.Frame(FrameTime);
	}

	/// <summary>A tap: the finger goes down on one frame and up on the next.</summary>
	protected static void Tap(Vector2 at)
	{
		Touch(at, TouchPhase.Began);
		Touch(at, TouchPhase.Ended);
	}

	protected static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go;
	}

	protected static T Make<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>A GUITexture button covering the given screen pixels, with the script T on it.</summary>
	protected static T Button<T>(string name, float x, float y, float width, float height, Transform parent = null) where T : Component
	{
		GameObject go = Make(name, parent);
		go.AddComponent<GUITexture>().pixelInset = new Rect(x, y, width, height);
		return go.AddComponent<T>();
	}

	protected static Vector2 CentreOf(Component button) { return button.guiTexture.GetScreenRect().center; }

	/// <summary>The first scene's object, with MainScript run for its first frame (mode Starfire).</summary>
	protected static GameObject StartGame()
	{
		GameObject main = Make("Main");
		main.AddComponent<MainScript>();
		Frames(1);
		return main;
	}

	/// <summary>EndLevel set, as a scene's script sets it, and one frame for MainScript to act.</summary>
	protected static void EndLevel()
	{
		MainScript.EndLevel = true;
		Frames(1);
	}

	/// <summary>From Starfire through the menus into the level queued as name.</summary>
	protected static void PlayLevel(string name)
	{
		EndLevel();
		EndLevel();
		EndLevel();
		MainScript.LevelToLoad = name;
		EndLevel();
	}

	/// <summary>From a level, through the warp-out and the complete screen, into the level queued as name.</summary>
	protected static void PlayNextLevel(string name)
	{
		MainScript.LevelToLoad = name;
		EndLevel();
		Frames(2);
	}

	/// <summary>The live object of that name in the scene, as a test reads it off the world.</summary>
	protected static GameObject Find(string name) { return World.objects.Find(go => go.name == name && !go.isPrefab); }

	protected static int Count(string name) { return World.objects.FindAll(go => go.name == name && !go.isPrefab).Count; }

	/// <summary>The level's camera, ten units in front of the play plane.</summary>
	protected static GameObject MakeCamera()
	{
		GameObject camera = Make("Camera");
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	/// <summary>The ship as a level holds it: body, health, collider, no warp-in and no spawn guard.</summary>
	protected static PlayerScript Ship()
	{
		GameObject ship = Make("Ship");
		ship.AddComponent<Rigidbody>().useGravity = false;
		ship.AddComponent<Collider>();
		HealthScript health = ship.AddComponent<HealthScript>();
		health.health = 10f;
		health.onlyTakeDamageFromPlayer = false;
		PlayerScript player = ship.AddComponent<PlayerScript>();
		player.spawnInvulnerableTimeSeconds = 0f;
		return player;
	}

	/// <summary>A bullet prefab: a body without gravity and a BulletScript.</summary>
	protected static GameObject Weapon(string name, float autoFireTimeSeconds = 9999f)
	{
		GameObject weapon = Host.Prefab(name);
		weapon.AddComponent<Rigidbody>().useGravity = false;
		BulletScript bullet = weapon.AddComponent<BulletScript>();
		bullet.speed = 10f;
		bullet.autoFireTimeSeconds = autoFireTimeSeconds;
		return weapon;
	}

	/// <summary>A trigger that activates the given seconds after its first frame.</summary>
	protected static TriggerScript Trigger(string name, float seconds)
	{
		TriggerScript trigger = Make<TriggerScript>(name);
		trigger.triggerTimeGreaterOrEqual = seconds;
		return trigger;
	}
}
