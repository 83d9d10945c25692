/*
 * Scene step that brings a character into the room through a door to a position, with a camera and
 * creature id, all used by AdventureManager.EnterRoom.
 */
using System;

public class CommandEnterRoom : AdventureCommand
{
    public AdventureCharacter Character;
    public AdventurePosition Position;
    public DoorType DoorType;
    public int CameraNumber;
    public int CreatureId;

    /// <summary>
    /// The door comes before the position, as in the sheet: column one is the character, two the
    /// door, three the position, four the camera and five the creature.
    /// </summary>
    public CommandEnterRoom(AdventureCharacter character, DoorType doorType, AdventurePosition position, int cameraNumber, int creatureId)
    {
        this.Character = character;
        this.DoorType = doorType;
        this.Position = position;
        this.CameraNumber = cameraNumber;
        this.CreatureId = creatureId;
    }

    public CommandEnterRoom(AdventureMasterData.Param param)
    {
        // Empty cells give None; unknown names throw.
        this.Character = param.parameter1 == string.Empty ? AdventureCharacter.None : (AdventureCharacter)Enum.Parse(typeof(AdventureCharacter), param.parameter1, true);
        this.DoorType = param.parameter2 == string.Empty ? DoorType.None : (DoorType)Enum.Parse(typeof(DoorType), param.parameter2, true);
        this.Position = param.parameter3 == string.Empty ? AdventurePosition.None : (AdventurePosition)Enum.Parse(typeof(AdventurePosition), param.parameter3, true);
        // Empty or non-numeric cells leave CameraNumber and CreatureId at 0.
        int.TryParse(param.parameter4, out this.CameraNumber);
        int.TryParse(param.parameter5, out this.CreatureId);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            // The caller's onEnded goes straight to EnterRoom, so the scene moves on when
            // EnterRoom invokes it, not through this task's ended.
            SingletonMonoBehaviour<AdventureManager>.Instance.EnterRoom(this, onEnded);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
