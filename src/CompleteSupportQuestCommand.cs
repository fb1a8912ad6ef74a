/*
 * Finishes the support quest on top of the played-task stack through the character's
 * UnBindSupport, marks it done and inactive, and broadcasts that at once. It then chains a
 * notification, the activity and achievement record, two victory point awards, and the
 * SupportQuestComplete triggers, which are bracketed by isSupportQuestCompleted.
 */
using System.Collections;
using UnityEngine;

class CompleteSupportQuestCommand : Command {

	public CompleteSupportQuestCommand(Command next = null) {
		this.next = next;
	}
	
	public override Command execute() {
				Character ch = GameStateController.Get.currentCharacter;
				
				// Precondition: the top of the played-task stack is a SupportQuest; otherwise the
				// as-cast yields null and the next line throws NullReferenceException.
				SupportQuest supportQuest = GameStateController.Get.currentlyPlayedTask.Peek() as SupportQuest;
				ch.UnBindSupport(supportQuest);
				supportQuest.state = TaskPanert.State.DONE;
				supportQuest.IsActive = false;

				Quest quest = supportQuest.getParentCard() as Quest;
				quest.broadcastChange();

				RemoteController.Get.BroadcastMessage(new CompleteSupportQuestRemoteMessage(supportQuest), false);
		
				//play audio
				MasterAudio.PlaySound("SupportQuest-Completed");
		
				next = new DelegateCommand(delegate {
						GameStateController.Get.currentCharacter.isSupportQuestCompleted = false;
				}, next);
		
				next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.SupportQuestComplete, next, false);

				next = new DelegateCommand(delegate {
						GameStateController.Get.currentCharacter.isSupportQuestCompleted = true;
				}, next);
				
				// There are two awards. The supporterVictoryPoints award, built after this one,
				// runs first and has no owner argument. This one passes victoryPoints together
				// with the owner of the view of the deck that holds the parent quest. Neither
				// award broadcasts.
				next = new ResourceCommand(new VictoryPointsResource(supportQuest.victoryPoints, quest.parentDeck.getView().owner), next, false);

				next = new ResourceCommand(new VictoryPointsResource(supportQuest.supporterVictoryPoints), next, false);
		
				next = new DelegateCommand(delegate {			
				//add activity
				ActivityController.Get.SubmitCard(quest.id, "Activity-Add-Quest", string.Format(DynamicLocalization.Localize("ActivityCompletedSupportQuest"),
						DynamicLocalization.Localize(supportQuest.shortBody), DynamicLocalization.Localize(supportQuest.shortResource)));

						if (GameStateController.Get.currentCharacter.isInteractiveMode()) {
								AchievementManager.Get.AddValue(AllGamesCounter.CompletedSupportQuest, 1);
						}
				}, next);
				
				return new NotificationCommand(NotificationSystem.MessageFactory.createMsgSupportQuestComplet(), next);

	}
	
	public static Command create(Hashtable json, Command success, Command fail) {
		return new CompleteSupportQuestCommand(success);
	}
}
