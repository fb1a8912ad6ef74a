/*
 * Cancels the current character's delay. When the character is delayed, this counts as one action
 * this turn: the flag is cleared, the delay notice is hidden, the HUD is redrawn and the activity
 * is recorded, with a notification first in interactive mode. Otherwise it passes to next
 * untouched.
 */
using System.Collections;
using UnityEngine;

class PreventDelayActionCommand : Command {

	public PreventDelayActionCommand(Command next) {
		this.next = next;
	}

	public override Command execute() {
		if (!GameStateController.Get.currentCharacter.isDelayed) {
			return next;
		}

		GameStateController.Get.actionsInThisTurn++;

		GameStateController.Get.currentCharacter.isDelayed = false;
		HandController.Get.delayedInfo.setDelay(false, true);
		HUDController.Get.renderDefault();
		next = new DelegateCommand(delegate()
			{
				//add activity
				ActivityController.Get.SubmitAndBrodcast("Activity-Add-Action", "ActivityPreventedDelayed"); 
			}, next);

		if (GameStateController.Get.currentCharacter.isInteractiveMode()) {
			next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgPreventedDelayAction(), next);
		}
		return next;
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		return new PreventDelayActionCommand(success);
	}
}
