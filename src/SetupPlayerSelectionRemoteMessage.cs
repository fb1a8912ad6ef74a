/*
 * Carries one player's setup choice (id, character type, quest goal and time limit); Execute logs
 * the message and passes the four values unchanged to SetupMain's OnReceivedSetupPlayerSelection.
 */
using UnityEngine;

[SerializeAll]
public class SetupPlayerSelectionRemoteMessage : BasicRemoteMessage {
	private string playerId;
	private Character.Type characterType;
	private int questGoal;
	private float timeLimit;

	public SetupPlayerSelectionRemoteMessage() { }

	public SetupPlayerSelectionRemoteMessage(string playerId, Character.Type characterType, int questGoal, float timeLimit) {
		this.playerId = playerId;
		this.characterType = characterType;
		this.questGoal = questGoal;
		this.timeLimit = timeLimit;
	}

	public override void Execute() {
		Debug.Log("SetupPlayerSelectionRemoteMessage");
		SetupMain.Get.OnReceivedSetupPlayerSelection(playerId, characterType, questGoal, timeLimit);
	}
}
