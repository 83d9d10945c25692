// Stand-in for the Unity player loop, written for this project. The host (the example or a test)
// calls EngineHost.Step(frameTime) once a frame: Start for new behaviours, Update, coroutines,
// LateUpdate, then end-of-frame destroys and scene loads. An exception in a callback is logged and
// the rest of the frame goes on, as in Unity. Reset() clears all global state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float waitUntil;
		internal int yieldFrame;
		internal bool stopped, done;
	}

	public static class EngineHost
	{
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Frames stepped since the last Reset.</summary>
		public static int Frame { get; private set; }

		/// <summary>Called at the end of every frame, after destroys (the stand-in's scene loads hook here).</summary>
		public static event Action FrameEnded;

		static readonly List<Func<bool>> everyUpdate = new List<Func<bool>>();

		/// <summary>Calls tick once a frame after the Updates, for as long as it returns true (libraries' frame hooks).</summary>
		public static void EveryUpdate(Func<bool> tick) { everyUpdate.Add(tick); }

		static bool resetting;

		/// <summary>
		/// Drops every object (without calling their OnDisable/OnDestroy, unlike a scene change) and
		/// clears the engine's global state (time, input, scenes).
		/// </summary>
		public static void Reset()
		{
			resetting = true;
			foreach (var go in all.ToArray()) DestroyNow(go);
			resetting = false;
			roots.Clear();
			all.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			everyUpdate.Clear();
			Frame = 0;
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.Reset();
			Application.isQuitRequested = false;
		}

		/// <summary>Runs one frame of frameTime seconds.</summary>
		public static void Step(float frameTime)
		{
			Frame++;
			Time.Advance(frameTime);
			foreach (var b in Behaviours().Where(b => !b.started && b.isActiveAndEnabled).ToArray())
			{
				if (b.started || !b.isActiveAndEnabled) continue;
				b.started = true;
				var result = Call(b, "Start");
				if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			foreach (var b in Behaviours().ToArray())
				if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (var tick in everyUpdate.ToArray())
			{
				bool keep;
				try { keep = tick(); }
				catch (Exception ex) { Debug.LogException(ex); keep = true; }
				if (!keep) everyUpdate.Remove(tick);
			}
			RunCoroutines(false);
			foreach (var b in Behaviours().ToArray())
				if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			// End-of-frame coroutines resume here, before the queued destroys below. In Unity,
			// destroyed objects are gone before rendering, so a WaitForEndOfFrame routine no
			// longer sees them.
			RunCoroutines(true);
			foreach (var d in destroyQueue.ToArray())
			{
				if (d.at > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
			FrameEnded?.Invoke();
			Input.EndFrame();
		}

		static IEnumerable<Behaviour> Behaviours()
		{
			foreach (var go in all.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is Behaviour b && !b.destroyed) yield return b;
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			foreach (var r in roots.ToArray())
				foreach (var go in Walk(r)) yield return go;
		}

		static IEnumerable<GameObject> Walk(GameObject go)
		{
			if (go.destroyed) yield break;
			yield return go;
			foreach (Transform c in go.transform)
				foreach (var g in Walk(c.gameObject)) yield return g;
		}

		internal static void Register(GameObject go)
		{
			all.Add(go);
			roots.Add(go);
		}

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

		/// <summary>Awake (once) and OnEnable for a component whose object is active in the hierarchy.</summary>
		internal static void Awaken(Component c)
		{
			if (!(c is Behaviour b) || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) Awaken(c);
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (c is Behaviour b && b.awoken && b.enabled) Call(b, "OnDisable");
				if (c is MonoBehaviour mb) StopCoroutines(mb);
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			destroyQueue.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			// A Transform passed here falls through to the last branch and is only flagged
			// destroyed. Unity refuses to destroy a Transform and logs an error instead.
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
				foreach (var d in go.disposeOnDestroy.ToArray()) d.Dispose();
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
				all.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.awoken && !resetting)
			{
				if (active && b.enabled) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			if (c is MonoBehaviour mb) StopCoroutines(mb);
			c.destroyed = true;
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methodCache.TryGetValue(key, out var cached)) return cached;
			MethodInfo found = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsAbstract);
			}
			return methodCache[key] = found;
		}

		/// <summary>Calls a message method by name (with one argument when the method takes one); logs what it throws.</summary>
		internal static bool Call(Component target, string name, object arg, bool withArg)
		{
			var m = withArg ? FindMethod(target.GetType(), name, 1) : null;
			object[] args = null;
			if (m != null) args = new[] { arg };
			else m = FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(target, args);
				if (result is IEnumerator e && target is MonoBehaviour mb && name != "Start") StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
			return true;
		}

		internal static object Call(Object target, string name)
		{
			var m = FindMethod(target.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, null);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines)
				if (co.owner == (object)owner) co.stopped = true;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			switch (co.waitingFor)
			{
				case null: return !endOfFrame && co.yieldFrame < Frame;
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds w: return !endOfFrame && Time.time >= co.waitUntil;
				case Coroutine other: return other.done || other.stopped;
				case AsyncOperation op: return op.isDone;
				default: return !endOfFrame && co.yieldFrame < Frame;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.stopped || co.done || co.owner.destroyed) { co.stopped = true; continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
			coroutines.RemoveAll(c => c.stopped || c.done);
		}

		static void Advance(Coroutine co)
		{
			while (!co.stopped && co.stack.Count > 0)
			{
				var top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingFor = y;
				co.yieldFrame = Frame;
				if (y is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
				if ((y is Coroutine other && (other.done || other.stopped)) || (y is AsyncOperation op && op.isDone)) continue;
				return;
			}
			co.done = true;
		}

		/// <summary>Objects not kept by DontDestroyOnLoad go when a single scene is loaded.</summary>
		internal static void DestroySceneObjects()
		{
			foreach (var r in roots.ToArray())
				if (!r.dontDestroyOnLoad) DestroyNow(r);
		}
	}
}
