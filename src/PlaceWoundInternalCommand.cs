/*
 * Chooses how wounds are placed and returns the command to run after them. executeInteractive and
 * executePassive share executeInternal, which takes one of four paths: one wound on a tagged
 * action, automatic filling when free slots do not exceed the amount, placement by the human
 * player through HandController, or the AI's picks applied at once. The amount field is passed by
 * reference to the automatic placement, and the penalty command receives this command, so it can
 * read the changed amount through getAmount.
 */
using System.Collections.Generic;

/// <summary>
/// Places regular or severe wounds on the current hero's action slots: on the tagged action, on
/// every free slot when there are not more than needed (wounds that find no slot cost victory
/// points unless ifAble), or on slots the player or the AI picks.
/// </summary>
class PlaceWoundInternalCommand : ModedCommand, IPlaceable
{
    private int amount;
    private UIAction.ActionTag actionTag;
    private bool ifAble;
    private HandPlaceType placeType;

    /// <summary>
    /// Wound for a regular WoundState and Poison for any other value; the hand place type follows
    /// the same choice.
    /// </summary>
    public ActionSlot woundSlot { get; private set; }

    public PlaceWoundInternalCommand(WoundState woundState, int amount, Command next = null, UIAction.ActionTag actionTag = UIAction.ActionTag.Unknown, bool ifAble = false)
    {
        this.amount = amount;
        this.next = next;
        this.actionTag = actionTag;
        this.ifAble = ifAble;
        woundSlot = woundState == WoundState.REGULAR ? ActionSlot.Wound : ActionSlot.Poison;
        placeType = woundState == WoundState.REGULAR ? HandPlaceType.Wound : HandPlaceType.Poison;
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
        // With the default placeLeft of -1 the third argument is 1. Otherwise it is amount minus
        // placeLeft, so amount 3 with 1 left gives 2.
        return NotificationSystem.MessageFactory.createMsgPlace(placeType, amount, placeLeft >= 0 ? amount - placeLeft : 1);
    }

    private Command executeInternal(bool isInteractive)
    {
        CharacterActions actions = GameStateController.Get.currentCharacter.characterActions;
        if (actionTag != UIAction.ActionTag.Unknown)
        {
            // If the tagged action is already wounded, ifAble skips straight to next; without
            // ifAble a penalty is placed instead.
            if (!actions.isWounded(actionTag))
                return new DelegateCommand(() =>
                {
                    actions.placeWound(woundSlot, actionTag);
                    HandController.Get.disableAllActions();
                }, next);
            return ifAble ? next : new PlacePenaltyCommand(placeType, this, next);
        }

        // Equality also takes this path. For example, 3 free slots and amount 3, or 2 free slots
        // and amount 3, are both filled automatically.
        if (actions.getWoundsFreeSlotsNumber() <= amount)
        {
            // Replacing next places the penalty after the automatic placement in the chain.
            if (!ifAble)
                next = new PlacePenaltyCommand(placeType, this, next);
            // Runs before the penalty, which then counts the wounds left over.
            return new DelegateCommand(() =>
            {
                actions.autoPlaceWoundsOnActions(ref amount, woundSlot);
                if (actions.additionalWoundSlotsAvailable)
                    actions.autoPlaceWoundsOnSpots(ref amount, woundSlot);
                HandController.Get.disableAllActions();
            }, next);
        }

        if (isInteractive)
        {
            // The callback is subscribed before placement mode opens, so finishing the placement
            // continues with next.
            PlacingCallBackCommand callBack = new PlacingCallBackCommand(next);
            HandController.Get.onPlacingActionFinished += callBack.OnDone;
            return new DelegateCommand(() => HandController.Get.enterPlaceWound(this), callBack);
        }

        // The AI returns the actions to wound, and each one gets a wound in woundSlot.
        List<UIAction> picked = GameStateController.Get.currentCharacter.getAI().placeWound(amount);
        foreach (UIAction action in picked)
            actions.placeWound(woundSlot, action.actionTag);
        HandController.Get.disableAllActions();
        return next;
    }

    public override Command executeInteractive()
    {
        return executeInternal(true);
    }

    public override Command executePassive()
    {
        return executeInternal(false);
    }
}
