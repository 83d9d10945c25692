/*
 * Scene step that shows a numbered image of a given type at an x and y position, with a wait,
 * through AdventureManager.SetImage.
 */
using System;

public class CommandSetImage : AdventureCommand
{
    public AdventureImage ImageType;
    public int ImageNumber;
    public float XPos;
    public float YPos;
    public float WaitSeconds;

    public CommandSetImage(AdventureImage imageType, int imageNumber, float xPos, float yPos, float waitSeconds)
    {
        this.ImageType = imageType;
        this.ImageNumber = imageNumber;
        this.XPos = xPos;
        this.YPos = yPos;
        this.WaitSeconds = waitSeconds;
    }

    public CommandSetImage(AdventureMasterData.Param param)
    {
        // An empty cell gives None; an unknown name throws.
        this.ImageType = param.parameter1 == string.Empty ? AdventureImage.None : (AdventureImage)Enum.Parse(typeof(AdventureImage), param.parameter1, true);
        // Blank or unreadable cells two to five give 0 for the number, both positions and the
        // wait.
        int.TryParse(param.parameter2, out this.ImageNumber);
        float.TryParse(param.parameter3, out this.XPos);
        float.TryParse(param.parameter4, out this.YPos);
        float.TryParse(param.parameter5, out this.WaitSeconds);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            // The caller's onEnded is handed straight to SetImage, so the scene moves on when
            // SetImage invokes it.
            SingletonMonoBehaviour<AdventureManager>.Instance.SetImage(this, onEnded);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
