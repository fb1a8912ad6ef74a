/*
 * Gives the current character regular or poisoned wounds after applying any wound prevention it
 * holds. execute resolves the amount and lets PreventWound cancel or reduce it. It then wraps
 * PlaceWoundInternalCommand in steps that set and clear the placing flag and dispatch ActionPlace
 * triggers. Unless it targets one action with ifAble, it also shows a notice and logs the
 * activity. The create factory maps the numeric wound field to a WoundState.
 */
using UnityEngine;
using System.Collections;

class PlaceWoundCommand : Command
{
    private WoundState woundState;
    private int amount;
    private HandPlaceType placeType;
    private Hashtable variableAmount;
    private UIAction.ActionTag actionTag;
    private bool ifAble;

    public PlaceWoundCommand( WoundState woundState
        , int amount
        , Command next = null
        , UIAction.ActionTag actionTag = UIAction.ActionTag.Unknown
        , bool ifAble = false
        , Hashtable variableAmount = null
        )
    {
        this.woundState = woundState;
        this.amount = amount;
        this.next = next;
        this.variableAmount = variableAmount;
        // Any state other than REGULAR maps to the Poison place type.
        if (woundState == WoundState.REGULAR)
        {
            this.placeType = HandPlaceType.Wound;
        }
        else
        {
            this.placeType = HandPlaceType.Poison;
        }
        this.actionTag = actionTag;
        this.ifAble = ifAble;
    }

    public override Command execute()
    {
        Character currentCharacter = GameStateController.Get.currentCharacter;

        if (variableAmount != null)
        {
            this.amount = ResourceSet.getAmount(variableAmount);
        }

        // preventAll skips the wound entirely. A positive per-kind amount lowers the request: 3
        // wounds with 1 prevented leaves 2, and the prevention is decreased by the full requested
        // 3. A negative amount also skips, and zero leaves the request unchanged.
        if (currentCharacter.preventWound.isPrevent)
        {
            int requestedAmount = amount;
            if (currentCharacter.preventWound.preventAll)
            {
                return next;
            }
            else if (woundState == WoundState.REGULAR)
            {
                if (currentCharacter.preventWound.woundAmount > 0)
                {
                    amount -= currentCharacter.preventWound.woundAmount;
                    // The clamp keeps the result within 0 to 100, so prevention larger than the
                    // request gives 0.
                    amount = Mathf.Clamp(amount, 0, 100);
                    currentCharacter.preventWound.DecreaseWoundAmount(requestedAmount);
                }
                else if (currentCharacter.preventWound.woundAmount < 0)
                {
                    return next;
                }
            }
            else if (woundState == WoundState.POISONED)
            {
                if (currentCharacter.preventWound.severeWoundAmount > 0)
                {
                    amount -= currentCharacter.preventWound.severeWoundAmount;
                    amount = Mathf.Clamp(amount, 0, 100);
                    currentCharacter.preventWound.DecreaseSevereWoundAmount(requestedAmount);
                }
                else if (currentCharacter.preventWound.severeWoundAmount < 0)
                {
                    return next;
                }
            }
        }

        // A zero amount, requested or left after prevention, places nothing and runs none of the
        // steps below.
        if (amount == 0)
        {
            return next;
        }

        next = new DelegateCommand(() =>
        {
            HandController.Get.isPlaceInProgress = false;
        }
        , next);

        // Run order: set flag, notice, internal placement, log, ActionPlace triggers, clear flag.
        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.ActionPlace, next, true);

        // A single tagged action with ifAble gets neither the log nor the notice here.
        if (ifAble == false || actionTag == UIAction.ActionTag.Unknown)
        {
            next = new DelegateCommand(() =>
            {
                HUDController.Get.renderEmpty();
                ActivityController.Get.SubmitAndBrodcast(placeType == HandPlaceType.Wound ? "Activity-Wound" : "Activity-Wound-Severe", placeType == HandPlaceType.Wound ? "ActivityReceivedWounds" : "ActivityReceivedSevereWounds", false, amount);
                if (GameStateController.Get.currentCharacter.isInteractiveMode())
                {
                    AchievementManager.Get.AddValue(placeType == HandPlaceType.Wound ? AllGamesCounter.ReceivedWound : AllGamesCounter.ReceivedSevereWound, amount);
                }
            }
            , next);
        }

        next = new PlaceWoundInternalCommand(woundState, amount, next, actionTag, ifAble);

        if (ifAble == false || actionTag == UIAction.ActionTag.Unknown)
        {
            if (currentCharacter.isInteractiveMode() == true)
            {
                next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgReceived(placeType, amount, ActionsTools.GetUIActionByTag(actionTag)), next);
            }
        }

        next = new DelegateCommand(() =>
        {
            HandController.Get.isPlaceInProgress = true;
        }
        , next);

        return next;
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        Hashtable parameters = (Hashtable)json["params"];
        int amount = 0;
        // wound defaults to 1 (regular); 2 is poisoned, and any other value throws
        // ArgumentException.
        int wroundStateAsInteger = 1;
        if (parameters["amount"] != null)
        {
            amount = (int)parameters["amount"];
        }
        if (parameters["wound"] != null)
        {
            wroundStateAsInteger = (int)parameters["wound"];
        }

        WoundState woundState = WoundState.NONE;
        switch (wroundStateAsInteger)
        {
            case 1: woundState = WoundState.REGULAR; break;
            case 2: woundState = WoundState.POISONED; break;
            default:throw new System.ArgumentException();
        }

        UIAction.ActionTag actionTag = UIAction.ActionTag.Unknown;
        bool ifAble = false;
        if (parameters["actionTag"] != null)
        {
            // Naming an action tag overrides any amount with 1.
            actionTag = EnumUtils.Parse<UIAction.ActionTag>((string)parameters["actionTag"]).Value;
            amount = 1;
        }

        if (parameters["ifAble"] != null)
        {
            ifAble = (bool)parameters["ifAble"];
        }

        // variable_amount passes the whole params table, which becomes an amount only when execute
        // runs.
        return new HideCardViewCommand(new PlaceWoundCommand(woundState, amount, success, actionTag, ifAble, parameters["variable_amount"] != null ? parameters : null));
    }
}
