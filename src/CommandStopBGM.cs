/*
 * Scene step with no data that passes itself to AdventureManager.StopBGM and finishes when that
 * call invokes ended.
 */
using System;

public class CommandStopBGM : AdventureCommand
{
    public CommandStopBGM()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.StopBGM(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
