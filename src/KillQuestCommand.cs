/*
 * Retires the parent quest of the top played task. The quest is deactivated and destroyed, its
 * rewards are applied and broadcast, and the activity and achievement are recorded. Its card is
 * then killed from the deck of its type. Finally, either the game-goal notice followed by end of
 * turn or a new quest draw is submitted as a separate command.
 */
using System.Collections;
using UnityEngine;

class KillQuestCommand : Command {
	
	public KillQuestCommand(Command next) {
		this.next = next;
	}
	
	public override Command execute() {
		Character ch = GameStateController.Get.currentCharacter;
		Quest quest = GameStateController.Get.currentlyPlayedTask.Peek().getParentCard() as Quest;
		quest.IsActive = false;

		ResourceSet resources = new ResourceSet();
		// currentVictoryPoints is read into the resource here, before Destroy runs below.
		resources.Add(new VictoryPointsResource(quest.currentVictoryPoints));
		resources.Add(new CompletedQuestsResource(1));
		resources.Add(new BattleWonResource(0, ch, true));
		resources.Add(new BattleEngadedResource(0, ch, true));
		quest.Destroy();

		next = new DelegateCommand(delegate
				{
			//draw next quest card unless the game goal is reached
			Command drawAfterQuestComplete;		
			// questGoalComplete is read when this step runs, which is after the rewards above have
			// been applied.
			if (ch.questGoalComplete) {
				drawAfterQuestComplete = new NotificationCommand(NotificationSystem.MessageFactory.createMsgGameGoleAchived(), new EndTurnCommand());
			} else {
				drawAfterQuestComplete = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.QuestDraw, new DrawQuestCommand(), false);
			}
			CommandDispatcher.Get.SubmitCommand(drawAfterQuestComplete);
		}, next);

		next = new KillCardCommand(GameStateController.Get.GetDeck(quest.type), next);

		next = new DelegateCommand(delegate
				{
			//add activity
			ActivityController.Get.SubmitCardAndBrodcast(quest.id, "Activity-Add-Quest", "ActivityCompletedQuest", true, quest.description.title);
	
			if (GameStateController.Get.currentCharacter.isInteractiveMode()) {
					AchievementManager.Get.AddValue(AllGamesCounter.CompletedQuest, 1);
				}
		}, next);

		next = new ResourceCommand(resources, next, true);

		return next;
	}
	
	public static Command create(Hashtable json, Command success, Command fail) {
		return new KillQuestCommand(success);
	}
}
