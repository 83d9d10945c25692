/*
 * Scene step that calls Wrap_GuestManager.DeleteAllCreature and then ends in the same call,
 * without waiting for anything.
 */
using UnityEngine;
using System;

public class CommandDeleteAllCreature : AdventureCommand
{
    public CommandDeleteAllCreature()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        SingletonMonoBehaviour<Wrap_GuestManager>.Instance.DeleteAllCreature();
        onEnded.Invoke();
    }
}
