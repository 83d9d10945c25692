/*
 * Scene step with no data that asks AdventureManager to change the UI and finishes when that call
 * invokes ended.
 */
using System;

public class CommandChangeUI : AdventureCommand
{
    public CommandChangeUI()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.ChangeUI(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
