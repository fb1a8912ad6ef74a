using System;
using System.Collections.Generic;

/// <summary>
/// One hero's registry of the triggers of the cards and quest tasks it holds. A game event builds
/// the chain of the bound triggers listening to it; each runs when its condition holds.
/// </summary>
public class TaskDispatcher
{
    /// <summary>
    /// A trigger of a card or quest task. With a task of its own the trigger runs that task;
    /// without one it makes its task parent usable (active) while the condition holds, and an AI
    /// hero uses it at once.
    /// </summary>
    public class Trigger
    {
        [Flags]
        public enum Event
        {
            ActionEnd = 1 << 0,
            ActionExecute = 1 << 1,
            ActionPlace = 1 << 2,
            ActionSubmit = 1 << 3,
            BeforeQuestComplete = 1 << 4,
            CardDraw = 1 << 5,
            DrawSetbeck = 1 << 6,
            EnemyFight = 1 << 7,
            PlaceRegionBadFate = 1 << 8,
            PlaceRegionEnemy = 1 << 9,
            QuestComplete = 1 << 10,
            QuestDraw = 1 << 11,
            Resource = 1 << 12,
            RollEnd = 1 << 13,
            RollResultPlace = 1 << 14,
            RollResultStart = 1 << 15,
            RollRollingEnd = 1 << 16,
            RollRollingStart = 1 << 17,
            RollStart = 1 << 18,
            SideQuestComplete = 1 << 19,
            SupportQuestComplete = 1 << 20,
            AnyRoll = RollStart | RollRollingStart | RollRollingEnd | RollResultStart | RollResultPlace | RollEnd
        }

        public TaskPanert taskParent;
        public CurrentCharacterCondition condition;
        public Event events;
        public Task task;
    }

    public event Action<Trigger> onBind;
    public event Action<TaskPanert> onUnBind;

    private List<Trigger> triggers = new List<Trigger>();

    /// <summary>
    /// The card whose trigger condition is being evaluated, otherwise null.
    /// </summary>
    public Card currentCard { get; private set; }

    public void Bind(TaskPanert taskParent, List<Trigger> taskTriggers)
    {
        UnBind(taskParent);
        foreach (Trigger trigger in taskTriggers)
        {
            triggers.Add(trigger);
            if (onBind != null)
                onBind(trigger);
        }
    }

    public void UnBind(TaskPanert taskParent)
    {
        if (triggers.RemoveAll(trigger => trigger.taskParent == taskParent) > 0 && onUnBind != null)
            onUnBind(taskParent);
    }

    /// <summary>
    /// The triggers listening to e, run in the order they were bound before next; next alone
    /// when none listens.
    /// </summary>
    public Command getCommand(Trigger.Event e, Command next)
    {
        // An AI hero's roll triggers are queued as they are checked; its AI then uses the best one.
        Character character = GameStateController.Get.currentCharacter;
        if ((e & Trigger.Event.AnyRoll) != 0 && character.isAIMode() && !character.isAutoMode())
            next = new CommandDelegateCommand(command => character.getAI().getAiTriggerCommands(command, this), next);
        List<Trigger> listening = triggers.FindAll(trigger => (trigger.events & e) != 0);
        for (int i = listening.Count - 1; i >= 0; i--)
            next = executeTrigger(listening[i], next, true, e);
        return next;
    }

    /// <summary>
    /// Runs a trigger when the chain gets to it. checkCondition evaluates its condition first;
    /// askAI lets an AI hero's AI decide whether it runs now.
    /// </summary>
    public Command executeTrigger(Trigger trigger, Command next, bool checkCondition, bool askAI)
    {
        return executeTrigger(trigger, next, checkCondition, askAI ? trigger.events : (Trigger.Event)0);
    }

    private Command executeTrigger(Trigger trigger, Command next, bool checkCondition, Trigger.Event askAIFor)
    {
        return new CommandDelegateCommand(command =>
        {
            // A trigger unbound earlier in the same chain is skipped.
            if (!triggers.Contains(trigger))
                return command;
            Character character = GameStateController.Get.currentCharacter;
            if (checkCondition)
            {
                currentCard = trigger.taskParent.getParentCard();
                bool holds = trigger.condition.evaluate();
                currentCard = null;
                if (trigger.task == null)
                    trigger.taskParent.IsActive = holds;
                if (!holds)
                    return command;
            }
            if (askAIFor != 0 && character.isAIMode() && !character.getAI().shouldExecuteTrigger(trigger, askAIFor))
                return command;
            if (trigger.task != null)
            {
                GameStateController.Get.currentlyPlayedTask.Push(trigger.taskParent);
                return trigger.task.getCommand(new TerminateCommand(command));
            }
            trigger.taskParent.IsActive = true;
            return character.isAIMode() ? Use(trigger.taskParent, command) : command;
        }, next);
    }

    /// <summary>
    /// What a click does for a person: a quest is completed, a card leaves the inventory and is
    /// used, a side or support task is used.
    /// </summary>
    private static Command Use(TaskPanert taskParent, Command next)
    {
        taskParent.IsActive = false;
        Quest quest = taskParent as Quest;
        if (quest != null)
        {
            quest.IsCompleted = true;
            return quest.createCompleteCommand(next);
        }
        next = taskParent.createUseCommand(next);
        if (taskParent is Card)
            HandController.Get.inventory.UnBindCard((Card)taskParent);
        return next;
    }
}
