/*
 * Drives a computer-controlled character. It makes the choices a player would make: it picks among
 * offered commands, places wounds and bad fate on action slots, moves toward goals, and handles
 * dice rolls. Goals are built from card triggers that the character's cardDispatcher binds and
 * unbinds. GoalDispatcher keeps them and ranks them, and the current goal steers pickLead,
 * pickLocation and getNextActionCommand. A roll enters through onBattleRollResult or
 * onSuccessRollResult, which store the conditions and load the dice. It may then run a pending
 * reroll, and it dispatches RollResultStart triggers. Triggers queued during a losing roll are
 * resolved in getAiTriggerCommands. An end command schedules CompleteRoll, which reports the
 * result and clears all per-roll state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LinqTools;
using Random = UnityEngine.Random;

/// <summary>
/// Subclasses supply the character and a priority for each action slot. All per-roll state lives in
/// the fields below and is reset together in CompleteRoll.
/// </summary>
public abstract class CharacterAI : MonoBehaviour
{

    /// <summary>
    /// Higher values mean more valuable slots. Wound and bad-fate placement sorts ascending, so the
    /// least valuable slots are hit first. Bad-fate removal sorts descending. AddToExecute also
    /// turns this value into a random weight.
    /// </summary>
    protected abstract int getActionPrioryty(UIAction action);
    /// <summary>
    /// Called once in Awake; the result is cached in character.
    /// </summary>
    protected abstract Character getCharacter();

    protected GoalDispatcher goalDispatcher;

    /// <summary>
    /// Holds one RollItem per die side in the current roll and tracks which sides are still
    /// available. It is rebuilt by SetRollResult and emptied by CompleteRoll.
    /// </summary>
    List<RollItem> currentRollResultItems = new List<RollItem>();
    /// <summary>
    /// Filled with every side of the roll in execReRoll; the sides chosen for the reroll are then
    /// removed. onReRollResult moves what is left into beforeRollReults, so those kept dice rejoin
    /// the rerolled ones.
    /// </summary>
    public List<GenericDiceSide> notAssignedToReRoll = new List<GenericDiceSide>();
    /// <summary>
    /// Kept dice waiting to be merged into the next result by SetRollResult, which clears the list
    /// right after merging.
    /// </summary>
    List<GenericDiceSide> beforeRollReults = new List<GenericDiceSide>();

    /// <summary>
    /// Null between rolls. hasRollResult and, through it, isBattleRoll, isWin and
    /// shouldExecuteTrigger all key off this field.
    /// </summary>
    DiceSidesSet currentRollResult;

    /// <summary>
    /// A non-null successCondition marks a success roll. When it is null, the roll is treated as a
    /// battle roll with up to three separate conditions.
    /// </summary>
    DiceRollCondition attackCondition;
    DiceRollCondition defenseCondition;
    DiceRollCondition magicCondition;
    DiceRollCondition successCondition;

    /// <summary>
    /// Set through the callbacks attached in BindCondtion. When a flag is true, evaluateRoll counts
    /// that condition as met without evaluating it again.
    /// </summary>
    bool attackWin;
    bool defenseWin;
    bool magicWin;
    bool successWin;

    /// <summary>
    /// onReRollAction is a reroll request waiting for a roll, or waiting to be run on the current
    /// one. onRoleDone receives the final dice from CompleteRoll.
    /// </summary>
    System.Action onReRollAction = null;
    System.Action<DiceSidesSet> onRoleDone = null;

    /// <summary>
    /// Card ids used during the current roll; CompleteRoll clears them, so the tracking is per
    /// roll.
    /// </summary>
    List<string> usedCardIds = new List<string>();
    /// <summary>
    /// Triggers deferred by shouldExecuteTrigger while a roll is being lost. getAiTriggerCommands
    /// consumes them and empties the list.
    /// </summary>
    List<TaskDispatcher.Trigger> triggersQueue = new List<TaskDispatcher.Trigger>();
    /// <summary>
    /// Set only by an end command built with setEnd true. End commands built with false schedule
    /// CompleteRoll only if this is already set.
    /// </summary>
    bool readyToEnd = false;

    /// <summary>
    /// A one-shot listener: fireOnDone invokes it and then drops every subscriber.
    /// </summary>
    public event Action onDone;

    protected Character character;

    /// <summary>
    /// The Seeker component from the A* pathfinding library; pickLocation uses it to request paths
    /// toward a goal.
    /// </summary>
    protected Seeker seeker;
    /// <summary>
    /// Unity calls Awake before OnEnable, and OnEnable needs character to be assigned already to
    /// subscribe to its card dispatcher.
    /// </summary>
    private void Awake()
    {
        character = getCharacter();
        seeker = GetComponent<Seeker>();
        goalDispatcher = new GoalDispatcher();
    }

    /// <summary>
    /// Drops all bound goals. GoalDispatcher.current keeps its value until GetTargetLocation
    /// recomputes it.
    /// </summary>
    public void Reset() {
        goalDispatcher.Clear();
    }

    private void OnEnable()
    {
        // These subscriptions are mirrored in OnDisable, so a disabled AI stops collecting goals
        // from bound cards.
        character.cardDispatcher.onBind += onBindCardTrigger;
        character.cardDispatcher.onUnBind += onUnBindCardTrigger;
    }

    private void OnDisable()
    {
        character.cardDispatcher.onBind -= onBindCardTrigger;
        character.cardDispatcher.onUnBind -= onUnBindCardTrigger;
    }

    /// <summary>
    /// Turns a bound card trigger into a goal. The method returns early when the trigger's
    /// condition contains no location or resource part. Otherwise the goal's rank follows the kind
    /// of its task parent: a quest ranks above a side quest, and a side quest ranks above a plain
    /// card.
    /// </summary>
    void onBindCardTrigger(TaskDispatcher.Trigger trigger)
    {
        Goal goal = null;
        ProcessConditionGoal(trigger.condition, ref goal);
        if (null == goal)
            return;
        goal.taskParent = trigger.taskParent;
        if (trigger.taskParent is Quest)
            goal.priority = Goal.Priority.QUEST;
        else if (trigger.taskParent is SideQuest)
            goal.priority = Goal.Priority.SIDEQUEST;
        else
            goal.priority = Goal.Priority.CARD;
        // Goals are keyed by task parent in a Dictionary, so binding a second goal for the same
        // parent throws.
        goalDispatcher.Bind(goal);
    }

    /// <summary>
    /// Walks condition sets recursively and creates the goal lazily through the ref parameter. A
    /// later location condition overwrites an earlier name, resources accumulate, and any other
    /// condition type is ignored.
    /// </summary>
    void ProcessConditionGoal(CurrentCharacterCondition condition, ref Goal goal)
    {
        if (condition is CurrentCharacterConditionSet)
        {
            foreach (CurrentCharacterCondition sub in (condition as CurrentCharacterConditionSet).Conditions)
                ProcessConditionGoal(sub, ref goal);
        }
        else if (condition is LocationCondition)
        {
            Goal.setLocationName((condition as LocationCondition).LocationName, ref goal);
        }
        else if (condition is ResourceCondition)
        {
            Goal.addResource((condition as ResourceCondition).Resource, ref goal);
        }
    }

    /// <summary>
    /// Removing a task parent that has no goal is a no-op on the dictionary.
    /// </summary>
    void onUnBindCardTrigger(TaskPanert taskParent)
    {
        goalDispatcher.UnBind(taskParent);
    }

    /// <summary>
    /// Chooses uniformly among the non-null commands; Random.Range with int arguments excludes the
    /// upper bound. When all three are null it logs an error and returns null.
    /// </summary>
    public Command pickInvestigationDeck(Command magic, Command diplomacy, Command combat)
    {
        List<Command> commands = new List<Command>();
        if (null != magic)
            commands.Add(magic);
        if (null != diplomacy)
            commands.Add(diplomacy);
        if (null != combat)
            commands.Add(combat);
        if (commands.Count == 0)
        {
            Debug.LogError("No commands for AI");
            return null;
        }
        return commands[UnityEngine.Random.Range(0, commands.Count)];
    }

    /// <summary>
    /// Same uniform random choice as pickInvestigationDeck, with the same error and null result
    /// when every command is null.
    /// </summary>
    public Command pickQuestDeck(Command magic, Command diplomacy, Command combat)
    {
        List<Command> commands = new List<Command>();
        if (null != magic)
            commands.Add(magic);
        if (null != diplomacy)
            commands.Add(diplomacy);
        if (null != combat)
            commands.Add(combat);
        if (commands.Count == 0)
        {
            Debug.LogError("No commands for AI");
            return null;
        }
        return commands[UnityEngine.Random.Range(0, commands.Count)];
    }

    /// <summary>
    /// Same uniform random choice among the non-null die commands.
    /// </summary>
    public Command pickDie(Command die_1, Command die_2, Command die_3)
    {
        List<Command> commands = new List<Command>();
        if (null != die_1)
            commands.Add(die_1);
        if (null != die_2)
            commands.Add(die_2);
        if (null != die_3)
            commands.Add(die_3);
        if (commands.Count == 0)
        {
            Debug.LogError("No commands for AI");
            return null;
        }
        return commands[UnityEngine.Random.Range(0, commands.Count)];
    }

    /// <summary>
    /// Expects a non-empty list, since the first random index is used unchecked. If the random card
    /// is an enemy and there are other cards, the choice is replaced by the card with the highest
    /// type value. That card can still be an enemy, for example when every card is one.
    /// </summary>
    public void pickCard(List<Card> cards, UIDeck deck, CardDelegate onCardSelected)
    {
        Card selectedCard = cards[UnityEngine.Random.Range(0, cards.Count)];
        if (selectedCard.isEnemy() && cards.Count > 1)
        {
            // OrderByDescending is a stable sort, so among cards of equal type the one that came
            // first in the list wins.
            selectedCard = cards.OrderByDescending(card => card.type).ToList()[0];
        }
        // The selection is reported before fireOnDone so that listeners of onDone see the card
        // already chosen.
        onCardSelected(selectedCard.view);
        fireOnDone();
    }

    /// <summary>
    /// Picks up to count distinct cards at random from those that are not triggerable or are
    /// already active, and reports each one. Every card's view is then destroyed, including the
    /// views of the selected cards after their callbacks. A count of 0 selects nothing but still
    /// destroys the views and fires onDone.
    /// </summary>
    public void pickCardSelection(List<Card> cards, CardDelegate onCardSelected, int count)
    {
        List<Card> selected = new List<Card>();
        List<Card> unselected = cards.FindAll(card => {
			return !card.triggerable || card.IsActive;
		});
        while (unselected.Count > 0)
        {
            if (selected.Count >= count)
                break;
            int index = UnityEngine.Random.Range(0, unselected.Count);
            selected.Add(unselected[index]);
            unselected.RemoveAt(index);
        }
        foreach (Card card in selected)
        {
            onCardSelected(card.view);
        }
        foreach (Card card in cards)
        {
            card.view.Destroy();
        }
        fireOnDone();
    }

    /// <summary>
    /// Clearing onDone after invoking it makes each subscription fire at most once, so callers must
    /// subscribe again before the next pick.
    /// </summary>
    void fireOnDone()
    {
        if (onDone != null)
        {
            onDone();
            onDone = null;
        }
    }

    /// <summary>
    /// Returns false on an empty list so that the caller can fall back to another list.
    /// </summary>
    bool selectRandomLocation(List<Location> locations)
    {
        if (locations.Count > 0)
        {
            locations[Random.Range(0, locations.Count)].Select(character, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// When the current region holds big or medium enemies, the method first tries a random
    /// location in a region judged at least as safe. If none qualifies, or there is no danger, it
    /// picks any highlighted location at random.
    /// </summary>
    void pickLocation(List<Location> locations)
    {
        if (shouldLeaveRegion())
        {
            if (selectRandomLocation(locations.FindAll(l =>
            {
                return isMoreSecureRegion(l);
            })))
                return;
        }

        selectRandomLocation(locations);
    }

    /// <summary>
    /// When a goal points to another location, the selection is deferred: seeker computes a path,
    /// and OnPathComplete selects the step. Otherwise it selects right away from the highlighted
    /// locations.
    /// </summary>
    public void pickLocation()
    {
        List<Location> locations = Location.getHightlightedLocations();
        Location target = GetTargetLocation();
        if (target != character.location && target != null)
        {
            seeker.StartPath(character.location.transform.position, target.transform.position, OnPathComplete);
            return;
        }

        pickLocation(locations);
    }

    Location GetTargetLocation()
    {
        return goalDispatcher.GetTargetLocation();
    }

    /// <summary>
    /// Walks the path backward from the furthest reachable node to the first step. It selects the
    /// highlighted location whose nearest graph node is that path node. Example: a 4-node path with
    /// fast move gives move 2, so node 2 is checked and then node 1. A 1-node path gives move 0 and
    /// closestNode 0, so only the start node is checked. If no node matches, it falls back to the
    /// region-aware random pick.
    /// </summary>
    private void OnPathComplete(Pathfinding.Path _p)
    {
        Pathfinding.ABPath p = _p as Pathfinding.ABPath;

        if (p == null) throw new System.Exception("This function only handles ABPaths, do not use special path types");

        // A fast move advances two nodes, a normal move one. The value is capped at the last path
        // index so that short paths do not overrun.
        int move = Mathf.Min(HandController.Get.isFastActionMove ? 2 : 1, p.path.Count - 1);

        int closestNode = Mathf.Min(1, p.path.Count - 1);

        List<Location> locations = Location.getHightlightedLocations();

        for (int i = move; i >= closestNode; i--)
        {
            var point = p.path[i];
            foreach (Location location in locations)
            {
                if (AstarPath.active.GetNearest(location.transform.position).node == point)
                {
                    location.Select(character, true);
                    Debug.LogWarning("Selecting: "+location.name);
                    return;
                }
            }
        }
        Debug.LogWarning("Fallback to random selection !!!!!");
        pickLocation(locations);
    }

    /// <summary>
    /// Returns submit or cancel with equal chance when both are offered, or the only one given, or
    /// null.
    /// </summary>
    public Command makeDecision(Command submit, Command cancel)
    {
        List<Command> desisions = new List<Command>();
        if (null != submit)
            desisions.Add(submit);
        if (null != cancel)
            desisions.Add(cancel);
        if (desisions.Count > 0)
            return desisions[Random.Range(0, desisions.Count)];
        return null;
    }

    /// <summary>
    /// If the current goal still lacks resources and needs a lead, the method returns the first
    /// offered command of a matching lead type, checked in the order magic, diplomacy, combat.
    /// Otherwise it chooses at random among the offered commands.
    /// </summary>
    public Command pickLead(Command magic, Command diplomacy, Command combat)
    {
        bool goalNeedsLead = goalDispatcher.current != null && !goalDispatcher.current.matchResources && goalDispatcher.current.isLead;
        List<Command> leads = new List<Command>();
        if (null != magic)
        {
            if (goalNeedsLead && goalDispatcher.current.isMagic)
                return magic;
            leads.Add(magic);
        }
        if (null != diplomacy)
        {
            if (goalNeedsLead && goalDispatcher.current.isDiplomacy)
                return diplomacy;
            leads.Add(diplomacy);
        }
        if (null != combat)
        {
            if (goalNeedsLead && goalDispatcher.current.isCombat)
                return combat;
            leads.Add(combat);
        }
        if (leads.Count > 0)
            return leads[Random.Range(0, leads.Count)];
        return null;
    }

    /// <summary>
    /// Uniform random choice among the non-null arguments; returns null when none is given.
    /// </summary>
    public Command pickCharacter(Command first = null, Command secound = null, Command third = null)
    {
        List<Command> characters = new List<Command>();
        if (null != first)
            characters.Add(first);
        if (null != secound)
            characters.Add(secound);
        if (null != third)
            characters.Add(third);
        if (characters.Count > 0)
            return characters[Random.Range(0, characters.Count)];
        return null;
    }

    /// <summary>
    /// Same uniform random choice as pickCharacter, for generic commands.
    /// </summary>
    public Command pick(Command first = null, Command secound = null, Command third = null)
    {
        List<Command> commands = new List<Command>();
        if (null != first)
            commands.Add(first);
        if (null != secound)
            commands.Add(secound);
        if (null != third)
            commands.Add(third);
        if (commands.Count > 0)
            return commands[Random.Range(0, commands.Count)];
        return null;
    }

    /// <summary>
    /// Candidates are slots that carry neither a wound nor poison; the two extra wound slots count
    /// only when available. The candidates are sorted by ascending priority and taken from the
    /// front. The size check comes after each add, so one slot is returned even for a count of 0 or
    /// less. The method returns null when no slot is free.
    /// </summary>
    public List<UIAction> placeWound(int count)
    {
        List<UIAction> actions = new List<UIAction>();
        HandController h = HandController.Get;
        CharacterActions c = character.characterActions;
        if ((c.actionMove & ActionSlot.WoundAndPoison) == 0)
            actions.Add(h.moveActionSwitch);
        if ((c.actionFastMove & ActionSlot.WoundAndPoison) == 0)
            actions.Add(h.fastMoveActionSwitch);
        if ((c.actionInvestigation & ActionSlot.WoundAndPoison) == 0)
            actions.Add(h.investigationActionSwitch);
        if ((c.actionDevelopment & ActionSlot.WoundAndPoison) == 0)
            actions.Add(h.developmentActionSwitch);
        if ((c.actionSpecial & ActionSlot.WoundAndPoison) == 0)
            actions.Add(h.specialActionSwitch);
        if (c.additionalWoundSlotsAvailable)
        {
            if ((c.actionFirstWoundSlot & ActionSlot.WoundAndPoison) == 0)
                actions.Add(h.firstWoundSlotActionSwitch);
            if ((c.actionSecondWoundSlot & ActionSlot.WoundAndPoison) == 0)
                actions.Add(h.secondWoundSlotActionSwitch);
        }
        if (actions.Count == 0)
            return null;
        actions = actions.OrderBy((UIAction arg) => getActionPrioryty(arg)).ToList();

        List<UIAction> res = new List<UIAction>();
        while (actions.Count > 0)
        {
            res.Add(actions[0]);
            actions.RemoveAt(0);
            if (res.Count >= count)
                break;
        }
        return res;
    }

    /// <summary>
    /// Candidates are slots that already carry the Wound bit. Otherwise the method follows
    /// placeWound: lowest priority first, at least one entry, and null when no slot qualifies.
    /// </summary>
    public List<UIAction> posionWound(int count)
    {
        List<UIAction> actions = new List<UIAction>();
        HandController h = HandController.Get;
        CharacterActions c = character.characterActions;
        if ((c.actionMove & ActionSlot.Wound) != 0)
            actions.Add(h.moveActionSwitch);
        if ((c.actionFastMove & ActionSlot.Wound) != 0)
            actions.Add(h.fastMoveActionSwitch);
        if ((c.actionInvestigation & ActionSlot.Wound) != 0)
            actions.Add(h.investigationActionSwitch);
        if ((c.actionDevelopment & ActionSlot.Wound) != 0)
            actions.Add(h.developmentActionSwitch);
        if ((c.actionSpecial & ActionSlot.Wound) != 0)
            actions.Add(h.specialActionSwitch);
        if (c.additionalWoundSlotsAvailable)
        {
            if ((c.actionFirstWoundSlot & ActionSlot.Wound) != 0)
                actions.Add(h.firstWoundSlotActionSwitch);
            if ((c.actionSecondWoundSlot & ActionSlot.Wound) != 0)
                actions.Add(h.secondWoundSlotActionSwitch);
        }
        if (actions.Count == 0)
            return null;
        actions = actions.OrderBy((UIAction arg) => getActionPrioryty(arg)).ToList();

        List<UIAction> res = new List<UIAction>();
        while (actions.Count > 0)
        {
            res.Add(actions[0]);
            actions.RemoveAt(0);
            if (res.Count >= count)
                break;
        }
        return res;
    }

    /// <summary>
    /// Poisoned slots go to the severe list and wounded-only slots to the regular list, never both.
    /// One list is healed, at random within it. The regular list is used when it has a heal amount
    /// and its first entry outranks the first severe entry after reversal, or when no severe slot
    /// can be healed.
    /// </summary>
    public List<UIAction> healWound(int amountRegularWounds, int amountSevereWounds)
    {
        // Each slot lands in at most one list because the poison check runs first through else-if.
        List<UIAction> actions = new List<UIAction>();
        List<UIAction> severeActions = new List<UIAction>();
        HandController h = HandController.Get;
        CharacterActions c = character.characterActions;
        if ((c.actionMove & ActionSlot.Poison) != 0)
            severeActions.Add(h.moveActionSwitch);
        else if ((c.actionMove & ActionSlot.Wound) != 0)
            actions.Add(h.moveActionSwitch);
        if ((c.actionFastMove & ActionSlot.Poison) != 0)
            severeActions.Add(h.fastMoveActionSwitch);
        else if ((c.actionFastMove & ActionSlot.Wound) != 0)
            actions.Add(h.fastMoveActionSwitch);
        if ((c.actionInvestigation & ActionSlot.Poison) != 0)
            severeActions.Add(h.investigationActionSwitch);
        else if ((c.actionInvestigation & ActionSlot.Wound) != 0)
            actions.Add(h.investigationActionSwitch);
        if ((c.actionDevelopment & ActionSlot.Poison) != 0)
            severeActions.Add(h.developmentActionSwitch);
        else if ((c.actionDevelopment & ActionSlot.Wound) != 0)
            actions.Add(h.developmentActionSwitch);
        if ((c.actionSpecial & ActionSlot.Poison) != 0)
            severeActions.Add(h.specialActionSwitch);
        else if ((c.actionSpecial & ActionSlot.Wound) != 0)
            actions.Add(h.specialActionSwitch);
        if (c.additionalWoundSlotsAvailable)
        {
            if ((c.actionFirstWoundSlot & ActionSlot.Poison) != 0)
                severeActions.Add(h.firstWoundSlotActionSwitch);
            else if ((c.actionFirstWoundSlot & ActionSlot.Wound) != 0)
                actions.Add(h.firstWoundSlotActionSwitch);
            if ((c.actionSecondWoundSlot & ActionSlot.Poison) != 0)
                severeActions.Add(h.secondWoundSlotActionSwitch);
            else if ((c.actionSecondWoundSlot & ActionSlot.Wound) != 0)
                actions.Add(h.secondWoundSlotActionSwitch);
        }
        // The reversal only changes which entry is compared at index 0 below; heal then picks at
        // random within the chosen list anyway.
        actions.Reverse();
        severeActions.Reverse();
        // Returns null when neither list has a usable slot together with a positive amount.
        // Example: two wounded slots, amountRegularWounds 1 and no poisoned slots lead to the
        // regular branch, which heals one random wounded slot.
        if ((actions.Count == 0 || amountRegularWounds == 0) && (severeActions.Count == 0 || amountSevereWounds == 0))
            return null;
        if (actions.Count > 0 && amountRegularWounds > 0 && (severeActions.Count == 0 || amountSevereWounds == 0 || getActionPrioryty(actions[0]) > getActionPrioryty(severeActions[0])))
        {
            return heal(amountRegularWounds, actions);
        }
        else
            return heal(amountSevereWounds, severeActions);
    }

    /// <summary>
    /// Draws random slots without repeats until amount is reached or the list runs out, and empties
    /// the caller's list as it goes. A non-empty list yields at least one entry even when amount is
    /// 0.
    /// </summary>
    List<UIAction> heal(int amount, List<UIAction> woundedActions)
    {
        List<UIAction> res = new List<UIAction>();
        while (woundedActions.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, woundedActions.Count);
            res.Add(woundedActions[index]);
            woundedActions.RemoveAt(index);
            if (res.Count >= amount)
                break;
        }

        return res;
    }

    /// <summary>
    /// Chooses up to count distinct regions at random. The chosen regions are removed from the
    /// caller's list, and a non-empty list always yields at least one.
    /// </summary>
    public List<Region> placeBadFateInRegion(List<Region> emptyRegions, int count = 1)
    {
        List<Region> res = new List<Region>();
        while (emptyRegions.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, emptyRegions.Count);
            res.Add(emptyRegions[index]);
            emptyRegions.RemoveAt(index);
            if (res.Count >= count)
                break;
        }
        return res;
    }

    /// <summary>
    /// Same random draw as placeBadFateInRegion, including the removal from the caller's list.
    /// </summary>
    public List<Region> placeEnemyInRegion(List<Region> emptyRegions, int count = 1)
    {
        List<Region> res = new List<Region>();
        while (emptyRegions.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, emptyRegions.Count);
            res.Add(emptyRegions[index]);
            emptyRegions.RemoveAt(index);
            if (res.Count >= count)
                break;
        }
        return res;
    }

    /// <summary>
    /// Only the five main action slots are candidates, never the extra wound slots. A slot
    /// qualifies when it has no bad fate yet, and the least valuable slots are chosen first.
    /// </summary>
    public List<UIAction> placeBadFateAction(int count)
    {
        List<UIAction> actions = new List<UIAction>();
        HandController h = HandController.Get;
        CharacterActions c = character.characterActions;
        if ((c.actionMove & ActionSlot.BadFate) == 0)
            actions.Add(h.moveActionSwitch);
        if ((c.actionFastMove & ActionSlot.BadFate) == 0)
            actions.Add(h.fastMoveActionSwitch);
        if ((c.actionInvestigation & ActionSlot.BadFate) == 0)
            actions.Add(h.investigationActionSwitch);
        if ((c.actionDevelopment & ActionSlot.BadFate) == 0)
            actions.Add(h.developmentActionSwitch);
        if ((c.actionSpecial & ActionSlot.BadFate) == 0)
            actions.Add(h.specialActionSwitch);
        if (actions.Count == 0)
            return null;
        actions = actions.OrderBy((UIAction arg) => getActionPrioryty(arg)).ToList();

        List<UIAction> res = new List<UIAction>();
        while (actions.Count > 0)
        {
            res.Add(actions[0]);
            actions.RemoveAt(0);
            if (res.Count >= count)
                break;
        }
        return res;
    }

    /// <summary>
    /// Candidates are slots that carry bad fate, sorted by descending priority, so the most
    /// valuable slots are freed first.
    /// </summary>
    public List<UIAction> removeBadFateAction(int count)
    {
        List<UIAction> actions = new List<UIAction>();
        HandController h = HandController.Get;
        CharacterActions c = character.characterActions;
        if ((c.actionMove & ActionSlot.BadFate) != 0)
            actions.Add(h.moveActionSwitch);
        if ((c.actionFastMove & ActionSlot.BadFate) != 0)
            actions.Add(h.fastMoveActionSwitch);
        if ((c.actionInvestigation & ActionSlot.BadFate) != 0)
            actions.Add(h.investigationActionSwitch);
        if ((c.actionDevelopment & ActionSlot.BadFate) != 0)
            actions.Add(h.developmentActionSwitch);
        if ((c.actionSpecial & ActionSlot.BadFate) != 0)
            actions.Add(h.specialActionSwitch);
        if (actions.Count == 0)
            return null;
        actions = actions.OrderByDescending((UIAction arg) => getActionPrioryty(arg)).ToList();

        List<UIAction> res = new List<UIAction>();
        while (actions.Count > 0)
        {
            res.Add(actions[0]);
            actions.RemoveAt(0);
            if (res.Count >= count)
                break;
        }
        return res;
    }

    /// <summary>
    /// The decision is deferred into a command so that the obstacle phase is checked when the
    /// command runs. The phase is read from the game's current character. Until that phase is done,
    /// the method wraps a fresh call to itself in an ObsticlePhaseCommand, so the check repeats
    /// after the phase.
    /// </summary>
    public Command getCommandOnNoMoreActionsInTurn()
    {
        if (character.questGoalComplete)
            return new EndTurnCommand();
        return new CommandDelegateCommand((command) =>
        {
            if (GameStateController.Get.currentCharacter.obsticlePhase == Character.ObsticlePhase.DONE)
                return new EndTurnCommand();

            return new ObsticlePhaseCommand(getCommandOnNoMoreActionsInTurn());
        });
    }

    /// <summary>
    /// Counts only big and medium enemies as a reason to leave; small enemies alone do not.
    /// </summary>
    protected bool shouldLeaveRegion()
    {
        Region reg = character.location.region;
        bool hasEnemies = reg.areEnemiesOfType(Card.Type.EnemyBig) || reg.areEnemiesOfType(Card.Type.EnemyMedium);
        return hasEnemies;
    }

    /// <summary>
    /// A region without enemies is always acceptable. The character's own region counts only when
    /// sameRegion is true. Any other region qualifies when it has no more enemies of any size than
    /// the current one. Example: current 1 big, 0 medium, 2 small; a target with 1 big, 0 medium, 1
    /// small passes, and one with a single medium fails.
    /// </summary>
    protected bool isMoreSecureRegion(Location targetLocation, bool sameRegion = false)
    {
        Region region = targetLocation.region;
        Region activeRegion = character.location.region;

        if (!region.areEnemies)
            return true;

        if (region == activeRegion)
            return sameRegion;

        Enemies.Info activeEnemies = activeRegion.enemies.info;
        Enemies.Info targetEnemies = region.enemies.info;
        return !(activeEnemies.bigCnt < targetEnemies.bigCnt || activeEnemies.mediumCnt < targetEnemies.mediumCnt || activeEnemies.smallCnt < targetEnemies.smallCnt);
    }

    /// <summary>
    /// Adds the command priority + 1 times, so a later uniform pick is weighted by priority.
    /// Example: priority 2 adds three entries and priority 0 adds one; a negative priority adds
    /// none. When no command is passed, a fresh execute command for the action is built.
    /// </summary>
    protected void AddToExecute(List<Command> targetCommands, UIAction action, Command command = null) {
        int p = getActionPrioryty(action);
        if (null == command)
            command = executeAction(action);
        for (int i = 0; i <= p; i++)
        {
            targetCommands.Add(command);
        }
    }

    /// <summary>
    /// Builds a weighted pool of the possible actions when the returned command runs, not when it
    /// is created. A move is returned at once when the region should be left or when a quest goal's
    /// resources are already met. Fast move is checked before normal move, so it wins those cases
    /// whenever a destination exists.
    /// </summary>
    public Command getNextActionCommand()
    {
        if (character.questGoalComplete)
            return new EndTurnCommand();
        return new CommandDelegateCommand((commandIn) =>
        {
            List<Command> commands = new List<Command>();

            CharacterActions c = character.characterActions;
            bool charHasElixir = character.XPDeck.GetCount() > 0;
            // Counts the destinations within 2 steps. Without any, fast move is skipped, but the
            // normal move check still runs.
            bool charCanMove = character.location.CountMoveDestinations(2, true) > 0;
            bool charCanSpecial = character.isSpecialActionPossible;
            if (c.isActive(c.actionSpecial) && charCanSpecial)
                AddToExecute(commands, HandController.Get.specialActionSwitch);
            if (c.isActive(c.actionInvestigation))
                AddToExecute(commands, HandController.Get.investigationActionSwitch);
            if (c.isActive(c.actionDevelopment) && charHasElixir)
                AddToExecute(commands, HandController.Get.developmentActionSwitch);
            bool goCompleteMain = goalDispatcher.current != null && goalDispatcher.current.goCompleteMain;
            if (charCanMove && !c.isMoveUsed())
            {
                Command executeMove = executeAction(HandController.Get.fastMoveActionSwitch);
                if(shouldLeaveRegion() || goCompleteMain)
                    return executeMove;
                AddToExecute(commands, HandController.Get.fastMoveActionSwitch, executeMove);
            }

            if (!c.isMoveUsed())
            {
                Command executeMove = executeAction(HandController.Get.moveActionSwitch);
                if (shouldLeaveRegion() || goCompleteMain)
                    return executeMove;
                AddToExecute(commands, HandController.Get.moveActionSwitch, executeMove);
            }

            if (c.isActive(c.actionHeal) && c.anyActionToHeal())
            {
                Command executeRest = executeAction(HandController.Get.healActionSwitch);
                // Because && binds tighter than ||, rest is returned at once in two cases: when
                // leaving is advised and the move slot is wounded or poisoned, or whenever the
                // fast-move slot is wounded or poisoned.
                if (shouldLeaveRegion() && (c.actionMove & ActionSlot.WoundAndPoison) != 0 || (c.actionFastMove & ActionSlot.WoundAndPoison) != 0)
                    return executeRest;
                AddToExecute(commands, HandController.Get.healActionSwitch, executeRest);
            }

            // With no action left in the pool, the turn proceeds to the obstacle phase or ends
            // through getCommandOnNoMoreActionsInTurn.
            if (commands.Count == 0)
            {
                Debug.LogWarning("No commands for AI");
                return getCommandOnNoMoreActionsInTurn();
            }

            // The pick is uniform over the entries, so each action's chance comes from how many
            // copies AddToExecute added.
            ListExtensiuons.Shuffle(commands);
            return commands[UnityEngine.Random.Range(0, commands.Count)];
        });
    }

    Command executeAction(UIAction actionSwitch)
    {
        return new AIExecuteActionCommand(actionSwitch);
    }

    /// <summary>
    /// Card use is tracked per roll, since CompleteRoll empties usedCardIds.
    /// </summary>
    public bool IsUsed(Card card)
    {
        return usedCardIds.Exists(id => id == card.id);
    }

    public void RegisterUse(Card card)
    {
        usedCardIds.Add(card.id);
    }

    public bool hasRollResult
    {
        get
        {
            return null != currentRollResult;
        }
    }

    /// <summary>
    /// Means a roll is loaded and no success condition is set; the battle conditions may still be
    /// null individually.
    /// </summary>
    public bool isBattleRoll
    {
        get
        {
            return hasRollResult && null == successCondition;
        }
    }

    /// <summary>
    /// True from execReRoll until the reroll result arrives in onReRollResult, or until
    /// CompleteRoll.
    /// </summary>
    public bool isReRoll { get; protected set; }

    /// <summary>
    /// False whenever no roll is loaded, so callers cannot tell "no roll" from "losing roll"
    /// through this alone.
    /// </summary>
    public bool isWin
    {
        get
        {
            if (!hasRollResult)
                return false;
            return evaluateRoll(currentRollResult);
        }
    }

    /// <summary>
    /// A battle roll needs attack, defense and magic all met, either by an earlier win flag or by a
    /// fresh evaluation. A success roll needs only its single condition.
    /// </summary>
    bool evaluateRoll(DiceSidesSet rollResult)
    {
        return (null == successCondition) ? (attackWin || evaluate(attackCondition, rollResult)) && (defenseWin || evaluate(defenseCondition, rollResult)) && (magicWin || evaluate(magicCondition, rollResult)) : successWin || evaluate(successCondition, rollResult);
    }

    /// <summary>
    /// A missing condition or result counts as met. Marks are reset first so that sides claimed
    /// while evaluating one condition do not block the next.
    /// </summary>
    bool evaluate(DiceRollCondition condition, DiceSidesSet rollResult)
    {
        if (null == condition || null == rollResult)
            return true;
        rollResult.ResetMark();
        return condition.evaluate(rollResult);
    }

    /// <summary>
    /// Reads 0 when the condition is absent, so the trigger yield check treats a missing condition
    /// as needing nothing.
    /// </summary>
    int getResultShort(DiceRollCondition condition)
    {
        if (null == condition)
            return 0;
        return condition.resultShort;
    }

    /// <summary>
    /// Reads 0 when the condition is absent, so a "sword" or "shield" multiplier then yields
    /// nothing.
    /// </summary>
    int getResultMatch(DiceRollCondition condition)
    {
        if (null == condition)
            return 0;
        return condition.resultMatch;
    }

    /// <summary>
    /// Once the condition is met, the callback is detached so this condition can no longer reach
    /// the flag through it.
    /// </summary>
    void onEvaluateAttack(bool result)
    {
        if (result)
            attackCondition.onEvaluate = null;
        attackWin = result;
    }

    void onEvaluateDefense(bool result)
    {
        if (result)
            defenseCondition.onEvaluate = null;
        defenseWin = result;
    }

    void onEvaluateMagic(bool result)
    {
        if (result)
            magicCondition.onEvaluate = null;
        magicWin = result;
    }

    void onEvaluateSucces(bool result)
    {
        if (result)
            successCondition.onEvaluate = null;
        successWin = result;
    }

    /// <summary>
    /// A missing condition reports success at once. Otherwise the callback is attached and the
    /// condition is evaluated once against the new roll, with marks reset first.
    /// </summary>
    void BindCondtion(DiceSidesSet rollResult, DiceRollCondition condition, System.Action<bool> onEvaluate)
    {
        if (null == condition)
        {
            onEvaluate(true);
            return;
        }
        condition.onEvaluate = onEvaluate;
        rollResult.ResetMark();
        condition.evaluate(rollResult);
    }

    /// <summary>
    /// Matches sides through matchWith with its second argument set to true and returns the first
    /// hit. By default, sides already spent through Use are skipped. A null side gives null.
    /// </summary>
    public RollItem Find(GenericDiceSide ds, bool onlyAvaiable = true)
    {
        if (null == ds)
            return null;
        return currentRollResultItems.Find(item => item.ds.matchWith(ds, true) && (!onlyAvaiable || item.available));
    }

    /// <summary>
    /// A null side gives null rather than an empty list; Count turns that into 0.
    /// </summary>
    public List<RollItem> FindAll(GenericDiceSide ds, bool onlyAvaialbe = true)
    {
        if (null == ds)
            return null;
        return currentRollResultItems.FindAll(item => item.ds.matchWith(ds, true) && (!onlyAvaialbe || item.available));
    }

    public int Count(GenericDiceSide ds, bool onlyAvaialbe = true)
    {
        List<RollItem> items = FindAll(ds, onlyAvaialbe);
        return (null != items) ? items.Count : 0;
    }

    /// <summary>
    /// The conditions must be stored before binding, because evaluateRoll and the win callbacks
    /// read them from the fields. Binding runs before onRollResult loads the dice.
    /// </summary>
    public void onBattleRollResult(DiceSidesSet rollResult, DiceRollCondition attack, DiceRollCondition defense, DiceRollCondition magic, System.Action<DiceSidesSet> onDone)
    {
        attackCondition = attack;
        defenseCondition = defense;
        magicCondition = magic;

        BindCondtion(rollResult, attackCondition, onEvaluateAttack);
        BindCondtion(rollResult, defenseCondition, onEvaluateDefense);
        BindCondtion(rollResult, magicCondition, onEvaluateMagic);

        onRollResult(rollResult, onDone);
    }

    /// <summary>
    /// Loads a success roll. The stored successCondition is what makes isBattleRoll false for this
    /// roll.
    /// </summary>
    public void onSuccessRollResult(DiceSidesSet rollResult, DiceRollCondition condition, System.Action<DiceSidesSet> onDone)
    {
        successCondition = condition;

        BindCondtion(rollResult, successCondition, onEvaluateSucces);

        onRollResult(rollResult, onDone);
    }

    /// <summary>
    /// Skipping a reroll is allowed when the roll already wins or when no offered die shows an
    /// empty side.
    /// </summary>
    bool valideateSkipReroll(List<RollItem> reRollOptions)
    {
        return isWin || null == reRollOptions.Find(option => option.ds.matchWith(new EmptyDiceSide(DiceController.Mode.NONE), true));
    }

    /// <summary>
    /// Prefers an empty side, which does nothing for the roll, and otherwise picks a random option.
    /// Returns null only for an empty list.
    /// </summary>
    RollItem FindDiceToReroll(List<RollItem> reRollOptions)
    {
        if (reRollOptions.Count == 0)
        {
            return null;
        }
        RollItem item = reRollOptions.Find(option => option.ds.matchWith(new EmptyDiceSide(DiceController.Mode.NONE), true)); // try to remove empty rolls
        if (null == item)
            item = reRollOptions[UnityEngine.Random.Range(0, reRollOptions.Count)];
        return item;
    }

    /// <summary>
    /// Returns the options list itself when it holds at most minAmount items. Otherwise
    /// FindDiceToReroll never fails on a non-empty list, so every option is taken, empty sides
    /// first. The passed list is emptied in the process.
    /// </summary>
    List<RollItem> FindAllDiceToReroll(int minAmount, List<RollItem> reRollOptions)
    {
        if (reRollOptions.Count <= minAmount)
            return reRollOptions;
        List<RollItem> res = new List<RollItem>();
        while (reRollOptions.Count > 0)
        {
            RollItem item = FindDiceToReroll(reRollOptions);
            if (null != item)
            {
                res.Add(item);
                reRollOptions.Remove(item);
            }
            else
                break;
        }
        return res;
    }

    /// <summary>
    /// Chooses which dice to reroll and queues the reroll command. When nothing ends up chosen, the
    /// current result is accepted through onReRollResult instead.
    /// </summary>
    void execReRoll(DiceController.Mode reRollableDices, int amount, bool orMore)
    {
        Debug.Log("execReRoll: " + reRollableDices + " ,amount: " + amount + " ,orMore: " + orMore);
        onReRollAction = null;
        notAssignedToReRoll.Clear();
        isReRoll = true;
        // Stops any scheduled CompleteRoll so that the roll is not finalized while the reroll is
        // pending.
        CancelInvoke("CompleteRoll");
        // Dice qualify when their type shares a bit with the requested reroll mask.
        List<RollItem> reRollOptions = currentRollResultItems.FindAll(item => (item.ds.diceType & reRollableDices) != 0);
        // An optional reroll of zero dice is skipped when valideateSkipReroll allows it, and the
        // current result is then taken as final.
        if (amount == 0 && orMore && valideateSkipReroll(reRollOptions))
            onReRollResult(currentRollResult);
        else
        {
            // All sides start as kept; the dice chosen for the reroll are removed from this list
            // below.
            notAssignedToReRoll.AddRange(currentRollResult.diceSet);
            DiceController.Mode reRollMode = DiceController.Mode.NONE;
            List<RollItem> itemsToReroll = new List<RollItem>();
            if (orMore)
            {
                itemsToReroll = FindAllDiceToReroll(amount, reRollOptions);
            }
            else if (reRollOptions.Count <= amount)
            {
                itemsToReroll = reRollOptions;
            }
            else
            {
                // Exactly amount dice are drawn, empty sides first, when more options than needed
                // exist.
                while (itemsToReroll.Count < amount && reRollOptions.Count > 0)
                {
                    RollItem item = FindDiceToReroll(reRollOptions);
                    if (null != item)
                    {
                        itemsToReroll.Add(item);
                        reRollOptions.Remove(item);
                    }
                    else
                        break;
                }
            }
            if (itemsToReroll.Count > 0)
            {
                foreach (RollItem rollItem in itemsToReroll)
                {
                    DiceController.Mode diceType = rollItem.ds.diceType;
                    notAssignedToReRoll.Remove(rollItem.ds);
                    // The reroll mask is the bitwise OR of the chosen dice types. Example: one die
                    // of each of two types produces a mask with both bits set.
                    if (reRollMode == DiceController.Mode.NONE)
                        reRollMode = diceType;
                    else
                        reRollMode |= diceType;
                }
                CommandDispatcher.Get.InsertCommand(new ReRollCommand(reRollMode, false));
            }
            else
            {
                // Nothing was chosen, so no side is held back and the current result is taken as
                // final.
                notAssignedToReRoll.Clear();
                onReRollResult(currentRollResult);
            }
        }
    }

    /// <summary>
    /// Stores the request. It runs now if a roll is already loaded; otherwise onRollResult runs it
    /// when the next roll arrives.
    /// </summary>
    public void onReRoll(DiceController.Mode reRollableDices, int amount, bool orMore = false)
    {
        onReRollAction = () => execReRoll(reRollableDices, amount, orMore);
        if (hasRollResult)
            onReRollAction();
    }

    /// <summary>
    /// Moves the kept dice into beforeRollReults, so that SetRollResult merges them with the
    /// rerolled ones. It then dispatches RollResultStart with an end command that marks the roll
    /// ready to finish.
    /// </summary>
    public void onReRollResult(DiceSidesSet rollResult)
    {
        Debug.Log("onReRollResult: ");
        isReRoll = false;
        AddBeforeRollResult(notAssignedToReRoll);
        notAssignedToReRoll.Clear();
        SetRollResult(rollResult);
        CommandDispatcher.Get.InsertCommand(new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollResultStart, getEndRollCommand(true, null), false));
    }

    /// <summary>
    /// Dice held back from a reroll (beforeRollReults) are added to the incoming set before it is
    /// copied in, then cleared so they count only once. A battle roll is split into elementary
    /// sides so each one can be found and used alone; so are rerolled results, as onReRollResult
    /// clears isReRoll first, as the roll panel does.
    /// </summary>
    void SetRollResult(DiceSidesSet rollResult)
    {
        Debug.Log("SetRollResult before: " + rollResult);
        // Adds to the incoming set itself, so the caller's DiceSidesSet now also holds the kept
        // dice.
        rollResult.diceSet.AddRange(beforeRollReults);
        Debug.Log("SetRollResult after: " + rollResult);
        // A fresh set is filled only through AddRollResult, so the set and currentRollResultItems
        // stay in step.
        currentRollResult = new DiceSidesSet();
        beforeRollReults.Clear();
        currentRollResultItems.Clear();
        foreach (GenericDiceSide ds in rollResult.diceSet)
        {
            if (isBattleRoll && !isReRoll)
            {
                foreach (GenericDiceSide elementary in ds.getElementar())
                {
                    AddRollResult(elementary);
                }
            }
            else
            {
                AddRollResult(ds);
            }
        }
    }

    /// <summary>
    /// A pending reroll takes over before triggers run. Without one, RollResultStart triggers are
    /// dispatched and then followed by an end command that marks the roll ready.
    /// </summary>
    void onRollResult(DiceSidesSet rollResult, System.Action<DiceSidesSet> onDone = null)
    {
        SetRollResult(rollResult);
        onRoleDone = onDone;
        if (null != onReRollAction)
            onReRollAction();
        else
            CommandDispatcher.Get.InsertCommand(new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollResultStart, getEndRollCommand(true, null), false));
    }

    /// <summary>
    /// Cancels any scheduled completion when the command is built. When it executes, setEnd true
    /// marks the roll ready. CompleteRoll is scheduled one second later only if the roll is marked
    /// ready, and next is chained after the delegate.
    /// </summary>
    Command getEndRollCommand(bool setEnd, Command next = null)
    {
        Debug.Log("getEndRollCommand setEnd: " + setEnd);
        CancelInvoke("CompleteRoll");
        return new DelegateCommand(() =>
        {
            Debug.Log("execute EndRollCommand setEnd: " + setEnd);
            if (setEnd)
                readyToEnd = true;
            if (readyToEnd)
                Invoke("CompleteRoll", 1f);
        }, next);
    }

    /// <summary>
    /// Any dodge conversion is applied before onRoleDone receives the dice. All per-roll fields,
    /// the callback and the potion lock are then reset for the next roll.
    /// </summary>
    void CompleteRoll()
    {
        Debug.Log("CompleteRoll");
        EvaluateDodge(false);
        if(null != onRoleDone)
            onRoleDone(currentRollResult);
        onReRollAction = null;
        isReRoll = false;
        readyToEnd = false;
        onRoleDone = null;
        currentRollResultItems.Clear();
        usedCardIds.Clear();
        currentRollResult = null;
        attackCondition = null;
        defenseCondition = null;
        magicCondition = null;
        successCondition = null;
        RollDiceController.Get.potionLockPerRoll = RollDiceController.PotionLockType.NONE;
    }

    /// <summary>
    /// Requires a loaded roll, since it writes into currentRollResult. Each side also gets its own
    /// RollItem, starting as available.
    /// </summary>
    public void AddRollResult(GenericDiceSide ds)
    {
        Debug.Log("AddRollResult: " + ds);
        currentRollResult.diceSet.Add(ds);
        currentRollResultItems.Add(new RollItem(ds));
    }

    public void AddBeforeRollResult(List<GenericDiceSide> list)
    {
        Debug.Log("AddBeforeRollResult cnt: " + list.Count);
        // The dice are merged into the next result by SetRollResult.
        beforeRollReults.AddRange(list);
    }

    /// <summary>
    /// The item stays in currentRollResultItems, marked unavailable, while its side leaves the
    /// result set, so later evaluations no longer see it.
    /// </summary>
    public void Use(RollItem item)
    {
        Debug.Log("Use: " + item.ds);
        item.Use();
        currentRollResult.diceSet.Remove(item.ds);
    }

    /// <summary>
    /// Applies only to a losing battle roll whose defense is not yet won, and only when attack is
    /// unwon or its condition still has something to gain. UseDodge is reached last through
    /// short-circuiting, so dice are spent only when all the earlier checks hold.
    /// </summary>
    bool EvaluateDodge(bool onlyEvaluate = false)
    {
        return isBattleRoll && !isWin && !defenseWin && (!attackWin || attackCondition.resultAbove > 0 || defenseCondition.resultShort == 1) && UseDodge(onlyEvaluate);
    }

    /// <summary>
    /// Needs an available dodge and an available sword. It spends both and adds a shield of the
    /// sword's character type; for example, dodge plus sword becomes one shield. With onlyEvaluate
    /// set, it only reports whether this is possible.
    /// </summary>
    bool UseDodge(bool onlyEvaluate = false)
    {
        RollItem item = Find(RollItem.dodge, true);
        if (isBattleRoll && null != item)
        {
            RollItem sword = Find(RollItem.sword, true);
            if (null != sword)
            {
                if (!onlyEvaluate)
                {
                    Use(item);
                    Use(sword);
                    AddRollResult(new ShieldDiceSide(sword.ds.characterType, DiceController.Mode.NONE));
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// While a roll is loaded, no trigger runs directly. On a roll event during a losing roll,
    /// triggers from AI-meta cards are queued, and pending completion is cancelled so that
    /// getAiTriggerCommands can run. Outside rolls, triggers run unless the quest goal is complete.
    /// </summary>
    public bool shouldExecuteTrigger(TaskDispatcher.Trigger trigger, TaskDispatcher.Trigger.Event triggerEvent)
    {
        if (hasRollResult)
        {
            if ((triggerEvent & TaskDispatcher.Trigger.Event.AnyRoll) != 0)
            {
                if (!isWin)
                {
                    if (trigger.taskParent.getParentCard().isAIMeta)
                    {
                        Debug.Log("enqueue tigger for: " + trigger.taskParent.id + " @ " + triggerEvent);
                        triggersQueue.Add(trigger);
                        CancelInvoke("CompleteRoll");
                    }
                }
            }
            return false;
        }
        return !character.questGoalComplete;
    }

    /// <summary>
    /// Gives the multiplier for a card's yield. No diceForeach means a flat yield of 1; "sword" and
    /// "shield" scale by the attack or defense match count. Example: meta.sword 1 with "sword" and
    /// an attack resultMatch of 3 yields 3. Any other value yields 0.
    /// </summary>
    int calculateDiceForEachMultiplayer(string diceType)
    {
        if (string.IsNullOrEmpty(diceType))
            return 1;
        switch (diceType)
        {
            case "sword": return getResultMatch(attackCondition);
            case "shield": return getResultMatch(defenseCondition);
            default: return 0;
        }
    }

    private void resetDiceConsumable()
    {
    }

    /// <summary>
    /// Returns true for every meta, so each available trigger's yield is added to the totals below.
    /// </summary>
    bool updateDiceConsumable(AiMeta meta)
    {
        return true;
    }

    /// <summary>
    /// For each unmet battle condition, gathers the queued triggers with a positive value for it
    /// and sorts them by yield. The best trigger becomes a candidate when the summed yield covers
    /// the shortfall. A reroll trigger is added when some unmet condition has no candidate and an
    /// empty side is available. One candidate is chosen at random.
    /// </summary>
    public Command getAiTriggerCommands(Command next, TaskDispatcher dispatcher)
    {
        List<TaskDispatcher.Trigger> chosenTriggers = new List<TaskDispatcher.Trigger>();
        Debug.Log("getAiTriggerCommands cnt: " + triggersQueue.Count);
        if (triggersQueue.Count > 0)
        {
            if (!character.questGoalComplete && hasRollResult && !isWin)
            {
                List<TaskDispatcher.Trigger> triggers = new List<TaskDispatcher.Trigger>();
                TaskDispatcher.Trigger availableAttackTrigger = null;
                if (!attackWin)
                {
                    resetDiceConsumable();
                    List<TaskDispatcher.Trigger> available = triggersQueue.FindAll(queued => queued.taskParent.getParentCard().aiMeta.sword > 0).OrderByDescending(queued =>
                    {
                        AiMeta meta = queued.taskParent.getParentCard().aiMeta;
                        return meta.sword * calculateDiceForEachMultiplayer(meta.diceForeach);
                    }).ToList();
                    if (null != available && available.Count > 0)
                    {
                        int totalYield = 0;
                        foreach (TaskDispatcher.Trigger trigger in available)
                        {
                            AiMeta meta = trigger.taskParent.getParentCard().aiMeta;
                            if (updateDiceConsumable(meta))
                                totalYield += meta.sword * calculateDiceForEachMultiplayer(meta.diceForeach);
                        }
                        // The sum over all matching triggers decides, but only the top one is
                        // used. Example: yields 2 and 1 against a shortfall of 3 pass, and the
                        // yield-2 trigger is chosen.
                        if (totalYield >= getResultShort(attackCondition))
                            availableAttackTrigger = available[0];
                    }
                }
                TaskDispatcher.Trigger availableDefenseTrigger = null;
                if (!defenseWin)
                {
                    resetDiceConsumable();
                    List<TaskDispatcher.Trigger> available = triggersQueue.FindAll(queued => queued.taskParent.getParentCard().aiMeta.shield > 0).OrderByDescending(queued =>
                    {
                        AiMeta meta = queued.taskParent.getParentCard().aiMeta;
                        return meta.shield * calculateDiceForEachMultiplayer(meta.diceForeach);
                    }).ToList();
                    if (null != available && available.Count > 0)
                    {
                        int totalYield = 0;
                        foreach (TaskDispatcher.Trigger trigger in available)
                        {
                            AiMeta meta = trigger.taskParent.getParentCard().aiMeta;
                            if (updateDiceConsumable(meta))
                                totalYield += meta.shield * calculateDiceForEachMultiplayer(meta.diceForeach);
                        }
                        if (totalYield >= getResultShort(defenseCondition))
                            availableDefenseTrigger = available[0];
                    }
                }
                TaskDispatcher.Trigger availableMagicTriger = null;
                if (!magicWin)
                {
                    resetDiceConsumable();
                    List<TaskDispatcher.Trigger> available = triggersQueue.FindAll(queued => queued.taskParent.getParentCard().aiMeta.special > 0).OrderByDescending(queued =>
                    {
                        AiMeta meta = queued.taskParent.getParentCard().aiMeta;
                        return meta.special * calculateDiceForEachMultiplayer(meta.diceForeach);
                    }).ToList();
                    if (null != available && available.Count > 0)
                    {
                        int totalYield = 0;
                        foreach (TaskDispatcher.Trigger trigger in available)
                        {
                            AiMeta meta = trigger.taskParent.getParentCard().aiMeta;

                            if (updateDiceConsumable(meta))
                            {
                                totalYield += meta.special * calculateDiceForEachMultiplayer(meta.diceForeach);
                            }
                        }
                        if (totalYield >= getResultShort(magicCondition))
                            availableMagicTriger = available[0];
                    }
                }
                TaskDispatcher.Trigger availableReRollTrigger = null;
                // Since && binds tighter than ||, this asks whether any of the three conditions is
                // unmet and lacks a candidate.
                if ((!magicWin && null == availableMagicTriger || (!defenseWin && null == availableDefenseTrigger) || (!attackWin && null == availableAttackTrigger)))
                {
                    resetDiceConsumable();
                    // The first queued reroll-capable trigger is taken, in queue order, with no
                    // ranking.
                    List<TaskDispatcher.Trigger> available = triggersQueue.FindAll(queued => queued.taskParent.getParentCard().aiMeta.reroll != AiMeta.ReRoll.NONE);
                    if (null != available && available.Count > 0 && null != Find(RollItem.empty))
                        availableReRollTrigger = available[0];
                }
                if (null != availableReRollTrigger)
                    triggers.Add(availableReRollTrigger);
                if (null != availableMagicTriger)
                    triggers.Add(availableMagicTriger);
                if (null != availableDefenseTrigger)
                    triggers.Add(availableDefenseTrigger);
                if (null != availableAttackTrigger)
                    triggers.Add(availableAttackTrigger);

                if (triggers.Count > 0)
                {
                    ListExtensiuons.Shuffle(triggers);
                    chosenTriggers.Add(triggers[UnityEngine.Random.Range(0, triggers.Count)]);
                }
            }
            // The queue is emptied whether or not a trigger was chosen, so unchosen triggers are
            // dropped.
            triggersQueue.Clear();
        }
        if (chosenTriggers.Count > 0)
        {
            // The chain is built back to front: the chosen trigger runs, then RollResultPlace
            // triggers, then an end command. That end command finishes the roll only if it was
            // already marked ready.
            next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollResultPlace, getEndRollCommand(false, next), false);
            foreach (TaskDispatcher.Trigger trigger in chosenTriggers)
            {
                next = dispatcher.executeTrigger(trigger, next, false, false);
            }
        }
        else
            next = getEndRollCommand(false, next);
        return next;
    }

    /// <summary>
    /// A target derived from a bound card condition: a location name plus the resources needed
    /// there. The lead flags are true while that kind of resource is still unmet.
    /// </summary>
    public class Goal
    {
        public enum Priority
        {
            CARD,
            SIDEQUEST,
            QUEST
        }

        /// <summary>
        /// The enum order CARD &lt; SIDEQUEST &lt; QUEST is what the descending sort in
        /// GetCurrentGoal relies on.
        /// </summary>
        public Priority priority;

        public TaskPanert taskParent;

        /// <summary>
        /// Goals without a location name are never chosen as current.
        /// </summary>
        public string locationName;

        public ResourceSet resource = new ResourceSet();

        public bool isGold { get; private set; }
        public bool isCombat { get; private set; }
        public bool isDiplomacy { get; private set; }
        public bool isMagic { get; private set; }

        public bool isLead
        {
            get { return isCombat || isDiplomacy || isMagic; }
        }

        public bool matchResources
        {
            get
            {
                return resource.evaluate();
            }
        }

        /// <summary>
        /// True for a quest goal whose resources are already met; getNextActionCommand then moves
        /// straight away.
        /// </summary>
        public bool goCompleteMain
        {
            get
            {
                return priority == Priority.QUEST && matchResources;
            }
        }

        /// <summary>
        /// Creates the goal lazily so that condition parsing only allocates when a usable part is
        /// found.
        /// </summary>
        public static Goal createIfNull(ref Goal goal)
        {
            if (null == goal)
                goal = new Goal();
            return goal;
        }

        /// <summary>
        /// Inverts the reported outcome, so the flag stays true only while the matching resource is
        /// unmet.
        /// </summary>
        public void onEvaluateDiplomacy(bool isSucces)
        {
            isDiplomacy = !isSucces;
        }

        public void onEvaluateMagic(bool isSucces)
        {
            isMagic = !isSucces;
        }

        public void onEvaluateCombat(bool isSucces)
        {
            isCombat = !isSucces;
        }

        public void onEvaluateGold(bool isSucces)
        {
            isGold = !isSucces;
        }

        public static void setLocationName(string locationName, ref Goal goal)
        {
            createIfNull(ref goal);
            goal.locationName = locationName;
        }

        /// <summary>
        /// Sets the flag for each resource kind and attaches the matching callback, so later
        /// evaluations can clear the flag. The resource is always added to the set, even when none
        /// of the kinds match.
        /// </summary>
        public static void addResource(Resource resource, ref Goal goal)
        {
            createIfNull(ref goal);
            if (resource is GoldResource)
            {
                goal.isGold = true;
                (resource as ActivityResource).onEvaluate = goal.onEvaluateGold;
            }
            if (resource is DiplomacyLeadResource || resource is DiplomacyEvidenceResource)
            {
                goal.isDiplomacy = true;
                (resource as ActivityResource).onEvaluate = goal.onEvaluateDiplomacy;
            }
            if (resource is MagicLeadResource || resource is MagicEvidenceResource)
            {
                goal.isMagic = true;
                (resource as ActivityResource).onEvaluate = goal.onEvaluateMagic;
            }
            if (resource is CombatLeadResource || resource is CombatEvidenceResource)
            {
                goal.isCombat = true;
                (resource as ActivityResource).onEvaluate = goal.onEvaluateCombat;
            }
            goal.resource.Add(resource);
        }

        /// <summary>
        /// Reads the parent card through taskParent, so the goal must have a task parent before
        /// printing.
        /// </summary>
        public string Print()
        {
            List<string> res = new List<string>();
            string id = " - null - ";
            Card card = taskParent.getParentCard();
            if (card != null)
                id = card.id;
            res.Add(string.Format("priority: {0}", priority));
            res.Add(string.Format("card id: {0}", id));
            res.Add(string.Format("locationName: {0}", locationName));
            res.Add(string.Format("Resource match: {0} Gold: {1}, Combat: {2}, Diplomacy: {3}, Magic: {4}", matchResources, isGold, isCombat, isDiplomacy, isMagic));
            return string.Join("\t - ", res.ToArray());
        }
    }

    /// <summary>
    /// Holds goals keyed by task parent and picks the current one on demand.
    /// </summary>
    public class GoalDispatcher
    {
        Dictionary<TaskPanert, Goal> goals = new Dictionary<TaskPanert, Goal>();

        public Goal current { get; private set; }

        public void Bind(Goal goal)
        {
            // Dictionary.Add throws when the task parent is already bound.
            goals.Add(goal.taskParent, goal);
        }

        public void UnBind(TaskPanert taskParent)
        {
            goals.Remove(taskParent);
        }

        /// <summary>
        /// Ignores goals without a location. Goals whose resources are already met rank first, then
        /// higher priority; OrderByDescending on a bool puts true first. Example: an unmet quest
        /// goal loses to a met card goal.
        /// </summary>
        Goal GetCurrentGoal()
        {
            if (goals.Count == 0)
                return null;
            List<Goal> uncompleted = new List<Goal>(goals.Values);
            uncompleted.RemoveAll(g =>
            {
                return string.IsNullOrEmpty(g.locationName);
            });
            if (uncompleted.Count == 0)
                return null;
            if (uncompleted.Count > 1)
            {
                uncompleted = uncompleted
                                .OrderByDescending(g => g.matchResources)
                                .ThenByDescending(g => g.priority)
                                .ToList();
            }
            Debug.LogWarning("After Sort:" + Print(uncompleted));
            return uncompleted[0];
        }

        public string Print(List<Goal> goals)
        {
            if (goals.Count > 0)
            {
                List<string> res = new List<string>();
                res.Add("GOALS:");
                foreach (Goal goal in goals)
                {
                    res.Add(goal.Print());
                }
                return string.Join("\n\t", res.ToArray());
            }
            return " - empty - ";
        }

        void UpdateCurrentGoal()
        {
            current = GetCurrentGoal();
        }

        /// <summary>
        /// Returns the first neighbor along the waypoints that offers a needed lead, or the
        /// original location when none does.
        /// </summary>
        Location FindGoleResourceValidNeighboringLocation(Location location)
        {
            foreach (LocationPath path in location.waypoints)
            {
                Location conn = path.getConection(location);
                if (isGoleResourceValidLocation(conn))
                    return conn;
            }
            return location;
        }

        /// <summary>
        /// Recomputes current on each call, so goals bound or unbound since the last call take
        /// effect here.
        /// </summary>
        public Location GetTargetLocation()
        {
            UpdateCurrentGoal();
            Debug.LogWarning("!!!!! GetTargetLocation: " + (null == current ? "NULL" : current.locationName));
            if (current == null)
                return null;
            Location loc = Location.GetLocationByName(current.locationName);
            if (!isGoleResourceValidLocation(loc))
                loc = FindGoleResourceValidNeighboringLocation(loc);
            return loc;
        }

        public void Clear()
        {
            goals.Clear();
        }

        /// <summary>
        /// While the current goal still needs a lead, a location is valid only if it offers a lead
        /// of a type the goal needs. In every other case any location is valid.
        /// </summary>
        bool isGoleResourceValidLocation(Location target)
        {
            if (null != current && !current.matchResources && current.isLead)
            {
                if ((current.isMagic && target.leadMagic > 0) || (current.isDiplomacy && target.leadDiplomacy > 0) || (current.isCombat && target.leadCombat > 0))
                    return true;
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Wraps one die side with an availability flag, so that a side can be spent once within a
    /// roll.
    /// </summary>
    public class RollItem
    {
        public RollItem(GenericDiceSide ds)
        {
            this.ds = ds;
            this.available = true;
        }

        /// <summary>
        /// Shared prototype sides with mode NONE, used only as matchWith comparison targets.
        /// </summary>
        public static DodgeDiceSide dodge = new DodgeDiceSide(DiceController.Mode.NONE);
        public static ShieldDiceSide shild = new ShieldDiceSide(DiceController.Mode.NONE);
        public static SwordDiceSide sword = new SwordDiceSide(DiceController.Mode.NONE);
        public static SpecialDiceSide magic = new SpecialDiceSide(DiceController.Mode.NONE);
        public static EmptyDiceSide empty = new EmptyDiceSide(DiceController.Mode.NONE);

        /// <summary>
        /// These helpers use only the static prototypes, not the item's own side.
        /// </summary>
        public bool IsDodge(GenericDiceSide ds)
        {
            return dodge.matchWith(ds, true);
        }
        public bool IsSword(GenericDiceSide ds)
        {
            return sword.matchWith(ds, true);
        }
        public bool IsShield(GenericDiceSide ds)
        {
            return shild.matchWith(ds, true);
        }
        public bool IsMagic(GenericDiceSide ds)
        {
            return magic.matchWith(ds, true);
        }
        public bool IsEmpty(GenericDiceSide ds)
        {
            return empty.matchWith(ds, true);
        }

        public bool available { get; private set; }
        public GenericDiceSide ds { get; private set; }

        /// <summary>
        /// Marking is one-way; an item stays spent until the roll is reset.
        /// </summary>
        public void Use()
        {
            available = false;
        }
    }

    /// <summary>
    /// Card selection results are reported back through these delegate types.
    /// </summary>
    public delegate bool CardDeckDelegate(UICardBase card, UIDeck deck);
    public delegate bool CardDelegate(UICardBase card);
}
