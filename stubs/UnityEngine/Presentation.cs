// Stand-in for UnityEngine's presentation types (renderers, sprites, textures, materials, animator,
// audio, particles, cameras, physics and navigation), written for this project. Nothing is
// drawn, heard or simulated here: each keeps the values set on it; Animator stores its parameters;
// a screen capture is a blank image that EncodeToPNG turns into a real PNG and LoadImage reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>A PNG of the texture's size; its pixels are blank (nothing is rendered here).</summary>
		public byte[] EncodeToPNG()
		{
			using (var ms = new MemoryStream())
			{
				ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				var header = new MemoryStream();
				WriteInt(header, width);
				WriteInt(header, height);
				header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
				Chunk(ms, "IHDR", header.ToArray());
				var raw = new MemoryStream();
				using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				{
					var row = new byte[1 + width * 4];
					for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
				}
				Chunk(ms, "IDAT", raw.ToArray());
				Chunk(ms, "IEND", new byte[0]);
				return ms.ToArray();
			}
		}

		/// <summary>Reads the size of a PNG; false for data that is not one.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only a PNG is read here, and only its size: the pixels stay blank, and JPG data
			// returns false, unlike Unity, which decodes PNG or JPG into the texture's pixels.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		static void WriteInt(Stream s, int v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			s.Write(body, 0, body.Length);
			WriteInt(s, (int)Crc(body));
		}

		static uint Crc(byte[] bytes)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public static class ScreenCapture
	{
		/// <summary>A blank image of the screen's size.</summary>
		public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The pivot argument is ignored in this stub, unlike Unity, which keeps it as the
			// sprite's pivot.
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out var c) ? c : Color.white; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Renderer : Component
	{
		Material materialValue;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// The getter returns the stored material itself, or a new blank one when none is set,
		/// unlike Unity, which makes this renderer its own copy of the shared material on first
		/// access.
		/// </summary>
		public Material material { get { return materialValue ?? (materialValue = new Material()); } set { materialValue = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Font font { get; set; }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
		public int fullPathHash { get; internal set; }
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	/// <summary>
	/// Keeps its parameters and the state last asked for. No clip is here: the current state plays
	/// as a one-second loop, so its normalized time grows by the frame time while it is enabled.
	/// </summary>
	public class Animator : Behaviour
	{
		public bool keepAnimatorControllerStateOnDisable { get; set; }

		/// <summary>The parameters set so far (no controller asset defines them here).</summary>
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				var list = new List<AnimatorControllerParameter>();
				foreach (var p in this.parameters_)
					list.Add(new AnimatorControllerParameter { name = p.Key, type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float });
				foreach (var t in triggers) list.Add(new AnimatorControllerParameter { name = t, type = AnimatorControllerParameterType.Trigger });
				return list.ToArray();
			}
		}

		readonly Dictionary<string, object> parameters_ = new Dictionary<string, object>();
		readonly HashSet<string> triggers = new HashSet<string>();
		AnimatorStateInfo state;

		public float speed { get; set; } = 1f;

		/// <summary>
		/// string.GetHashCode is randomized per process on modern .NET, so these hashes change
		/// between runs, unlike Unity, whose StringToHash gives the same value for a name every
		/// time.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void SetBool(string name, bool value) { parameters_[name] = value; }
		public bool GetBool(string name) { return parameters_.TryGetValue(name, out var v) && v is bool b && b; }
		public void SetInteger(string name, int value) { parameters_[name] = value; }
		public int GetInteger(string name) { return parameters_.TryGetValue(name, out var v) && v is int i ? i : 0; }
		public void SetTrigger(string name) { triggers.Add(name); }

		/// <summary>True while a trigger set with SetTrigger has not been reset (for the host to read).</summary>
		public bool IsTriggerSet(string name) { return triggers.Contains(name); }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }
		/// <summary>
		/// The layer argument is ignored and there is a single state for all layers, unlike Unity,
		/// which plays the state on the given layer.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
		{
			state = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = normalizedTime };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }

		void Update() { state.normalizedTime += Time.deltaTime * speed; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop or Pause, because no clip runs out here, unlike Unity,
		/// where it turns false once a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public MinMaxCurve(float constant) { this.constant = constant; }
			public MinMaxCurve(float min, float max) { constant = max; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			/// <summary>
			/// The colour is dropped in this stub, unlike Unity, where a MinMaxGradient keeps the
			/// colour it was built from.
			/// </summary>
			public MinMaxGradient(Color color) { }
		}

		/// <summary>A module is a view on its system's settings, as in Unity.</summary>
		public struct MainModule
		{
			internal ParticleSystem system;
			public float simulationSpeed { get { return system.Get("simulationSpeed", 1f); } set { system.settings["simulationSpeed"] = value; } }
			public MinMaxCurve startSize { get { return system.Get("startSize", new MinMaxCurve(1f)); } set { system.settings["startSize"] = value; } }
			public MinMaxCurve startSpeed { get { return system.Get("startSpeed", new MinMaxCurve(5f)); } set { system.settings["startSpeed"] = value; } }
			public MinMaxCurve startLifetime { get { return system.Get("startLifetime", new MinMaxCurve(5f)); } set { system.settings["startLifetime"] = value; } }
			public MinMaxCurve startRotationY { get { return system.Get("startRotationY", new MinMaxCurve(0f)); } set { system.settings["startRotationY"] = value; } }
			public MinMaxCurve startRotationZ { get { return system.Get("startRotationZ", new MinMaxCurve(0f)); } set { system.settings["startRotationZ"] = value; } }
			public MinMaxGradient startColor { get { return system.Get("startColor", new MinMaxGradient(Color.white)); } set { system.settings["startColor"] = value; } }
			public bool startRotation3D { get { return system.Get("startRotation3D", false); } set { system.settings["startRotation3D"] = value; } }
			public int maxParticles { get { return system.Get("maxParticles", 1000); } set { system.settings["maxParticles"] = value; } }
		}

		public struct EmissionModule
		{
			internal ParticleSystem system;
			public MinMaxCurve rateOverTime { get { return system.Get("rateOverTime", new MinMaxCurve(10f)); } set { system.settings["rateOverTime"] = value; } }
		}

		public struct ForceOverLifetimeModule
		{
			internal ParticleSystem system;
			public MinMaxCurve x { get { return system.Get("forceX", new MinMaxCurve(0f)); } set { system.settings["forceX"] = value; } }
		}

		readonly Dictionary<string, object> settings = new Dictionary<string, object>();

		T Get<T>(string key, T fallback) { return settings.TryGetValue(key, out var v) ? (T)v : fallback; }

		public MainModule main { get { return new MainModule { system = this }; } }
		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule { system = this }; } }
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { }
	}

	public struct Ray { }

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
	}

	public class Collider : Component
	{
		public Bounds bounds { get { return new Bounds { center = transform.position }; } }
	}

	public static class Physics
	{
		/// <summary>No physics scene is simulated here: a ray meets nothing.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo); }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName)
		{
			// An unknown name is appended and gets a new index here, so the first unknown name
			// gets 6, unlike Unity, which returns -1 for a layer name that is not defined.
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public class Rigidbody : Component
	{
		bool sleeping;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool IsSleeping() { return sleeping || velocity == Vector3.zero && angularVelocity == Vector3.zero; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var go = GameObject.FindWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		/// <summary>A blank ray (no projection is kept here, and no physics scene reads a ray).</summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }

		/// <summary>The screen point taken as a world point in front of the camera at position.z.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + new Vector3(position.x, position.y, position.z); }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathInvalid }

	/// <summary>No navigation mesh here: an agent takes a destination and does not move.</summary>
	public class NavMeshAgent : Behaviour
	{
		public bool isStopped { get; set; }
		public Vector3 velocity { get; set; }
		public NavMeshPathStatus pathStatus { get; set; } = NavMeshPathStatus.PathComplete;
		public bool hasPath { get; private set; }

		public void ResetPath() { hasPath = false; }

		public bool SetDestination(Vector3 target)
		{
			hasPath = true;
			return true;
		}
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
	}
}
