/*
 * Scene step with no data that passes itself to AdventureManager.OpenDoor and finishes when that
 * call invokes ended.
 */
using UnityEngine;
using System;

public class CommandOpenDoor : AdventureCommand
{
    public CommandOpenDoor()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.OpenDoor(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
