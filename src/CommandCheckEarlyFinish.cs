using System;

/// <summary>
/// Grants the early-finish achievement when the game is cleared by day 20.
/// </summary>
public class CommandCheckEarlyFinish : AdventureCommand
{
    public CommandCheckEarlyFinish()
    {

    }

    public override void DoCommand(Action onEnded)
    {
        if(SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Day <= TestGameData.EARLY_FINISH_DAY)
        {
            AchievementManager.Instance.SetAchievement(Achievement.ACH_PLAY_EARLYFINISH);
        }
        // The step ends whether or not SetAchievement succeeds, so the scene goes on.
        onEnded.Invoke();
    }
}
