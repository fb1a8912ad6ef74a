/// <summary>
/// Heals the current hero's wounds: amountRegularWounds regular and amountSevereWounds severe ones
/// with and, otherwise one kind or the other as the hero's AI judges best. With allowFlip a severe
/// wound heals one step, into a regular one. A heal that is not the rest action tells a person
/// first; the rest action has shown its own message.
/// </summary>
class HealCommand : Command
{
    private int amountRegularWounds;
    private int amountSevereWounds;
    private bool isRestAction;
    private bool and;
    private bool allowFlip;

    public HealCommand(int amountRegularWounds, int amountSevereWounds, bool isRestAction, Command next = null, bool and = false, bool allowFlip = false)
    {
        this.amountRegularWounds = amountRegularWounds;
        this.amountSevereWounds = amountSevereWounds;
        this.isRestAction = isRestAction;
        this.next = next;
        this.and = and;
        this.allowFlip = allowFlip;
    }

    public override Command execute()
    {
        Command heal = new DelegateCommand(Heal, next);
        if (!isRestAction && GameStateController.Get.currentCharacter.isInteractiveMode())
            return new NotificationCommand(NotificationSystem.MessageFactory.createMsgRemoveWounds(false, amountRegularWounds, amountSevereWounds, and, allowFlip), heal);
        return heal;
    }

    private void Heal()
    {
        Character character = GameStateController.Get.currentCharacter;
        CharacterActions actions = character.characterActions;
        int regular = actions.getRegularWoundNumber();
        int severe = actions.getSevereWoundNumber();
        if (and)
        {
            actions.removeAutoRegularWounds(amountRegularWounds, true, allowFlip);
            actions.removeAutoSevereWounds(amountSevereWounds, true, allowFlip);
        }
        else
        {
            foreach (UIAction action in character.getAI().healWound(amountRegularWounds, amountSevereWounds) ?? new System.Collections.Generic.List<UIAction>())
            {
                ActionSlot slot = actions.GetActionSlotByTag(action.actionTag);
                actions.SetActionSlotByTag(action.actionTag, allowFlip ? CharacterActions.deceraseWound(slot) : CharacterActions.removeAllWound(slot));
                RemoteController.Get.BroadcastMessage(new HealedExecuteRemoteMessage(action.actionTag, allowFlip));
            }
        }
        HandController.Get.updateActionIcons();
        if (character.isInteractiveMode())
        {
            // A severe wound flipped to a regular one counts as a removed severe wound.
            int severeRemoved = severe - actions.getSevereWoundNumber();
            AchievementManager.Get.AddValue(AllGamesCounter.RemovedSevereWound, severeRemoved);
            AchievementManager.Get.AddValue(AllGamesCounter.RemovedWound, regular + severeRemoved - actions.getRegularWoundNumber());
        }
    }
}
