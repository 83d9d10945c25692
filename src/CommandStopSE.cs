/*
 * Scene step with no data that passes itself to AdventureManager.StopSE and finishes when that
 * call invokes ended.
 */
using System;

public class CommandStopSE : AdventureCommand
{
    public CommandStopSE()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.StopSE(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
