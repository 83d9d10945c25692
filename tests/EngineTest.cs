using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps global state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine (no objects, time 0), a fresh pad, an empty PlayerPrefs
/// folder and the scene's Manager object.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected const float Frame = 1f / 60f;

	protected EngineTest()
	{
		EngineHost.Reset();
		InControl.InputManager.ActiveDevice = new InControl.InputDevice();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		GameScene.Manager();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>Steps whole frames until seconds have passed.</summary>
	protected static void Run(float seconds)
	{
		int frames = Mathf.CeilToInt(seconds / Frame - 0.001f);
		for (int i = 0; i < frames; i++) EngineHost.Step(Frame);
	}
}
