/*
 * Scene step that shows or hides the goal display through AdventureManager.ShowHideGoal, ending
 * when that call invokes ended.
 */
using System;

public class CommandGoal : AdventureCommand
{
    public bool IsShow;

    public CommandGoal(bool isShow)
    {
        this.IsShow = isShow;
    }

    public CommandGoal(AdventureMasterData.Param param)
    {
        // A blank or unreadable first cell gives false.
        bool.TryParse(param.parameter1, out this.IsShow);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.ShowHideGoal(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
