/*
 * Scene step that rotates a character about one axis by a value, with a wait time, through
 * AdventureManager.SetRotation, ending when that call invokes ended.
 */
using System;

public class CommandRotation : AdventureCommand
{
    public AdventureCharacter Character;
    public Axis RotationAxis;
    public float Value;
    public float WaitTime;

    public CommandRotation(AdventureCharacter character, Axis rotationAxis, float value, float waitTime)
    {
        this.Character = character;
        this.RotationAxis = rotationAxis;
        this.Value = value;
        this.WaitTime = waitTime;
    }

    public CommandRotation(AdventureMasterData.Param param)
    {
        // Empty cells give None; unknown names throw.
        this.Character = param.parameter1 == string.Empty ? AdventureCharacter.None : (AdventureCharacter)Enum.Parse(typeof(AdventureCharacter), param.parameter1, true);
        this.RotationAxis = param.parameter2 == string.Empty ? Axis.None : (Axis)Enum.Parse(typeof(Axis), param.parameter2, true);
        // Blank or unreadable third and fourth cells give 0 for both the value and the wait time;
        // the floats are read in the current culture.
        float.TryParse(param.parameter3, out this.Value);
        float.TryParse(param.parameter4, out this.WaitTime);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.SetRotation(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
