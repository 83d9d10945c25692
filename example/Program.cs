// The start: does what Unity's player does for the first scene and no more. It creates the first
// scene's object (Boot), steps frames at a fixed frame time, prints each scene the game asks for,
// and ends on Application.Quit or after the frame limit (the first argument, 600 by default).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const float FrameTime = 1f / 60f;

	public static int Main(string[] args)
	{
		int frameLimit = args.Length > 0 ? int.Parse(args[0]) : 600;
		SceneManager.SceneRequested += (name, mode) =>
			Console.WriteLine("frame " + EngineHost.Frame + ": scene " + name + " requested (" + mode + ")");

		new GameObject("Boot").AddComponent<Boot>();
		while (EngineHost.Frame < frameLimit && !Application.isQuitRequested)
		{
			EngineHost.Step(FrameTime);
		}
		Console.WriteLine(Application.isQuitRequested ? "quit at frame " + EngineHost.Frame : "frame limit " + frameLimit + " reached");
		return 0;
	}
}
