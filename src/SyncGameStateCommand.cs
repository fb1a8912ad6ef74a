/*
 * Runs a vote among online players to agree on the player order and a master before the deck is
 * sent. Each player broadcasts its number, and the On methods record remote votes,
 * acknowledgements, deck arrival, failures and cancel. execute polls this state and returns itself
 * while waiting. Timeouts restart the voting up to a limit, a tie with the highest remote number
 * leads to the roll-again command, and finishing clears the registration made in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class SyncGameStateCommand : Command {

	/// <summary>
	/// This is the number of seconds, summed from Time.deltaTime, that a voting state may last
	/// before it fails; restarts continue until the failure count exceeds FULL_SYNC_RESTART_MAX.
	/// </summary>
	public readonly float FULL_SYNC_STATE_TIME_OUT = 300.0f;
	public readonly int FULL_SYNC_RESTART_MAX = 3;

	class Vote {
		public float value;
		public string playerId;

		public Vote() {
		}

		public Vote(string playerId, float value) {
			this.playerId = playerId;
			this.value = value;
		}
	}

	private enum GameSyncState {
		Idle,
		Cancel,
		Voting,
		VotingAck,
		RollAgain,
		Failed,
		Finish
	};

	/// <summary>
	/// Static and shared by every instance; it starts at -1 and is sent as this player's vote in
	/// OnStart.
	/// </summary>
	public static float myVoteNumber = -1;
	string myPlayerId = string.Empty;
	List<Vote> votes = new List<Vote>();
	int voteAck = 0;
	float elapsedTime;
	int restarted = 0;

	Command timeout;
	Command rollAgain;
	GameSyncState state = GameSyncState.Idle;

	public SyncGameStateCommand(Command next, Command timeout, Command rollAgain) {
			this.next = next;
		this.timeout = timeout;
				this.rollAgain = rollAgain;
		RemoteController.Get.syncStateComand = this;

	}

	private void orderPlayersByVotes() {
		
		List<Vote> orderedVotes = new List<Vote>(votes);
		orderedVotes.Add (new Vote (myPlayerId, myVoteNumber ));
		// The negated comparison sorts in descending order: own 0.8 with votes 0.3 and 0.6 gives
		// the order 0.8, 0.6, 0.3. Ids with no matching player are logged and dropped.
		orderedVotes.Sort ((x, y) => -x.value.CompareTo (y.value));

		var orderedPlayers = new List<OnlinePlayer>();
		foreach (var vote in orderedVotes) {
			var player = OnlineGameController.Get != null ? OnlineGameController.Get.players.Find (elem => elem.playerId == vote.playerId) : null;
			if (player != null) {
				orderedPlayers.Add(player);
			} else {
				Debug.LogError(string.Format("unconsistent voting data, cannot find player with id: {0}", vote.playerId));
			}
		}

		if (OnlineGameController.Get != null) {
			OnlineGameController.Get.players = orderedPlayers;	
		}
	}

	public override Command execute() {
		switch(state) {
			case GameSyncState.Idle:
			break;
			// Cancel returns null rather than next, so the chain stops here.
			case GameSyncState.Cancel:
			return null;
			case GameSyncState.Voting:
				// All remote votes are in once they number one less than the players, for example
				// two votes for three players.
				if (votes.Count + 1 == GameStateController.Get.numberOfPlayers) {
					votes.Sort ((x, y) => x.value.CompareTo (y.value));
					// After the ascending sort, the last vote is the highest remote one. Only a
					// tie with it leads to a roll again; otherwise a higher own number makes this
					// player master.
					if (votes [votes.Count - 1].value == myVoteNumber) {
						Debug.Log (" !!!!!!!!! GameSyncState.Failed, number is repeated: " + myVoteNumber);
						RemoteController.Get.BroadcastMessage(new SyncGameFailedRemoteMessage(true), true);
						rollAgain = new NotificationCommand(NotificationSystem.MessageFactory.createMsgRollAgain(), rollAgain);
						return rollAgain; 
					} else {
						orderPlayersByVotes();
						state = GameSyncState.VotingAck;
						RemoteController.Get.BroadcastMessage (new SyncGameAckRemoteMessage (), true);
						if (votes [votes.Count - 1].value < myVoteNumber) {
							RemoteController.Get.isMaster = true;
							Debug.Log ("OnVote() MASTER");
						} else {
							RemoteController.Get.isMaster = false;
							Debug.Log ("OnVote() SLAVE");
						}
					}
				}
			break;
			case GameSyncState.VotingAck:
				// Only the master waits for every other player's acknowledgement before sending
				// the deck; the others reach Finish through OnDeckReceived.
				if (voteAck + 1 == GameStateController.Get.numberOfPlayers && RemoteController.Get.isMaster) {
					RemoteController.Get.BroadcastMessage(new SyncGameSendDeckRemoteMessage(), true);
					state = GameSyncState.Finish;		
				}
			break;
			case GameSyncState.RollAgain:
				return rollAgain;
			case GameSyncState.Failed:
				RemoteController.Get.BroadcastMessage(new SyncGameFailedRemoteMessage(), true);
				// restarted rises on each timeout, so the first three failures restart the vote,
				// and the fourth, with restarted at 4, ends in the timeout command.
				if (restarted > FULL_SYNC_RESTART_MAX) {
					Debug.LogError(" !!!!!!!!! GameSyncState.Failed, max restarts reached");
					timeout = new NotificationCommand(NotificationSystem.MessageFactory.createMsgVotingTimeOut(), timeout);
					return timeout;
				}
				OnFailed();
			break;
			case GameSyncState.Finish: {
				RemoteController.Get.syncStateComand = null;
				return next;
			}
		}
		// Idle and Cancel never add to the timer, and only Voting and VotingAck can time out.
		if (state >= GameSyncState.Voting) {
			elapsedTime += Time.deltaTime;
		}
		if (elapsedTime > FULL_SYNC_STATE_TIME_OUT) {
			if (state == GameSyncState.Voting || state ==  GameSyncState.VotingAck) {
				state = GameSyncState.Failed;
				restarted++;
				Debug.LogError(" !!!!!!!!! GameSyncState.Failed, timeout");
			}
		}
		return this;
	}
	
	public void OnStart(string myPlayerId) {
		this.myPlayerId = myPlayerId;
		RemoteController.Get.BroadcastMessage(new SyncGameVoteRemoteMessage(myPlayerId, myVoteNumber), true);
		state = GameSyncState.Voting;
	}

	/// <summary>
	/// With rollAgain true, the next execute returns the roll-again command. Otherwise votes,
	/// acknowledgements and the timer are cleared and this player votes again, while the restart
	/// count is kept.
	/// </summary>
	public void OnFailed(bool rollAgain = false) {
		if (rollAgain) {
			state = GameSyncState.RollAgain;
		}
		else {
			votes = new List<Vote>();
			voteAck = 0;
			elapsedTime = 0.0f;
			OnStart(myPlayerId);
		}
	}

	public void OnCancel() {
		state = GameSyncState.Cancel;
	}

	/// <summary>
	/// Votes are not de-duplicated, so a repeated vote from one player counts toward the total.
	/// </summary>
	public void OnVote(string remotePlayerId, float remoteNumber) {
		votes.Add(new Vote(remotePlayerId, remoteNumber));
		Debug.Log("OnVote() votes: "+votes.Count+", numberOfPlayers: "+GameStateController.Get.numberOfPlayers);
	}

	public void OnDeckReceived() {
		state = GameSyncState.Finish;
	}

	public void OnVoteAck() {
		voteAck++;
	}
}
