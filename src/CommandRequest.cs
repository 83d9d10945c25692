/*
 * Scene step that hands a mission id to AdventureManager.SetRequest and finishes when that call
 * invokes ended.
 */
using System;

public class CommandRequest : AdventureCommand
{
    public int MissionId;

    public CommandRequest(int missionId)
    {
        this.MissionId = missionId;
    }

    public CommandRequest(AdventureMasterData.Param param)
    {
        // Empty or non-numeric text gives mission id 0.
        int.TryParse(param.parameter1, out this.MissionId);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.SetRequest(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
