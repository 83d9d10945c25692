/*
 * Scene step that points the room camera at a numbered view and, when asked, also makes that
 * number the current room.
 */
using System;

public class CommandCamera : AdventureCommand
{
    public int CameraNumber;
    public bool IsRoomChange;

    public CommandCamera(int cameraNumber, bool isRoomChange)
    {
        this.CameraNumber = cameraNumber;
        this.IsRoomChange = isRoomChange;
    }

    public CommandCamera(AdventureMasterData.Param param)
    {
        // A missing or non-numeric first cell leaves CameraNumber at 0.
        int.TryParse(param.parameter1, out this.CameraNumber);

        if (param.parameter2 != string.Empty)
        {
            bool.TryParse(param.parameter2, out this.IsRoomChange);
        }
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<RoomManager>.Instance.SetCameraAdventure(this.CameraNumber);

            if (this.IsRoomChange)
            {
                // The camera number is cast straight to RoomType, so camera 2 becomes the RoomType
                // whose value is 2.
                SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom = (RoomType)this.CameraNumber;
            }

            // The caller's onEnded is invoked here directly, right after the camera and room are
            // set.
            onEnded.Invoke();
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
