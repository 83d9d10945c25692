/*
 * Scene step that sends a named character back through AdventureManager.CharacterReturn, with the
 * character read from the first cell of a sheet row.
 */
using System;

public class CommandCharacterReturn : AdventureCommand
{
    public AdventureCharacter Character;

    public CommandCharacterReturn(AdventureCharacter character)
    {
        this.Character = character;
    }

    public CommandCharacterReturn(AdventureMasterData.Param param)
    {
        // An empty cell gives None; a name that matches no AdventureCharacter member, ignoring
        // case, throws.
        this.Character = param.parameter1 == string.Empty ? AdventureCharacter.None : (AdventureCharacter)Enum.Parse(typeof(AdventureCharacter), param.parameter1, true);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            // The caller's onEnded, not the step's ended, is handed to CharacterReturn, so the
            // scene advances when CharacterReturn invokes it.
            SingletonMonoBehaviour<AdventureManager>.Instance.CharacterReturn(this, onEnded);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
