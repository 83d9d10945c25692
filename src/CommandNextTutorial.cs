/*
 * Scene step with no data that passes itself and the caller's onEnded straight to
 * AdventureManager.NextTutorial, so the scene moves on when that call invokes it.
 */
using UnityEngine;
using System;

public class CommandNextTutorial : AdventureCommand
{
    public CommandNextTutorial()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial(this, onEnded);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
