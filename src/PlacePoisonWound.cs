/*
 * Turns the current character's regular wounds into poisoned ones. PlacePoisonWoundCommand
 * resolves the amount and returns early when there is nothing to flip. It then surrounds
 * PlacePoisonWoundInternalCommand with a progress flag, a received notice and an activity log. The
 * internal command first fills extra wound spots automatically, then poisons everything when
 * regular wounds do not exceed the amount. Otherwise it enters a hand placing mode that the player
 * or the character AI completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class PlacePoisonWoundInternalCommand : ModedCommand, IPlaceable
{
    private int amount;

    public PlacePoisonWoundInternalCommand(int amount, Command next = null)
    {
        this.amount = amount;
        this.next = next;
    }

    public int getAmount()
    {
        return amount;
    }

    public UIAction getAction()
    {
        return null;
    }

    public NotificationSystem.Message getPlaceMessage(int placeLeft = -1)
    {
        int currentAmount = 1;
        if (placeLeft >= 0)
        {
            currentAmount = amount - placeLeft;
        }
        return NotificationSystem.MessageFactory.createMsgPlace(HandPlaceType.PoisonWound, amount, currentAmount);
    }

    private Command executeInternal(bool isInteractive)
    {
        CharacterActions characterActions = GameStateController.Get.currentCharacter.characterActions;
        // Extra slots are filled first; amount is passed by reference, and if the value left in it
        // is zero or less the command ends here.
        if (characterActions.getAdditionalRegularWoundSlotNumber() > 0)
        {
            characterActions.autoPoisonWoundsOnSpots(ref amount);
            if(amount <= 0)
            {
                HandController.Get.disableAllActions();
                return next;
            }
        }

        // Equal or fewer regular wounds than the amount (e.g. 2 wounds, amount 2) need no choice,
        // so all are poisoned automatically.
        if (characterActions.getRegularWoundNumber(true) <= amount)
        {
            characterActions.autoPoisonWounds(amount);
            HandController.Get.disableAllActions();
        }
        else
        {
            PlacingCallBackCommand callBack = new PlacingCallBackCommand(next);
            HandController.Get.onPlacingActionFinished += callBack.OnDone;
            next = callBack;
            // Placing mode starts at once in both modes; in passive mode the AI's choices are then
            // applied until placing mode ends.
            HandController.Get.enterWoundToPoisoned( this);

            if(isInteractive == false)
            {
                CharacterAI ai = GameStateController.Get.currentCharacter.getAI();

                List<UIAction> actions = ai.posionWound(amount);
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

class PlacePoisonWoundCommand : Command
{
    private int amount;

    public PlacePoisonWoundCommand(int amount, Command next = null)
    {
        this.amount = amount;
        this.next = next;
    }

    override public Command execute()
    {
        int cntWounds = GameStateController.Get.currentCharacter.characterActions.getRegularWoundNumber(true);
        // No regular wounds or a zero amount skips everything; -1, from the all flag, becomes the
        // current regular wound count.
        if (cntWounds == 0 || amount == 0)
        {
            return next;
        }

        if(amount == -1)
        {
            amount = cntWounds;
        }

        // Queued first and so run last: the order is set flag, notice (interactive only), internal
        // placement, then this reset and log.
        next = new DelegateCommand(() =>
        {
            HandController.Get.isPlaceInProgress = false;
            HUDController.Get.renderEmpty();
            ActivityController.Get.SubmitAndBrodcast("Activity-Wound-Severe", "ActivityFlippedWoundsIntoSevereWounds", false, amount);
            if (GameStateController.Get.currentCharacter.isInteractiveMode())
            {
                // Counts the wounds flipped: the amount, or every regular wound when there are fewer.
                AchievementManager.Get.AddValue(AllGamesCounter.FlippedWound, Mathf.Min(amount, cntWounds));
            }
        }
        , next);

        next = new PlacePoisonWoundInternalCommand(amount, next);

        if (GameStateController.Get.currentCharacter.isInteractiveMode() == true)
        {
            next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgReceived(HandPlaceType.PoisonWound, amount), next);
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
        if (parameters["amount"] != null)
        {
            amount = (int)parameters["amount"];
        }

        if (parameters["all"] != null && (bool)(parameters["all"]) == true)
        {
            // -1 means every regular wound and overrides any amount given.
            amount = -1;
        }

        return new HideCardViewCommand(new PlacePoisonWoundCommand(amount, success));
    }
}
