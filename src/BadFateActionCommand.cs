/*
 * Resolves a bad fate on an action slot. A pending one-shot ignore flag cancels it. Otherwise, a
 * slot carrying the BadFate bit gets a chain that clears that bit, records the activity and
 * achievement, broadcasts the change and then runs BadFateCommand, with a notification first in
 * interactive mode.
 */
using UnityEngine;

class BadFateActionCommand: Command {

	private UIAction actionSwitch;
	private ActionSlot actionSlot;

	public BadFateActionCommand(UIAction actionSwitch, ActionSlot actionSlot, Command next = null) {
		this.next = next;
		this.actionSwitch = actionSwitch;
		this.actionSlot = actionSlot;
	}

	public override Command execute() {

		// The flag is one-shot and is set by IgnoreBadFateActionCommand; clearing it here lets
		// only this one action escape, and the slot is reset instead of checked.
		if (GameStateController.Get.currentCharacter.ignoreBadFateOnAction) {
			GameStateController.Get.currentCharacter.ignoreBadFateOnAction = false;
			actionSwitch.Reset(actionSlot);
			return next;
		}

		if ((actionSlot & ActionSlot.BadFate) == ActionSlot.BadFate) {
			// Chains run in reverse order of construction: this bit-clearing step runs before
			// BadFateCommand, and the notification wrapped below runs before both.
			next = new DelegateCommand(() => {
				ActionSlot slot = ActionsTools.GetActionSlotByTag(actionSwitch.actionTag);
				// Only the BadFate bit is cleared; the other slot flags are kept (a person's actions stay
				// playable, as makeUse leaves them).
				slot &= ~ActionSlot.BadFate;
				ActionsTools.SetActionSlotByTag(actionSwitch.actionTag, slot, !GameStateController.Get.currentCharacter.isInteractiveMode());
						//add activity
						ActivityController.Get.SubmitAndBrodcast("Activity-Fate-Foul", "ActivityRemovedFoulFateFromCharacterSheet", false, 1);
						if (GameStateController.Get.currentCharacter.isInteractiveMode()) {
							AchievementManager.Get.AddValue(AllGamesCounter.RemovedFoulFate, 1);
						}
				RemoteController.Get.BroadcastMessage(new BadFateExecuteRemoteMessage(false, actionSwitch.actionTag), false);
			}, new BadFateCommand(next));
			if (GameStateController.Get.currentCharacter.isInteractiveMode()) {
				next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgActonDrawBadFateCard(), next);
			}
		}
		return next;
	}
}
