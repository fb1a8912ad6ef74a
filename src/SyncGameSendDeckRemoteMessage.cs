using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sent by the master after the vote, and by a hero's copy at the end of its turn: the card order of
/// every deck of its scene, keyed by the deck's path in the hierarchy. The others put the cards in
/// the same decks and orders, so every copy holds and draws the same cards.
/// </summary>
[SerializeAll]
public class SyncGameSendDeckRemoteMessage : BasicRemoteMessage {
	private Dictionary<string, List<string>> orders = new Dictionary<string, List<string>>();

	public SyncGameSendDeckRemoteMessage() {
		foreach (UIDeck deck in Object.FindObjectsOfType<UIDeck>()) {
			orders[PathOf(deck.transform)] = deck.DumpOrder();
		}
	}

	private static string PathOf(Transform transform) {
		return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
	}

	public override void Execute() {
		Debug.Log("SyncGameSendDeckRemoteMessage: " + orders.Count);
		foreach (UIDeck deck in Object.FindObjectsOfType<UIDeck>()) {
			List<string> order;
			if (orders.TryGetValue(PathOf(deck.transform), out order) && order != null) {
				// A card the sender keeps in this deck (a hero's hand, a region's enemies) comes here
				// from wherever this copy has it; the sender's copy has run its triggers already.
				foreach (string id in order) {
					Card card = GameStateController.Get.FindCardById(id);
					if (card != null && card.parentDeck != deck.GetModel())
						card.Bind(deck.GetModel(), false);
				}
				deck.LoadOrder(order);
			}
		}
		// Sent again at the end of each turn, when no vote is running.
		if (RemoteController.Get.syncStateComand != null)
			RemoteController.Get.syncStateComand.OnDeckReceived();
	}
}
