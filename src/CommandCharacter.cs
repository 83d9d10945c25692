/*
 * Scene step that places a character at a stage position with a reaction;
 * AdventureManager.SetCharacter reads all five fields and reports back through ended.
 */
using System;

public class CommandCharacter : AdventureCommand
{
    public AdventurePosition Position;
    public AdventureCharacter Character;
    public CharacterReaction Reaction;
    public int CreatureId;
    public int CameraNumber;

    /// <summary>
    /// The arguments put the position first, but the sheet row holds the character in column one
    /// and the position in column two.
    /// </summary>
    public CommandCharacter(AdventurePosition position, AdventureCharacter character, CharacterReaction reaction, int creatureId, int cameraNumber)
    {
        this.Position = position;
        this.Character = character;
        this.Reaction = reaction;
        this.CreatureId = creatureId;
        this.CameraNumber = cameraNumber;
    }

    public CommandCharacter(AdventureMasterData.Param param)
    {
        // Names are matched ignoring case; an empty cell gives None, but an unknown name throws.
        this.Character = param.parameter1 == string.Empty ? AdventureCharacter.None : (AdventureCharacter)Enum.Parse(typeof(AdventureCharacter), param.parameter1, true);
        this.Position = param.parameter2 == string.Empty ? AdventurePosition.None : (AdventurePosition)Enum.Parse(typeof(AdventurePosition), param.parameter2, true);
        this.Reaction = param.parameter3 == string.Empty ?  CharacterReaction.None : (CharacterReaction)Enum.Parse(typeof(CharacterReaction), param.parameter3, true);
        // Column four is the camera and column five the creature, the reverse of the constructor's
        // argument order; empty or non-numeric cells give 0.
        int.TryParse(param.parameter4, out this.CameraNumber);
        int.TryParse(param.parameter5, out this.CreatureId);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.SetCharacter(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
