// Stand-in for the game engine's scripting API; not the engine.
// The engine's own components: nothing is drawn or heard, each keeps its values so that a test
// can read them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Material : Object
	{
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		internal readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		internal readonly HashSet<string> properties = new HashSet<string> { "_Color", "_MainTex" };

		internal Material() { }

		public Color color { get; set; } = Color.white;

		public bool HasProperty(string propertyName) { return properties.Contains(propertyName); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

		internal Material Copy()
		{
			Material m = new Material { color = color };
			m.properties.UnionWith(properties);
			return m;
		}
	}

	public class Renderer : Component
	{
		private Material ownMaterial;

		public bool enabled { get; set; } = true;

		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } internal set { ownMaterial = value; } }

		internal override Component CloneFor(GameObject go)
		{
			Renderer r = (Renderer)base.CloneFor(go);
			r.ownMaterial = ownMaterial?.Copy();
			return r;
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; internal set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
	}

	public class Collider : Component
	{
		internal Vector3? size;

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds
		{
			get
			{
				// The box is axis-aligned from the scale alone and ignores rotation, unlike Unity,
				// whose bounds enclose the rotated collider.
				Vector3 s = size ?? transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Bounds b = bounds;
			Vector3 lo = b.min;
			Vector3 hi = b.max;
			return new Vector3(Math.Clamp(p.x, lo.x, hi.x), Math.Clamp(p.y, lo.y, hi.y), Math.Clamp(p.z, lo.z, hi.z));
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; internal set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			// Both mode and mass are ignored and force times deltaTime is added straight to
			// velocity, unlike Unity, where the ForceMode decides how mass and the time step
			// apply.
			velocity = velocity + force * Time.deltaTime;
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public sealed class SpringJoint : Joint
	{
		public float damper { get; set; }
		public float maxDistance { get; set; }
		public float minDistance { get; set; }
		public float spring { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		internal float length;

		internal AnimationClip() { }
	}

	public sealed class Animation : Behaviour
	{
		internal List<KeyValuePair<string, AnimationClip>> clips = new List<KeyValuePair<string, AnimationClip>>();
		internal string playing;
		private int startFrame;
		private float until;

		public bool playAutomatically { get; set; } = true;
		public bool animatePhysics { get; internal set; }

		public bool isPlaying
		{
			get { return playing != null && (Time.frameCount == startFrame || Time.time < until); }
		}

		public void AddClip(AnimationClip clip, string newName) { clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip)); }

		public bool Play() { return clips.Count > 0 && Play(clips[0].Key); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		/// <summary>
		/// The clip starts at once and fadeLength and mode are ignored, unlike Unity, which blends
		/// over the fade time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

		public bool Play(string animation)
		{
			foreach (KeyValuePair<string, AnimationClip> clip in clips)
			{
				if (clip.Key == animation)
				{
					playing = animation;
					startFrame = Time.frameCount;
					until = Time.time + (clip.Value != null ? clip.Value.length : 0f);
					return true;
				}
			}
			return false;
		}

		public void Stop() { playing = null; }

		internal override Component CloneFor(GameObject go)
		{
			Animation a = (Animation)base.CloneFor(go);
			a.clips = new List<KeyValuePair<string, AnimationClip>>(clips);
			a.playing = null;
			return a;
		}
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }

		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		internal static readonly List<AudioClip> playedAtPoint = new List<AudioClip>();
		internal List<AudioClip> oneShots = new List<AudioClip>();
		private float until = float.NegativeInfinity;
		private int startFrame = -1;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public int priority { get; set; } = 128;

		public bool isPlaying { get { return Time.frameCount == startFrame || Time.time < until; } }

		public void Play()
		{
			startFrame = Time.frameCount;
			until = Time.time + (clip != null ? clip.length : 0f);
		}

		public void Stop()
		{
			startFrame = -1;
			until = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { playedAtPoint.Add(clip); }

		internal override Component CloneFor(GameObject go)
		{
			AudioSource a = (AudioSource)base.CloneFor(go);
			a.oneShots = new List<AudioClip>();
			a.Stop();
			return a;
		}
	}

	public sealed class Font : Object
	{
		internal Font() { }
	}

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return new Rect(); }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Rect inset = pixelInset;
			return new Rect(p.x * Screen.width + inset.x, p.y * Screen.height + inset.y, inset.width, inset.height);
		}
	}

	public sealed class GUIText : GUIElement
	{
		private Material textMaterial;

		public string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Vector2 pixelOffset { get; set; }
		public Material material { get { return textMaterial ?? (textMaterial = new Material()); } }

		/// <summary>Anchored at its bottom left; each character half the font size wide, each line the font size high.</summary>
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			float size = fontSize > 0 ? fontSize : 16f;
			string[] lines = (text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y, longest * size * 0.5f, lines.Length * size);
		}

		internal override Component CloneFor(GameObject go)
		{
			GUIText t = (GUIText)base.CloneFor(go);
			t.textMaterial = textMaterial?.Copy();
			return t;
		}
	}

	/// <summary>One plain orthographic projection that shows halfHeight world units above and below its centre.</summary>
	public sealed class Camera : Behaviour
	{
		internal float halfHeight = 10f;

		public static Camera main
		{
			get
			{
				// Returns the first enabled camera on any live object in creation order, unlike
				// Unity, which looks only at cameras tagged MainCamera.
				foreach (GameObject go in World.objects)
				{
					Camera c = go.Live ? go.GetComponent<Camera>() : null;
					if (c != null && c.enabled)
					{
						return c;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		private float HalfWidth { get { return halfHeight * Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((d.x / HalfWidth + 1f) * 0.5f * Screen.width, (d.y / halfHeight + 1f) * 0.5f * Screen.height, d.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 offset = new Vector3((v.x * 2f - 1f) * HalfWidth, (v.y * 2f - 1f) * halfHeight, 0f);
			return new Ray(transform.position + transform.rotation * offset, transform.forward);
		}
	}

	/// <summary>The glow around an object, which the scripts look up by name.</summary>
	public sealed class Halo : Behaviour { }

	public sealed class ParticleEmitter : Component
	{
		internal float simulated;

		public bool emit { get; internal set; } = true;
		public Vector3 localVelocity { get; set; }
		public float minEnergy { get; set; }
		public float maxEnergy { get; set; }
		public float minSize { get; set; }
		public float maxSize { get; set; }

		public void Simulate(float deltaTime) { simulated += deltaTime; }
	}

	public sealed class ParticleSystem : Component
	{
		internal float duration;
		internal float startTime = Time.time;

		/// <summary>
		/// Aliveness comes from elapsed time against duration only, unlike Unity, which also counts
		/// particles that are still alive.
		/// </summary>
		public bool IsAlive() { return Time.time - startTime < duration; }

		internal override Component CloneFor(GameObject go)
		{
			ParticleSystem p = (ParticleSystem)base.CloneFor(go);
			p.startTime = Time.time;
			return p;
		}
	}

	public sealed class Collision
	{
		internal Collision() { }

		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public struct ContactPoint
	{
		public Collider otherCollider { get; internal set; }
	}
}
