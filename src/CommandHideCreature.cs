/*
 * Scene step that asks AdventureManager.HideCreature to hide the creature with a given id and
 * finishes when ended is invoked.
 */
using System;

public class CommandHideCreature : AdventureCommand
{
    public int CreatureId;

    public CommandHideCreature(int creatureId)
    {
        this.CreatureId = creatureId;
    }

    public CommandHideCreature(AdventureMasterData.Param param)
    {
        // Empty or non-numeric text gives id 0.
        int.TryParse(param.parameter1, out this.CreatureId);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.HideCreature(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
