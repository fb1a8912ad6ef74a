using System;
using System.Collections.Generic;

/// <summary>
/// A side task of a quest, completed by the quest's owner for victory points.
/// </summary>
public class SideQuest : TaskPanert
{
    public string fullBody;
    public string shortBody;
    public string shortResource;
    public int victoryPoints;
    public List<TaskDispatcher.Trigger> triggers = new List<TaskDispatcher.Trigger>();

    public event Action<SideQuest> onActiveChanged;

    private Quest quest;

    public SideQuest(Quest quest)
    {
        this.quest = quest;
    }

    public override Card getParentCard()
    {
        return quest;
    }

    /// <summary>
    /// The listeners hear only real changes.
    /// </summary>
    public override bool IsActive
    {
        get { return base.IsActive; }
        set
        {
            if (base.IsActive == value)
                return;
            base.IsActive = value;
            if (onActiveChanged != null)
                onActiveChanged(this);
        }
    }

    /// <summary>
    /// Back to IDLE and inactive, each listener told once, then forgotten.
    /// </summary>
    internal void Release()
    {
        IsActive = false;
        onActiveChanged = null;
        Reset();
    }
}
