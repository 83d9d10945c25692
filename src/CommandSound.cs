/*
 * Scene step that hands background music and sound effect names, plus a delay, to
 * AdventureManager.SetSound and ends when that call invokes ended.
 */
using System;

public class CommandSound : AdventureCommand
{
    public string BgmFile;
    public string SeFile;
    public float DelayTime;

    /// <summary>
    /// The whole-number delay is widened to float.
    /// </summary>
    public CommandSound(string bgmFile, string seFile, int delayTime)
    {
        this.BgmFile = bgmFile;
        this.SeFile = seFile;
        this.DelayTime = delayTime;
    }

    public CommandSound(AdventureMasterData.Param param)
    {
        this.BgmFile = param.parameter1;
        this.SeFile = param.parameter2;
        // A blank or unreadable third cell gives a delay of 0; the two names are kept as written,
        // empty included.
        float.TryParse(param.parameter3, out this.DelayTime);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.SetSound(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
