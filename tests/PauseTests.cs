/*
 * Checks PauseManager's delayed pause end to end. StartPause arms a delay, after which objects
 * under the manager go still while the listed ones keep running. EndPause restores everything and
 * also cancels a pause that is still waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class PauseTests : EngineTest
{
	[Fact]
	public void WhatLiesUnderTheManagerStopsAfterTheDelayAndResumesTheIgnoredKeepsRunning()
	{
		GameScene.Main();
		var pause = SingletonMonoBehaviour<PauseManager>.Instance;
		var world = GameScene.Child<AnimationChecker>(pause, "World");
		var animator = world.gameObject.AddComponent<Animator>();
		var agent = world.gameObject.AddComponent<NavMeshAgent>();
		var window = GameScene.Child<AnimationChecker>(pause, "Window");
		EngineHost.Step(Frame);

		pause.StartPause(new List<GameObject> { window.gameObject }, 0.5f);
		// 0.45 s is still short of the 0.5 s delay; the next 0.1 s carries the total to 0.55 s,
		// past it.
		Run(0.45f);
		Assert.False(pause.IsPause);
		Assert.True(world.enabled);

		Run(0.1f);
		Assert.True(pause.IsPause);
		// The components are checked only after one more frame has been stepped.
		EngineHost.Step(Frame);
		Assert.False(world.enabled);
		Assert.False(animator.enabled);
		Assert.True(agent.isStopped);
		Assert.True(window.enabled);

		pause.EndPause();
		EngineHost.Step(Frame);
		Assert.False(pause.IsPause);
		Assert.True(world.enabled);
		Assert.True(animator.enabled);
		Assert.False(agent.isStopped);
		Assert.Empty(pause.IgnoreGameObjects);
	}

	[Fact]
	public void APauseStillWaitingWhenThePauseEndsNeverComes()
	{
		GameScene.Main();
		var pause = SingletonMonoBehaviour<PauseManager>.Instance;
		var world = GameScene.Child<AnimationChecker>(pause, "World");
		EngineHost.Step(Frame);

		pause.StartPause(null, 0.5f);
		Run(0.2f);
		// EndPause comes at 0.2 s; the next 0.5 s runs to 0.7 s, well past the first delay, yet no
		// pause may arrive.
		pause.EndPause();
		Run(0.5f);
		Assert.False(pause.IsPause);
		Assert.True(world.enabled);

		pause.StartPause(null, 0.5f);
		Run(0.55f);
		Assert.True(pause.IsPause);
	}
}
