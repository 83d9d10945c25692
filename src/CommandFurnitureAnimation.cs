/*
 * Scene step that starts or stops a keyed animation on one piece of furniture through
 * AdventureManager.FurnitureAnimation, which reports back through ended.
 */
using System;

public class CommandFurnitureAnimation : AdventureCommand
{
    public FurnitureType TargetFurniture;
    public string AnimationKey;
    public bool IsStart;

    public CommandFurnitureAnimation(FurnitureType targetFurniture, string animationKey, bool isStart)
    {
        this.TargetFurniture = targetFurniture;
        this.AnimationKey = animationKey;
        this.IsStart = isStart;
    }

    public CommandFurnitureAnimation(AdventureMasterData.Param param)
    {
        // An empty cell gives None; an unknown name throws.
        this.TargetFurniture = param.parameter1 == string.Empty ? FurnitureType.None : (FurnitureType)Enum.Parse(typeof(FurnitureType), param.parameter1, true);
        // The key is kept as written, empty included, with no check here.
        this.AnimationKey = param.parameter2;
        // Anything other than true or false, ignoring case, including an empty cell, leaves
        // IsStart false.
        bool.TryParse(param.parameter3, out this.IsStart);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.FurnitureAnimation(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
