using System;

/// <summary>
/// Unlocks one of three achievements by the name in the row.
/// </summary>
public class CommandSetArchivement : AdventureCommand
{
    private string archivementName = string.Empty;

    public CommandSetArchivement(AdventureMasterData.Param param)
    {
        this.archivementName = param.parameter1;
    }

    public override void DoCommand(Action onEnded)
    {
        // Names must match exactly, case included; another name unlocks nothing.
        if (this.archivementName.Equals("ACH_PLAY_START"))
        {
            AchievementManager.Instance.SetAchievement(Achievement.ACH_PLAY_START);
        }
        else if (this.archivementName.Equals("ACH_PLAY_NORMALEND"))
        {
            AchievementManager.Instance.SetAchievement(Achievement.ACH_PLAY_NORMALEND);
        }
        else if (this.archivementName.Equals("ACH_PLAY_TRUEEND"))
        {
            AchievementManager.Instance.SetAchievement(Achievement.ACH_PLAY_TRUEEND);
        }
        // The step ends whether or not SetAchievement succeeds, so the scene goes on.
        onEnded.Invoke();
    }
}
