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
        // Names must match exactly, case included.
        if (this.archivementName.Equals("ACH_PLAY_START"))
        {
            // The step ends only when SetAchievement returns true; any other name never ends it.
            if (AchievementManager.Instance.SetAchievement(Achievement.ACH_PLAY_START))
            {
                onEnded.Invoke();
            }
        }
        else if (this.archivementName.Equals("ACH_PLAY_NORMALEND"))
        {
            if (AchievementManager.Instance.SetAchievement(Achievement.ACH_PLAY_NORMALEND))
            {
                onEnded.Invoke();
            }
        }
        else if (this.archivementName.Equals("ACH_PLAY_TRUEEND"))
        {
            if (AchievementManager.Instance.SetAchievement(Achievement.ACH_PLAY_TRUEEND))
            {
                onEnded.Invoke();
            }
        }
    }
}
