using System;
using System.Collections.Generic;

/// <summary>
/// A main quest card: completed by its owner once its condition holds, worth victoryPoints, with
/// side tasks for the owner and a support task for the other heroes.
/// </summary>
public class Quest : Card
{
    public List<SideQuest> sideQuests = new List<SideQuest>();
    public SupportQuest supportQuest;
    public int victoryPoints;
    public string payment;
    public string paymentDescription;
    public string paymentShort;
    public string locationCondition;
    public string resourceCondition;

    public event Action<Quest> onChanged;

    public bool IsCompleted { get; set; }

    public int currentVictoryPoints
    {
        get { return victoryPoints; }
    }

    public bool IsSideQuestActive
    {
        get { return sideQuests.Exists(side => side.IsActive); }
    }

    public bool IsSupportQuestActive
    {
        get { return supportQuest != null && supportQuest.IsActive; }
    }

    public void broadcastChange()
    {
        if (onChanged != null)
            onChanged(this);
    }

    public int CountCompletedSideQuests()
    {
        return sideQuests.FindAll(side => side.state == State.DONE).Count;
    }

    /// <summary>
    /// The owner binds the quest and its side tasks, every other hero the support task.
    /// </summary>
    protected override void BindTriggers(Character owner)
    {
        base.BindTriggers(owner);
        foreach (SideQuest side in sideQuests)
            owner.cardDispatcher.Bind(side, side.triggers);
        if (supportQuest != null)
            foreach (Character character in GameStateController.Get.GetAllCharacters(GameStateController.CharacterFilter.ALL, null))
                if (character != owner)
                    character.cardDispatcher.Bind(supportQuest, supportQuest.triggers);
    }

    /// <summary>
    /// Ends the quest before it goes back to its deck: every task reports inactive once to its
    /// listeners, which are then dropped, and the tasks start over.
    /// </summary>
    public void Destroy()
    {
        IsActive = false;
        foreach (SideQuest side in sideQuests)
            side.Release();
        if (supportQuest != null)
            supportQuest.Release();
        onChanged = null;
        ReleaseListeners();
    }

    public override void Reset()
    {
        base.Reset();
        IsCompleted = false;
        foreach (SideQuest side in sideQuests)
            side.Reset();
        if (supportQuest != null)
            supportQuest.Reset();
    }
}
