/*
 * Completes the parent quest of the task on top of the played-task stack. It resolves the quest's
 * side quests, marks the quest completed and broadcasts the change. It then builds a chain that
 * notifies, fires the before-complete triggers, runs the quest as a task and fires the complete
 * triggers. Each trigger dispatch is bracketed by a character flag that is set true and then
 * false.
 */
using System.Collections;
using UnityEngine;

class CompleteQuestCommand : Command {

	public CompleteQuestCommand(Command next) {
		this.next = next;
	}
	
	public override Command execute() {
		Quest quest = GameStateController.Get.currentlyPlayedTask.Peek().getParentCard() as Quest;
		foreach (SideQuest sideQuest in quest.sideQuests) {
			// Idle side quests fail. In-progress ones fail only while a positive use limit is not
			// yet reached: maxUseCount 3 with useCount 1 fails, while maxUseCount 0 is done. Other
			// states are left as they are.
			if (sideQuest.state == TaskPanert.State.IDLE) {
				sideQuest.state = TaskPanert.State.FAILED;
			} else if (sideQuest.state == TaskPanert.State.INPROGRESS) {
				if (sideQuest.maxUseCount > 0 && sideQuest.maxUseCount > sideQuest.useCount) {
					sideQuest.state = TaskPanert.State.FAILED;
				} else {
					sideQuest.state = TaskPanert.State.DONE;
				}
			}
		}
		quest.IsCompleted = true;

		quest.broadcastChange();
				
		//play audio
		MasterAudio.PlaySound("Quest-Completed");
				
		// The chain is built in reverse, so the last wrapper runs first and this reset is the
		// final step before the original next.
		next = new DelegateCommand(delegate {
			GameStateController.Get.currentCharacter.isMainQuestCompleted = false;
		}, next);
				
		next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.QuestComplete, next, false);
				
		next = new DelegateCommand(delegate {
			GameStateController.Get.currentCharacter.isMainQuestCompleted = true;
		}, next);
				
		next = new ExecuteTaskCommand(quest, next, false);

		next = new DelegateCommand(delegate {
			GameStateController.Get.currentCharacter.isBeforeMainQuestCompleted =  false;
		}, next);
				
				
		next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.BeforeQuestComplete, next, false);

		next = new DelegateCommand(delegate {
			GameStateController.Get.currentCharacter.isBeforeMainQuestCompleted =  true;
		}, next);

		return new NotificationCommand(NotificationSystem.MessageFactory.createMsgMainQuestComplet(), next);
	}
	
	public static Command create(Hashtable json, Command success, Command fail) {
		return new CompleteQuestCommand(success);
	}
}
