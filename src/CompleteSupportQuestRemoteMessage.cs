using UnityEngine;

[SerializeAll]
public class CompleteSupportQuestRemoteMessage : BasicRemoteMessage {
	private string questId;

	public CompleteSupportQuestRemoteMessage() { }

	public CompleteSupportQuestRemoteMessage(SupportQuest supportQuest) {
		this.questId = supportQuest.getParentCard().id;
	}

	/// <summary>
	/// Completes the support task of the same quest here, as the sender did.
	/// </summary>
	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Quest quest = GameStateController.Get.FindCardById(questId) as Quest;
			Debug.Log("CompleteSupportQuestRemoteMessage: " + questId);
			GameStateController.Get.currentlyPlayedTask.Push(quest.supportQuest);
		}, new CompleteSupportQuestCommand(new TerminateCommand(null))));
	}
}
