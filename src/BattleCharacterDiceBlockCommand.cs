/*
 * Strips the current character's blocked dice from the dice roll mode, and hands that step to the
 * character's own battle dice block command as its continuation.
 */
using System.Collections;
using UnityEngine;

class BattleCharacterDiceBlockCommand : Command {
	public BattleCharacterDiceBlockCommand(Command next = null) {
		this.next = next;
	}

	public override Command execute() {
		next = new DelegateCommand(delegate { 
			// In idle mode the roll mode is left untouched.
			if (DiceController.Get.IsRollDiceMode(DiceController.Mode.IDLE) == false) {
				DiceController.Get.SetRollDiceMode(DiceController.Get.mode & ~GameStateController.Get.currentCharacter.blockedDice, true);
			};
			}, next);
		return GameStateController.Get.currentCharacter.getBattleDiceBlockCommand(next);
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		return new BattleCharacterDiceBlockCommand(success);
	}
}
