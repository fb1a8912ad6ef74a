/*
 * Replays on a peer the unbinding of an inventory card. The card type picks the current
 * character's deck, the id finds the card in that deck's model, and the hand inventory unbinds it
 * with the flag set to false.
 */
using UnityEngine;
using System;

[SerializeAll]
public class InventoryUnbindCardRemoteMessage : BasicRemoteMessage {
	private string cardId;
	private Card.Type cardType;

	public InventoryUnbindCardRemoteMessage() { }

	public InventoryUnbindCardRemoteMessage(Card card) {
		this.cardId = card.id;
		this.cardType = card.type;
	}

	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
		Debug.Log("InventoryUnbindCardRemoteMessage");

		UIDeck deck = GameStateController.Get.currentCharacter.GetDeck(this.cardType);
		Card card = deck.GetModel().FindById(this.cardId);
		HandController.Get.inventory.UnBindCard(card, false);
		}
		,null));
	}
}
