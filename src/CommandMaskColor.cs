/*
 * Scene step that changes the screen mask to a color over a set time through
 * AdventureManager.ChangeMaskColor, with the color read from a sheet row as 0 to 255 channels.
 */
using System;
using UnityEngine;

public class CommandMaskColor : AdventureCommand
{
    public Color MaskColor;
    public float ChangeTime;

    public CommandMaskColor(Color maskColor, float changeTime)
    {
        this.MaskColor = maskColor;
        this.ChangeTime = changeTime;
    }

    public CommandMaskColor(AdventureMasterData.Param param)
    {
        // Empty channels count as 0, so a row with no alpha gives a fully transparent color; other
        // text must parse as a float or it throws.
        float r = param.parameter1 == string.Empty ? 0 :  float.Parse(param.parameter1);
        float g = param.parameter2 == string.Empty ? 0 : float.Parse(param.parameter2);
        float b = param.parameter3 == string.Empty ? 0 : float.Parse(param.parameter3);
        float a = param.parameter4 == string.Empty ? 0 : float.Parse(param.parameter4);
        // Each channel is scaled from 0 to 255 down to Unity's 0 to 1 range, so 255, 128, 0, 255
        // gives about (1, 0.502, 0, 1).
        this.MaskColor = new Color((r/255), (g/255), (b/255), (a/255));

        // A blank or unreadable fifth cell gives a change time of 0.
        float.TryParse(param.parameter5, out this.ChangeTime);
    }    

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.ChangeMaskColor(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
