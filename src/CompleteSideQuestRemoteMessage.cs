/*
 * Sends a finished quest side task to the other players as the quest's id plus the side task's
 * position, and on arrival queues a command that pushes that side task as the played task before
 * CompleteSideQuestCommand runs.
 */
using UnityEngine;

[SerializeAll]
public class CompleteSideQuestRemoteMessage : BasicRemoteMessage {
	private string questId;
	private int index;

	public CompleteSideQuestRemoteMessage() { }

	public CompleteSideQuestRemoteMessage(SideQuest sideQuest) {
		Quest quest = sideQuest.getParentCard() as Quest;
		this.questId = quest.id;
		// A position rather than the object, so the receiving side must hold the quest's side
		// tasks in the same order.
		this.index = quest.sideQuests.IndexOf(sideQuest);
	}

	/// <summary>
	/// Completes the same side task of the same quest here, as the sender did.
	/// </summary>
	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Quest quest = GameStateController.Get.FindCardById(questId) as Quest;
			Debug.Log("CompleteSideQuestRemoteMessage: " + questId + " " + index);
			GameStateController.Get.currentlyPlayedTask.Push(quest.sideQuests[index]);
		}, new CompleteSideQuestCommand(new TerminateCommand(null))));
	}
}
