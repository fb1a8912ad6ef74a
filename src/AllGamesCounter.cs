/// <summary>
/// Counters summed over all games of a profile. They are stored by their integer value, so the
/// values must never change.
/// </summary>
public enum AllGamesCounter
{
    Delayed = 0,
    CompletedQuest = 1,
    CompletedSideQuest = 2,
    CompletedSupportQuest = 3,
    FlippedWound = 4,
    Gold = 5,
    LooseGold = 6,
    RemovedWound = 7,
    RemovedSevereWound = 8,
    MagicLead = 9,
    DiplomacyLead = 10,
    CombatLead = 11,
    PlacedFoulFate = 12,
    ReceivedWound = 13,
    ReceivedSevereWound = 14,
    RemovedFoulFate = 15,
    VictoryOnline = 16,
    VictoryOffline = 17,
    VP = 18,
    LooseVP = 19,
}
