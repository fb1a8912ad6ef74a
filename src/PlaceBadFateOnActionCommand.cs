/*
 * Places bad-fate markers on the current character's actions and builds the command chain that
 * follows. With an action tag it marks that one action, or queues a penalty when the action
 * already carries bad fate. Without a tag it auto-assigns when the free slots do not exceed the
 * amount. Otherwise it enters a hand placing mode that the player fills in interactive mode and
 * the character AI fills at once in passive mode, with a PlacingCallBackCommand waiting for the
 * placing-finished event. Chains are built backwards, so each new wrapper runs before what it
 * wraps.
 */
using System.Collections;

class PlaceBadFateOnActionCommand : ModedCommand, IPlaceable
{
    private int amount;
    private Hashtable variableAmount;
    private bool ifAble;
    private UIAction.ActionTag actionTag;

    public PlaceBadFateOnActionCommand(int amount
        , Command next = null
        , UIAction.ActionTag actionTag = UIAction.ActionTag.Unknown
        , bool ifAble = false
        , Hashtable variableAmount = null)
    {
        this.amount = amount;
        this.next = next;
        this.variableAmount = variableAmount;
        this.ifAble = ifAble;
        this.actionTag = actionTag;
    }

    /// <summary>
    /// Adds three steps ahead of the chain present at call time, run in this order: set the placing
    /// flag, show the received notice for interactive characters, then clear the flag, log the
    /// activity with the current amount and count the achievement, before the wrapped chain.
    /// </summary>
    private Command wrapNext()
    {
        next = new DelegateCommand(() =>
            {
                HandController.Get.isPlaceInProgress = false;
                ActivityController.Get.SubmitAndBrodcast("Activity-Fate-Foul", "ActivityPlacedFoulFateOnCharacterSheet", false, amount);
                if (GameStateController.Get.currentCharacter.isInteractiveMode())
                {
                    AchievementManager.Get.AddValue(AllGamesCounter.PlacedFoulFate, 1);
                }
            }
        , next);

        if (GameStateController.Get.currentCharacter.isInteractiveMode() == true)
        {
            next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgReceived(HandPlaceType.BadFate, amount, getAction()), next);
        }

        next = new DelegateCommand(() =>
        {
            HandController.Get.isPlaceInProgress = true;
        }
        , next);

        return next;
    }

    public int getAmount()
    {
        return amount;
    }

    public UIAction getAction()
    {
        return ActionsTools.GetUIActionByTag(actionTag);
    }

    public NotificationSystem.Message getPlaceMessage(int placeLeft = -1)
    {
        // Without placeLeft the message shows 1; otherwise it shows how many are already placed,
        // e.g. amount 3 and placeLeft 1 give 2.
        int currentAmount = 1;
        if (placeLeft >= 0)
        {
            currentAmount = amount - placeLeft;
        }
        return NotificationSystem.MessageFactory.createMsgPlace(HandPlaceType.BadFate, amount, currentAmount);
    }

    private Command executeInternal(bool isInteractive)
    {
        // A variable amount is resolved only now and replaces the constructor amount; if the
        // amount is zero the command does nothing and hands straight on to next.
        if (variableAmount != null)
        {
            this.amount = ResourceSet.getAmount(variableAmount);
        }

        if (amount == 0)
        {
            return next;
        }

        CharacterActions currentCharacterActions = GameStateController.Get.currentCharacter.characterActions;

        next = new DelegateCommand(() =>
            {
                HUDController.Get.renderEmpty();
            }
        , next);

        // With a tag, an action already holding bad fate gets a penalty unless ifAble is set, in
        // which case nothing is placed; a free action is marked and all hand actions are disabled.
        if (actionTag != UIAction.ActionTag.Unknown)
        {
            if (((currentCharacterActions.isBadFate(actionTag)))
                && (ifAble == false))
            {
                next = new PlacePenaltyCommand(HandPlaceType.BadFate, this, next);
            }
            else if (currentCharacterActions.isBadFate(actionTag) == false)
            {
                next = new DelegateCommand(() =>
                {
                    currentCharacterActions.placeBadFate(actionTag);
                    HandController.Get.disableAllActions();
                }
                    , next);

                if (ifAble == true)
                {
                    next = wrapNext();
                }
            }
        }
        else
        {
            // Equal or fewer free slots than the amount (e.g. 2 slots, amount 3) means no choice,
            // so markers are assigned automatically; the assign step runs before the penalty, and
            // because amount is passed by reference, any later getAmount call sees the value it
            // leaves.
            if (currentCharacterActions.getBadFateFreeSlotsNumber() <= amount)
            {
                if (ifAble == false)
                {
                    next = new PlacePenaltyCommand(HandPlaceType.BadFate, this, next);
                }

                next = new DelegateCommand(() =>
                {
                    currentCharacterActions.autoAssignBadFate(ref amount);
                    HandController.Get.disableAllActions();
                }
                , next);
            }
            else
            {
                // The callback subscribes before placing mode starts, so it is already listening
                // when the passive AI loop below places markers.
                PlacingCallBackCommand callBack = new PlacingCallBackCommand(next);
                HandController.Get.onPlacingActionFinished += callBack.OnDone;
                next = callBack;

                if (isInteractive == true)
                {
                    next = new DelegateCommand(() =>
                    {
                        HandController.Get.enterPlaceBadFate(this);
                    }
                    , next);
                }
                else
                {
                    HandController.Get.enterPlaceBadFate(this);
                    CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
                    System.Collections.Generic.List<UIAction> actions = ai.placeBadFateAction(amount);
                    // The AI's suggestions are applied only until HandController leaves placing
                    // mode; any that remain are ignored.
                    foreach (UIAction action in actions)
                    {
                        if (HandController.Get.IsNonePlacingMode())
                        {
                            break;
                        }
                        action.makeUse(UIAction.InUseMode.Passive, false);
                    }
                }
            }
        }

        // A tagged ifAble command was wrapped above only when it actually placed; every other case
        // gets its wrapper here.
        if(ifAble == false || actionTag == UIAction.ActionTag.Unknown)
        {
            next = wrapNext();
        }

        return next;
    }

    public override Command executeInteractive()
    {
        return executeInternal(true );
    }

    public override Command executePassive()
    {
        return executeInternal(false);
    }


    /// <summary>
    /// An actionTag forces amount to 1 whatever amount says; when variable_amount is present the
    /// whole params table is passed on so the amount is read at execution.
    /// </summary>
    public static Command create(Hashtable json, Command success, Command fail)
    {
        Hashtable parameters = (Hashtable)json["params"];
        UIAction.ActionTag actionTag = UIAction.ActionTag.Unknown;
        int amount = 0;
        bool ifAble = false;
        if (parameters["amount"] != null)
        {
            amount = (int)parameters["amount"];
        }

        if (parameters["actionTag"] != null)
        {
            actionTag = EnumUtils.Parse<UIAction.ActionTag>((string)parameters["actionTag"]).Value;
            amount = 1;
        }

        if (parameters["ifAble"] != null)
        {
            ifAble = (bool)parameters["ifAble"];
        }

        return new HideCardViewCommand(new PlaceBadFateOnActionCommand(amount, success, actionTag, ifAble, parameters["variable_amount"] != null ? parameters : null));
    }
}
