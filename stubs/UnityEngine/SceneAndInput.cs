// Stand-in for UnityEngine.SceneManagement, Input and Screen, written for this project.
// No scene file is here: SceneManager records each scene asked for (the host prints them) and a
// single load destroys the objects not kept by DontDestroyOnLoad at the end of the frame. Input is
// what the host sets for the coming frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static readonly List<string> loaded = new List<string>();
		static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();

		/// <summary>Every scene asked for since the last reset, in order.</summary>
		public static List<string> Requests { get; } = new List<string>();

		/// <summary>Called once per request, when the game asks for a scene.</summary>
		public static event Action<string, LoadSceneMode> SceneRequested;

		static SceneManager() { EngineHost.FrameEnded += Apply; }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Requests.Add(sceneName);
			pending.Add((sceneName, mode));
			SceneRequested?.Invoke(sceneName, mode);
		}

		public static Scene GetActiveScene() { return new Scene { name = loaded.FirstOrDefault() }; }

		static void Apply()
		{
			foreach (var p in pending.ToArray())
			{
				pending.Remove(p);
				if (p.mode == LoadSceneMode.Single)
				{
					EngineHost.DestroySceneObjects();
					loaded.Clear();
				}
				loaded.Add(p.name);
			}
		}

		internal static void Reset()
		{
			loaded.Clear();
			pending.Clear();
			Requests.Clear();
		}
	}
}

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, A = 97, C = 99, D = 100, H = 104, V = 118, X = 120, Z = 122, Mouse0 = 323 }

	/// <summary>The host sets what is held, pressed and released for the next frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; set; } = "";

		/// <summary>Host: the key goes down this frame and stays held until Release.</summary>
		public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }

		/// <summary>Host: the key comes up this frame.</summary>
		public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			inputString = "";
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static bool fullScreen { get; set; }
	}
}
