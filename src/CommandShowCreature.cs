/*
 * Scene step that asks AdventureManager.ShowCreature to show the creature with a given id and ends
 * when that call invokes ended.
 */
using UnityEngine;
using System;

public class CommandShowCreature : AdventureCommand
{
    public int CreatureId;

    public CommandShowCreature(int creatureId)
    {
        this.CreatureId = creatureId;
    }

    public CommandShowCreature(AdventureMasterData.Param param)
    {
        // Empty or non-numeric text gives id 0.
        int.TryParse(param.parameter1, out this.CreatureId);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.ShowCreature(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
