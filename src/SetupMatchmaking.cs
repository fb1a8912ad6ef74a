/*
 * Drives the online matchmaking panel. Matchmaking starts a quick or private match through
 * OnlineGameController and shows a status message; controller events then update that message, the
 * player list, the start button and the vote panel. OnEnable and OnDisable add and remove the same
 * eleven controller handlers plus two click handlers, so each enable cycle holds one subscription
 * of each. matchmakingMsg is shared by Matchmaking, UpdateMatchmakingStatus and Reset, and status
 * updates do nothing until Matchmaking has set it or after Reset has cleared it. Success hides the
 * panel and raises onRollDice, while failure, cancel and disconnect all go through handleFailed.
 */
using UnityEngine;
using static Utils;
using System.Collections.Generic;
using System;

public class SetupMatchmaking : MonoBehaviour
{
	public UIButtonDisabler menuButton;
	public UIEventListener startButtonListener;
	public UITweenable players;
	public UITweenable vote;
	public UILabel playersCnt;
	public UILabel playerNames;
    public Action onShow;

    public SetupMessageController messageController;
    public List<DeactivableParticleSystem> deactivableFx;

	public event VoidDelegate onMenu;
	public event VoidDelegate onRollDice;

	private UIEventListener menuButtonListener;
	private UIAnimatedToogle toogle;

	/// <summary>
	/// Points at the message controller's single reusable body returned by createMessage, so any
	/// later create call on that controller also rewrites the fields seen through this reference.
	/// </summary>
	private SetupMessage.Body matchmakingMsg;
	private int currentPlayerCnt;



	//================================================================================
	// MonoBehaviour
	//================================================================================

	private void Awake()
	{
		menuButtonListener = menuButton.GetComponent<UIEventListener>();
		toogle = GetComponent<UIAnimatedToogle>();
		// The toggle reports both directions; onShow runs only after an expand animation has
		// finished, never after a collapse.
		toogle.onFinished = delegate(bool isExpand) {
			if (isExpand && onShow != null) {
				onShow();
			}
		};

	}

	public void Hide()
	{
        // Force-removes the current message so it is destroyed at once instead of after its close
        // animation.
        messageController.Reset();
        foreach(var fx in deactivableFx) fx.Deactivate();
        toogle.colapse(false);
	}

	private void OnEnable()
	{
		// Clicks use the GameObject-taking overloads; OnDisable removes exactly these handlers, so
		// re-enabling does not make them fire twice.
		menuButtonListener.onClick += OnMenu;
		startButtonListener.onClick += CompleteMatchmaking;

		OnlineGameController.Get.disconnected += HandleDisconected;
		OnlineGameController.Get.matchmakingSucessful += matchmakingSucessful;
		OnlineGameController.Get.matchmakingFailed += matchmakingFailed;
		OnlineGameController.Get.matchmakingCanceled += matchmakingCanceled;
		OnlineGameController.Get.inviteReceived += Matchmaking;
		OnlineGameController.Get.onMatchmakingReadyChange += OnReadyChange;
		OnlineGameController.Get.onPlayerConnected += OnPlayerJoin;
		OnlineGameController.Get.onPlayerDisconnected += OnPlayerLeft;

		OnlineGameController.Get.matchmakingStart += OnMatchmakingStart;
		OnlineGameController.Get.matchmakingJoin += OnMatchmakingJoin;
		OnlineGameController.Get.matchmakingCreate += OnMatchmakingCreate;

        foreach(var fx in deactivableFx) fx.Activate();

	}

	private void OnDisable()
	{
		menuButtonListener.onClick -= OnMenu;
		startButtonListener.onClick -= CompleteMatchmaking;

		OnlineGameController.Get.disconnected -= HandleDisconected;
		OnlineGameController.Get.matchmakingSucessful -= matchmakingSucessful;
		OnlineGameController.Get.matchmakingFailed -= matchmakingFailed;

		OnlineGameController.Get.matchmakingStart -= OnMatchmakingStart;
		OnlineGameController.Get.matchmakingCanceled -= matchmakingCanceled;
		OnlineGameController.Get.inviteReceived -= Matchmaking;
		OnlineGameController.Get.onMatchmakingReadyChange -= OnReadyChange;
		OnlineGameController.Get.onPlayerConnected -= OnPlayerJoin;
		OnlineGameController.Get.onPlayerDisconnected -= OnPlayerLeft;

		OnlineGameController.Get.matchmakingJoin -= OnMatchmakingJoin;
		OnlineGameController.Get.matchmakingCreate -= OnMatchmakingCreate;
	}
	//================================================================================
	// CALLBACK
	//================================================================================

	private void OnMatchmakingStart()
	{
		ChatController.Get.Reset(true);
		UpdateMatchmakingStatus("MatchmakingWaitingForOthersToJoinGameLabel");
		UpdatePlayers();
	}

	private void OnMatchmakingJoin()
	{
		UpdateMatchmakingStatus("MatchmakingJoining");
	}

	private void OnMatchmakingCreate()
	{
		UpdateMatchmakingStatus("MatchmakingCreating");
	}

	private void OnPlayerJoin(string memberId)
	{
		Debug.Log("-OnPlayerJoin id:" + memberId);

		UpdatePlayers();
	}

	private void OnPlayerLeft(string memberId)
	{
		Debug.Log("-OnPlayerLeft id:" + memberId);


		// Invoke finds the method by its name string, so renaming UpdatePlayers breaks this call
		// without a compile error; the list is read 0.1 s after the leave event.
		Invoke("UpdatePlayers", 0.1f);

	}

	/// <summary>
	/// Rebuilds the name list and count from OnlineGameController; the players panel is shown only
	/// with more than one player, e.g. 1 name collapses it and 2 names expand it.
	/// </summary>
	private void UpdatePlayers()
	{
		var playersNames = OnlineGameController.Get.GetPlayerNames();
		playerNames.text = string.Join(", ", playersNames.ToArray());
		currentPlayerCnt = playersNames.Count;
		Debug.Log("-UpdatePlayers cnt:" + currentPlayerCnt);
		playersCnt.text = string.Format("{0}",  currentPlayerCnt);

		if (currentPlayerCnt > 1) {
			players.expand(false);
		} else {
			players.colapse();
		}
	}

	/// <summary>
	/// Adapter for UIEventListener.onClick, which passes the clicked GameObject.
	/// </summary>
	private void OnMenu(GameObject go)
	{
		OnMenu();
	}

	private void OnMenu()
	{
		Hide();
		if (onMenu != null) onMenu();
	}

	//================================================================================
	// CALLBACK
	//================================================================================

	public void Matchmaking()
	{
		// Parameterless form used for the inviteReceived event; null sends it down the quick-match
		// branch.
		Matchmaking(null);
	}

	private void OnReadyChange(bool isReady)
	{
		Debug.LogWarning("-OnReadyChange: isReady:" + isReady);
		// The start button is tweened in only while the controller reports ready, and tweened out
		// otherwise.
		if (isReady) {
			startButtonListener.GetComponent<UITweenable>().expand(false);
		} else {
			startButtonListener.GetComponent<UITweenable>().colapse();
		}
	}

	private void CompleteMatchmaking(GameObject go)
	{
		// After asking the controller to complete, the start button is swapped out for the vote
		// panel.
		OnlineGameController.Get.CompleteMatchmaking();

		startButtonListener.GetComponent<UITweenable>().colapse();
		vote.expand(false);
	}

	private void UpdateMatchmakingStatus(string status)
	{
		// No-op before Matchmaking has created the body or after Reset has cleared it, so status
		// events arriving then are dropped.
		if (matchmakingMsg == null) return;
		matchmakingMsg.msgDescription = status;
		// ShowOrUpdate rewrites the labels of an already shown message in place instead of
		// creating a new one.
		messageController.ShowOrUpdate(matchmakingMsg);
	}

	public void Matchmaking(string gameName)
	{
		// A null or empty name runs a quick match titled by a label key; any other name runs a
		// private match, becomes the message title and gets a headline key above it.
		if (string.IsNullOrEmpty(gameName)) {
			matchmakingMsg = messageController.createMessage(
				"MatchmakingInProgressLabel", 
				true, 
				"MatchmakingInitializing"
			);
			OnlineGameController.Get.QuickMatch();
		} else {
			matchmakingMsg = messageController.createMessage(
				gameName, 
				true,
				"MatchmakingInitializing",
				"MatchmakingPrivateGameName"
			);
			OnlineGameController.Get.PrivateMatch(gameName);
		}
		messageController.ShowOrUpdate(matchmakingMsg);

		// Set on both branches, so every call marks the game as remote.
		GameStateController.Get.remoteGame = true;
	}

	private void matchmakingSucessful(List<string> playersIds)
	{
		Debug.Log("-Setup Menu: matchmakingSucessful");
		// The player count comes from the id list passed by the controller, e.g. three ids give
		// numberOfPlayers 3.
		GameStateController.Get.numberOfPlayers = playersIds.Count;


		Hide();

		if(onRollDice != null) onRollDice();
	}

	public void Reset(string gameName = null, bool matchmaking = true, bool cancelSync = true)
	{

		// Without a RemoteController the whole reset is skipped, leaving matchmakingMsg, the count
		// and the panels unchanged.
		if (RemoteController.Get == null) 
			return;

		matchmakingMsg = null;
		currentPlayerCnt = 0;

		// Hides the players, vote and start-button objects directly rather than through their
		// tweens.
		NGUITools.SetActive(players.gameObject, false);
		NGUITools.SetActive(vote.gameObject, false);
		NGUITools.SetActive(startButtonListener.gameObject, false);

		Debug.LogWarning("-MENU: Reseting voting");

		if (cancelSync && RemoteController.Get.syncStateComand != null) {
			RemoteController.Get.syncStateComand.OnCancel();
		}

		// With default arguments Reset cancels any sync command and starts a quick match;
		// handleFailed passes false here so it stops after clearing.
		if (matchmaking) {
			Matchmaking(gameName);
		}
	}

	public void Render(string statusLabelKey, bool showSpeener = true)
	{
		// Goes through the controller's Show, which does nothing when a message with the same
		// title, description and importance is already displayed.
		messageController.ShowMessage(statusLabelKey, showSpeener);
	}

	private void matchmakingFailed()
	{
		Debug.Log("-Setup Menu: matchmakingFailed");
		handleFailed("MatchmakingFailedLabel", "MatchmakingFailedDescriptionLabel");
	}

	private void matchmakingCanceled()
	{
		Debug.Log("-Setup Menu: matchmakingCanceled");
		// A cancellation shows the same texts as a failed match.
		handleFailed("MatchmakingFailedLabel", "MatchmakingFailedDescriptionLabel");
	}

	public void handleFailed(string title, string description = null)
	{
		// Reset(null, false) clears state and cancels any sync command but does not restart
		// matchmaking; the important message is shown even if Reset returned early.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Reset(null, false);
		messageController.ShowImportantMessage(title, description);
	}

	public void HandleDisconected()
	{
		HandlePlayerDisconnected();
	}

	public void HandlePlayerDisconnected(string playerId = null)
	{
		// HandleDisconected passes null and gets the generic description; a non-null id selects
		// the other-player description.
		handleFailed("GameDisconnectedLabel", playerId == null ? "GameDisconnectedDescriptionLabel" : "GameDisconnectedByOtherDescriptionLabel");
	}
}
