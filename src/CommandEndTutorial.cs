/*
 * Scene step with no data that hands itself to AdventureManager.EndTutorial and finishes when that
 * call invokes ended.
 */
using System;

public class CommandEndTutorial : AdventureCommand
{
    public CommandEndTutorial()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.EndTutorial(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
