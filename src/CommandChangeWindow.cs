/*
 * Scene step that asks AdventureManager to change a window sprite, described by a room number and
 * an image name from a sheet row.
 */
using System;

public class CommandChangeWindow : AdventureCommand
{
    public int RoomNumber;
    public string ImageName;

    public CommandChangeWindow()
    {

    }

    public CommandChangeWindow(AdventureMasterData.Param param)
    {
        // Empty or non-numeric text leaves RoomNumber at 0; ImageName is kept as given, empty
        // included.
        int.TryParse(param.parameter1, out this.RoomNumber);
        this.ImageName = param.parameter2;
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.ChangeWindowSprite(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
