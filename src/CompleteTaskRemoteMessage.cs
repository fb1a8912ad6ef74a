/*
 * Tells a peer that a task card was completed. The card is looked up by id and pushed onto the
 * current task stack. A CompleteTaskCommand ending in a TerminateCommand is handed to the
 * DelegateCommand together with that delegate.
 */
using UnityEngine;

[SerializeAll]
public class CompleteTaskRemoteMessage : BasicRemoteMessage {
	private string cardId;

	public CompleteTaskRemoteMessage() { }

	public CompleteTaskRemoteMessage(Card card) {
		this.cardId = card.id;
	}

	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Card card = GameStateController.Get.FindCardById(cardId);
			Debug.Log("CompleteTaskRemoteMessage() card: " + card);

		    GameStateController.Get.currentlyPlayedTask.Push(card);
		}, new CompleteTaskCommand(new TerminateCommand(null))));
	}
}
