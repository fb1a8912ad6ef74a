/// <summary>
/// Counters of the current game; AchievementManager.ResetGame clears them.
/// </summary>
public enum SingleGameCounter
{
    VP = 0,
}
