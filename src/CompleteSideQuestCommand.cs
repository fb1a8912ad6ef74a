/*
 * Finishes the side quest on top of the played-task stack. It is unbound from the character's card
 * dispatcher, marked done and inactive, and the change is broadcast at once. A chain then runs a
 * notification, the activity and achievement record, the victory points and the SideQuestComplete
 * triggers, which are bracketed by isSideQuestCompleted.
 */
using System.Collections;
using UnityEngine;

class CompleteSideQuestCommand : Command {

	public CompleteSideQuestCommand(Command next = null) {
		this.next = next;
	}
	
	public override Command execute() {
		Character ch = GameStateController.Get.currentCharacter;

		// Precondition: the top of the played-task stack is a SideQuest; otherwise the as-cast
		// yields null and the next line throws NullReferenceException.
		SideQuest sideQuest = GameStateController.Get.currentlyPlayedTask.Peek() as SideQuest;
		ch.cardDispatcher.UnBind(sideQuest);
		sideQuest.state = TaskPanert.State.DONE;
		sideQuest.IsActive = false;

		Quest quest = sideQuest.getParentCard() as Quest;
		quest.broadcastChange();

		RemoteController.Get.BroadcastMessage(new CompleteSideQuestRemoteMessage(sideQuest), false);

		//play audio
		MasterAudio.PlaySound("SideQuest-Completed");

		next = new DelegateCommand(delegate {
			GameStateController.Get.currentCharacter.isSideQuestCompleted = false;
		}, next);

		next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.SideQuestComplete, next, false);

		next = new DelegateCommand(delegate {
			GameStateController.Get.currentCharacter.isSideQuestCompleted = true;
		}, next);

		// The third argument false applies the points without a resource broadcast;
		// ResourceCommand still follows them with delayed Resource triggers.
		next = new ResourceCommand(new VictoryPointsResource(sideQuest.victoryPoints), next, false);

		next = new DelegateCommand(delegate {
		//add activity
		ActivityController.Get.SubmitCard(quest.id, "Activity-Add-Quest", string.Format(DynamicLocalization.Localize("ActivityCompletedSideQuest"),
				DynamicLocalization.Localize(sideQuest.shortBody), DynamicLocalization.Localize(sideQuest.shortResource)));

		if (GameStateController.Get.currentCharacter.isInteractiveMode()) {
			AchievementManager.Get.AddValue(AllGamesCounter.CompletedSideQuest, 1);
		}
		}, next);

		return new NotificationCommand(NotificationSystem.MessageFactory.createMsgSideQuestComplet(), next);
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		return new CompleteSideQuestCommand(success);
	}
}
