/*
 * Charges the card currently being played, using an amount taken from the command rather than from
 * the card.
 */
using System.Collections;
using UnityEngine;

class ChargeCommand : Command {
	private bool showFx = false;
	private bool removeCharge;
	private int amount;

	public ChargeCommand(int amount = 1, Command next = null, bool removeCharge = false, bool showFx = false) {
		this.amount = amount;
		this.next = next;
		this.removeCharge = removeCharge;
		this.showFx = showFx;
	}
	
	public override Command execute() {

		Card card = GameStateController.Get.currentlyPlayedTask.CurrentCard();
		int savedChargeAmount = card.chargeAmount;
		// The card's own chargeAmount is swapped for this amount only around Charge and restored
		// afterwards, so the card keeps its value.
		card.chargeAmount = amount;
		card.Charge(removeCharge, showFx);
		card.chargeAmount = savedChargeAmount;

		return next;
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		// Absent keys keep the defaults: amount 1, removeCharge false and showFx false. Values are
		// unboxed directly, so amount must be a boxed int; for example, params with amount 3 give
		// a charge of 3.
		Hashtable values = (Hashtable) json["params"];
		bool showFx = false;
		bool removeCharge = false;
		int amount = 1;
		if (values != null) {
			if (values["showFx"] != null) {
				showFx = (bool)values ["showFx"];
			}
			if (values["amount"] != null) {
				amount = (int)values ["amount"];
			}
			if (values["removeCharge"] != null) {
				removeCharge = (bool)values ["removeCharge"];
			}
		}

		return new ChargeCommand (amount, success, removeCharge, showFx);
	}
}
