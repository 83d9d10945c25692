/*
 * Scene step that sets the highlight on one piece of furniture on or off through
 * AdventureManager.FurnitureHighlight, ending when that call invokes ended.
 */
using System;

public class CommandFurnitureHighlight : AdventureCommand
{
    public FurnitureType TargetFurniture;
    public bool IsHighlight;

    public CommandFurnitureHighlight(FurnitureType targetFurniture, bool isHighlight)
    {
        this.TargetFurniture = targetFurniture;
        this.IsHighlight = isHighlight;
    }

    public CommandFurnitureHighlight(AdventureMasterData.Param param)
    {
        // An empty cell gives None; an unknown name throws.
        this.TargetFurniture = param.parameter1 == string.Empty ? FurnitureType.None : (FurnitureType)Enum.Parse(typeof(FurnitureType), param.parameter1, true);
        // A blank or unreadable second cell gives IsHighlight false.
        bool.TryParse(param.parameter2, out this.IsHighlight);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.FurnitureHighlight(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
