/// <summary>
/// The task of a quest that the other heroes complete: supporterVictoryPoints go to the hero who
/// completes it, victoryPoints to the quest's owner.
/// </summary>
public class SupportQuest : SideQuest
{
    public int supporterVictoryPoints;

    public SupportQuest(Quest quest) : base(quest)
    {
    }
}
