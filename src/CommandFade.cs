/*
 * Scene step that fades the screen in or out, white or not, over a set time, chosen from the row's
 * mode and first two cells.
 */
using System;

public class CommandFade : AdventureCommand
{
    public bool IsFadeIn;
    public bool IsWhite;
    public float FadeTime;

    public CommandFade(AdventureMasterData.Param param)
    {
        // Any mode other than FadeIn or FadeOut leaves IsFadeIn false.
        switch (param.mode)
        {
            case AdventureMode.FadeIn:
                this.IsFadeIn = true;
                break;
            case AdventureMode.FadeOut:
                this.IsFadeIn = false;
                break;
        }
        // An empty cell means false; text other than true or false, ignoring case, throws.
        this.IsWhite = param.parameter1 == string.Empty ? false : bool.Parse(param.parameter1);
        // An empty cell means 0.5 seconds; other text must parse as a float in the current culture
        // or it throws.
        this.FadeTime = param.parameter2 == string.Empty ? 0.5f : float.Parse(param.parameter2);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.SetFade(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
