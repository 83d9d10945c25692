/*
 * Runs queued callback-style tasks strictly one after another. Each task receives a done callback,
 * and calling it starts the next task; after the last one, onCompleted runs. Add is ignored for
 * null tasks or while the queue is playing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SingleTask
{
	private bool mIsPlaying;
	
	private readonly List<Action<Action>> mList = new List<Action<Action>>();

	public void Add(Action<Action> task)
	{
		if (task == null || mIsPlaying) 
		{
			return;
		}
		mList.Add(task);
	}

	public void Play(Action onCompleted = null)
	{
		if (onCompleted == null)
		{
			onCompleted = () => { };
		}

		// 進行するタスクがなければ即時終了とする。
		if (mList.Count <= 0)
		{
			// An empty queue completes at once, inside Play.
			onCompleted();
			return;
		}

		var count = 0;
		Action task = null;
		task = () =>
		{
			if (mList.Count <= count)
			{
				onCompleted();
				mIsPlaying = false;
				return;
			}

			// Each step's done callback is cleared after its first call, so a task that reports
			// done twice advances the queue only once.
			var nextTask = task;
			mList[count++](() =>
			{
				if (nextTask == null)
				{
					return;
				}
				nextTask();
				nextTask = null;
			});
		};
		// Set before the first task runs, so Add calls made from inside a task are ignored.
		mIsPlaying = true;
		task();
	}
}
