/*
 * Marks a deck as blocked for the current character: the factory stores the deck id, and
 * DrawCardStartCommand clears it and skips that one draw; the command itself only continues.
 */
using UnityEngine.Assertions;
using UnityEngine;
using System.Collections;

// blocks drawing of cards of a deck
class DrawCardBlockCommand : Command {
    public DrawCardBlockCommand(Command next) {
		this.next = next;
    }
    public override Command execute() {
		return next;
    }

	public static Command create(Hashtable json, Command success, Command fail) {
		var parameters = (Hashtable)json["params"];

		if (parameters != null) {
			GameStateController.Get.currentCharacter.drawCardTypeBlock = (string)parameters["deck"];
		}
		return new DrawCardBlockCommand(success);
	}
}
