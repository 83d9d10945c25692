// Stand-in for UnityEngine.SceneManagement, Input, Screen and Cursor, written for this project.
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
		public bool isLoaded { get { return name != null && SceneManager.loaded.Contains(name); } }
		public bool IsValid() { return name != null; }
	}

	public static class SceneManager
	{
		internal static readonly List<string> loaded = new List<string>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

		/// <summary>Every scene asked for since the last reset, in order.</summary>
		public static List<string> Requests { get; } = new List<string>();

		/// <summary>Called once per request, when the game asks for a scene.</summary>
		public static event Action<string, LoadSceneMode> SceneRequested;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() { EngineHost.FrameEnded += Apply; }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			Requests.Add(sceneName);
			pending.Add((sceneName, mode, op));
			SceneRequested?.Invoke(sceneName, mode);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			loaded.Remove(sceneName);
			return new AsyncOperation { isDone = true };
		}

		public static Scene GetActiveScene() { return new Scene { name = loaded.FirstOrDefault() }; }

		public static int sceneCount { get { return loaded.Count; } }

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
				p.op.isDone = true;
				sceneLoaded?.Invoke(new Scene { name = p.name }, p.mode);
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
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	/// <summary>The host sets what is held, pressed and released for the next frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; set; } = "";
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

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
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }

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
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
