/*
 * Scene step with no data that passes itself to AdventureManager.GameClear and finishes when that
 * call invokes ended.
 */
using UnityEngine;
using System;

public class CommandGameClear : AdventureCommand
{
    public CommandGameClear()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.GameClear(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
