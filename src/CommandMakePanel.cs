/*
 * Scene step that opens a numbered tutorial panel through AdventureManager.SetMakePanel, with a
 * wait flag, and ends when ended is invoked.
 */
using System;

public class CommandMakePanel : AdventureCommand
{
    public int TutorialPanelNumber;
    public bool IsWait;

    public CommandMakePanel(int tutorialPanelNumber, bool isWait)
    {
        this.TutorialPanelNumber = tutorialPanelNumber;
        this.IsWait = isWait;
    }

    public CommandMakePanel(AdventureMasterData.Param param)
    {
        // Non-numeric text gives panel 0.
        int.TryParse(param.parameter1, out this.TutorialPanelNumber);
        // An empty cell means false; text other than true or false, ignoring case, throws.
        this.IsWait = param.parameter2 == string.Empty ? false : bool.Parse(param.parameter2);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.SetMakePanel(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
