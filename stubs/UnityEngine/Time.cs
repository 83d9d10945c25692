// Stand-in for UnityEngine.Time, Debug and the coroutine yield instructions, written for this
// project. Time advances only when the host steps a frame (EngineHost.Step).
using System;
using System.Collections;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float frameTime)
		{
			// Unity caps deltaTime at Time.maximumDeltaTime; here a frame of any length is taken
			// whole, times timeScale.
			deltaTime = frameTime * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = time = 0f;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message?.ToString() ?? "Null"); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
