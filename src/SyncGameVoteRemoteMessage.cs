/*
 * Carries a player id and a float vote; Execute logs both and hands them to OnVote of
 * RemoteController's syncStateComand.
 */
using UnityEngine;

[SerializeAll]
public class SyncGameVoteRemoteMessage : BasicRemoteMessage {
	private string playerId;
	private float vote;

	public SyncGameVoteRemoteMessage() { }

	public SyncGameVoteRemoteMessage(string playerId, float vote) {
		this.playerId = playerId;
		this.vote = vote;
	}

	public override void Execute() {
		Debug.Log("SyncGameVoteRemoteMessage: " + playerId + " " + vote);
		RemoteController.Get.syncStateComand.OnVote(playerId, vote);
	}
}
