/*
 * Serves as the game's single entry point to online services, between game code, the Galaxy remote
 * controller and PlatformServices.Platform. Start subscribes private handlers to the remote
 * controller's events, and each handler re-raises a matching public event after checking for
 * subscribers; OnDestroy detaches the same handlers. Accessors forward matchmaking, messaging and
 * identity calls to the remote controller. Achievement, stat and leaderboard calls go to the
 * platform, tagged with the current player identifier. LoadAchievements packages remote stats and
 * unlock states for AchievementManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OnlineGameController : MonoBehaviour
{
  #region events interface
  /*
   * State mangement
   */
  public event Action authenticationSucessful;
  public event Action<string> authenticationFailed;

  /*
   * Matchmaking
   */
  public event Action<List<string>> matchmakingSucessful;
  public event Action matchmakingFailed;
  public event Action matchmakingStart;
  public event Action matchmakingJoin;
  public event Action matchmakingCreate;
  public event Action matchmakingCanceled; // local and remote
  public event Action<bool> onMatchmakingReadyChange;
  public event Action disconnected;
  // invite received

  public event Action inviteReceived;

  /*
   * Player
   */
  public event Action<string> onPlayerDisconnected;
  public event Action<string> onPlayerConnected;

  /*
   * Achievements
   */
  public event Action<string> onUnlockAchievementSucceeded;
  public event Action<List<AchievementMetadata>> onAchievementsLoaded;
  public event Action<List<AchievementMetadata>, Dictionary<AllGamesCounter, int>> onUserStatsReceived;
  #endregion

  /// <summary>
  /// Replaced with a new list each time a match is found, holding member id strings and names in
  /// member order.
  /// </summary>
  public List<OnlinePlayer> players;

  #region attributes
  private static OnlineGameController instance;
  public static OnlineGameController Get { get { return instance; } }
  /// <summary>
  /// Set to true by inviteRequestWasReceived before inviteReceived fires, so handlers already see
  /// it set.
  /// </summary>
  public bool invitePending = false;
  #endregion

  #region Unity API
  /// <summary>
  /// Keeps only the first instance and renames its GameObject to the class name; a duplicate logs a
  /// warning and destroys its whole GameObject.
  /// </summary>
  private void Awake()
  {
    // check if the ingleton already exists
    if (instance == null)
    {
      instance = this; // assigns itself as it is the first instance
      name = GetType().ToString();
    }
    else
    { // duplicated instances aren't allowed
      Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
      Destroy(gameObject);
    }
  }

  /// <summary>
  /// Galaxy.RemoteController.Get must be available by Start. Every subscription here has a matching
  /// removal in OnDestroy, and any new one needs one too.
  /// </summary>
  private void Start()
  {
    Galaxy.RemoteController remote = Galaxy.RemoteController.Get;
    remote.playerConnected += playerConnected;
    remote.playerDisconnected += playerDisconnected;
    remote.authenticationSucessful += playerAuthenticated;
    remote.authenticationFailed += playerFailedToAuthenticate;
    remote.disconnected += playerLoggedOut;
    remote.matchmakingFailed += matchmakerFailedEvent;
    remote.matchmakingSucessful += matchmakerFoundMatch;
    remote.matchmakingStart += matchmakerStartEvent;
    remote.onMatchmakingReadyChange += OnMatchmakingReadyChange;
    remote.receivedMessage += receiveRawBytes;
    remote.matchmakingJoin += matchmakerJoin;
    remote.matchmakingCreate += matchmakerCreate;
  }

  private void OnDestroy()
  {
    Galaxy.RemoteController remote = Galaxy.RemoteController.Get;
    remote.playerConnected -= playerConnected;
    remote.playerDisconnected -= playerDisconnected;
    remote.authenticationSucessful -= playerAuthenticated;
    remote.authenticationFailed -= playerFailedToAuthenticate;
    remote.disconnected -= playerLoggedOut;
    remote.matchmakingFailed -= matchmakerFailedEvent;
    remote.matchmakingSucessful -= matchmakerFoundMatch;
    remote.matchmakingStart -= matchmakerStartEvent;
    remote.onMatchmakingReadyChange -= OnMatchmakingReadyChange;
    remote.receivedMessage -= receiveRawBytes;
    remote.matchmakingJoin -= matchmakerJoin;
    remote.matchmakingCreate -= matchmakerCreate;
  }
  #endregion

  #region backend events handlers
  /// <summary>
  /// AchievementManager listens to this event; it saves and reloads counters for the new profile.
  /// </summary>
  private void playerAuthenticated()
  {
    if (this.authenticationSucessful != null)
      this.authenticationSucessful();
  }

  private void playerFailedToAuthenticate(string error)
  {
    if (this.authenticationFailed != null)
      this.authenticationFailed(error);
  }

  /// <summary>
  /// Parameterless failure variant: logs current reachability and raises authenticationFailed with
  /// an empty message.
  /// </summary>
  private void playerFailedToAuthenticate()
  {
    Debug.Log(Application.internetReachability);
    if (authenticationFailed != null)
      authenticationFailed(string.Empty);
  }

  private void playerLoggedOut()
  {
    if (disconnected != null)
      disconnected();
  }

  private void loadPlayerDataFailed(string error)
  {
    Debug.Log("+loadPlayerDataFailed: " + error);
    if (this.matchmakingFailed != null)
      this.matchmakingFailed();
  }

  private void profilePhotoLoaded(string path)
  {
  }

  private void profilePhotoFailed(string error)
  {
  }

  /// <summary>
  /// Player ids arrive as long values and are passed on as decimal strings, the same form
  /// BuildPlayersList produces.
  /// </summary>
  private void playerConnected(long playerId)
  {
    this.playerConnected(playerId.ToString());
  }

  private void playerConnected(string playerId)
  {
    if (this.onPlayerConnected != null)
      this.onPlayerConnected(playerId);
  }

  private void playerDisconnected(long playerId)
  {
    this.playerDisconnected(playerId.ToString());
  }

  private void playerDisconnected(string playerId)
  {
    if (this.onPlayerDisconnected != null)
      this.onPlayerDisconnected(playerId);
  }

  private void playerConnectionFailed(string playerId)
  {
    if (this.matchmakingFailed != null)
      this.matchmakingFailed();
  }

  private void inviteRequestWasReceived()
  {
    this.invitePending = true;
    if (this.inviteReceived != null)
      this.inviteReceived();
  }

  private void matchmakerCancelled()
  {
    if (this.matchmakingCanceled != null)
      this.matchmakingCanceled();
  }

  private void matchmakerJoin()
  {
    if (this.matchmakingJoin != null)
      this.matchmakingJoin();
  }

  private void matchmakerCreate()
  {
    if (this.matchmakingCreate != null)
      this.matchmakingCreate();
  }

  private void matchmakerFailedEvent()
  {
    if (this.matchmakingFailed != null)
      this.matchmakingFailed();
  }

  private void matchmakerStartEvent()
  {
    if (this.matchmakingStart != null)
      this.matchmakingStart();
  }

  private void matchmakerFailedEvent(string error)
  {
    if (this.matchmakingFailed != null)
      this.matchmakingFailed();
  }

  /// <summary>
  /// Returns the member ids as strings and also rebuilds players from the same members, so both
  /// lists share one order.
  /// </summary>
  private List<string> BuildPlayersList(List<Galaxy.RemoteController.Member> members)
  {
    List<string> playerIds = new List<string>();
    players = new List<OnlinePlayer>();
    foreach (Galaxy.RemoteController.Member member in members)
    {
      playerIds.Add(member.id.ToString());
      players.Add(new OnlinePlayer(member.id.ToString(), member.name));
    }
    return playerIds;
  }

  /// <summary>
  /// players is rebuilt before matchmakingSucessful fires, so handlers can read it.
  /// </summary>
  private void matchmakerFoundMatch(List<Galaxy.RemoteController.Member> members)
  {
    List<string> playerIds = this.BuildPlayersList(members);
    if (this.matchmakingSucessful != null)
      this.matchmakingSucessful(playerIds);
  }

  private void OnMatchmakingReadyChange(bool isReady)
  {
    if (this.onMatchmakingReadyChange != null)
      this.onMatchmakingReadyChange(isReady);
  }

  private void friendRequestControllerFinished()
  {
  }

  public void findMatchFailed(string error)
  {
    if (this.matchmakingFailed != null)
      this.matchmakingFailed();
  }

  public void addPlayersToMatchFailed(string error)
  {
  }

  public void findActivityFailed(string error)
  {
  }

  public void findActivityFinished(int count)
  {
  }

  /// <summary>
  /// Both overloads pass the bytes to RemoteController.Get.ReceivedMessage; when a sender id is
  /// given, it is dropped.
  /// </summary>
  private static void receiveRawBytes(string senderParticipantId, byte[] bytes)
  {
    RemoteController.Get.ReceivedMessage(bytes);
  }

  private static void receiveRawBytes(byte[] bytes)
  {
    RemoteController.Get.ReceivedMessage(bytes);
  }
  #endregion

  #region accessors

  public void Authenticate()
  {
    Galaxy.RemoteController.Get.Authenticate();
  }

  public void Authenticate(string username, string password)
  {
    Galaxy.RemoteController.Get.Authenticate(username, password);
  }

  public Boolean IsAuthenticated()
  {
    return Galaxy.RemoteController.Get.IsAuthenticated();
  }

  public void QuickMatch()
  {
    Galaxy.RemoteController.Get.QuickMatch();
  }

  public void PrivateMatch(string gameName)
  {
    Galaxy.RemoteController.Get.PrivateMatch(gameName);
  }

  public void Matchmaking()
  {
    Galaxy.RemoteController.Get.Matchmaking();
  }

  public void CompleteMatchmaking()
  {
    Galaxy.RemoteController.Get.CompletMatchmaking();
  }

  public void SendRawMessageToAllPeers(byte[] bytes)
  {
    Galaxy.RemoteController.Get.SendRawMessageToAllPeers(bytes);
  }

  public string playerIdentifier()
  {
    return Galaxy.RemoteController.Get.playerIdentifier();
  }

  public string playerName()
  {
    return Galaxy.RemoteController.Get.playerName();
  }

  public int GetNumberOfPlayers()
  {
    return Galaxy.RemoteController.Get.GetNumberOfPlayers();
  }

  /// <summary>
  /// When sendByeBye is true and the connection is up, a localized farewell chat message is sent
  /// first, then the remote controller disconnects.
  /// </summary>
  public void Disconnect(bool sendByeBye = true)
  {
    if (sendByeBye && Galaxy.RemoteController.Get.IsConnected())
    {
      ChatController.Get.OnSendChat(DynamicLocalization.instance.Get("MsgChatByeBye"));
    }
    Galaxy.RemoteController.Get.Disconnect();
  }
  
  /// <summary>
  /// Names come from the current lobby members, in the order the remote controller returns them.
  /// </summary>
  public List<string> GetPlayerNames()
  {
    List<string> names = new List<string>();
    List<Galaxy.RemoteController.Member> members = Galaxy.RemoteController.Get.GetLobbyMembers();
    foreach (Galaxy.RemoteController.Member member in members)
    {
      names.Add(member.name);
    }
    return names;
  }

  /*
   * Achievements
   */
  public void UnlockAchievement(string achievementId)
  {
    // The event fires only when the platform call returns true and someone is subscribed;
    // AchievementManager then sets the matching achievement's unlocked flag.
    if (PlatformServices.Platform.UnlockAchievement(playerIdentifier(), achievementId) && onUnlockAchievementSucceeded != null) onUnlockAchievementSucceeded(achievementId);
  }

  /// <summary>
  /// Builds one metadata entry per AchievementManager achievement, marked unlocked when its remote
  /// id is in the platform's unlocked set, and converts stat names back to AllGamesCounter values.
  /// Enum.Parse throws ArgumentException for a name matching no member. With null stats no event
  /// fires, and AchievementManager keeps only its local state.
  /// </summary>
  public void LoadAchievements()
  {
    Dictionary<string, int> stats = PlatformServices.Platform.Stats(playerIdentifier());
    HashSet<string> unlocked = PlatformServices.Platform.Achievements(playerIdentifier());
    if (stats != null && onUserStatsReceived != null)
      onUserStatsReceived(AchievementManager.Get.achievements.Select(a => new AchievementMetadata { achievementId = a.remoteId, unlocked = unlocked.Contains(a.remoteId) }).ToList(), stats.ToDictionary(s => (AllGamesCounter)Enum.Parse(typeof(AllGamesCounter), s.Key), s => s.Value));
  }

  /*
   * Leaderboard 
   */
  public void SubmitScore(string leaderboardId, int score)
  {
    // Sends the player's id and display name along with the score; GetMyScore later finds this
    // player's row by that id.
    PlatformServices.Platform.SubmitScore(leaderboardId, playerIdentifier(), playerName(), score);
  }

  public void ShowLeaderboards()
  {
  }

  /*
   * Stats 
   */
  public void SetStat(string statId, int value)
  {
    // Stats are stored per player identifier; AddValue names them after AllGamesCounter members.
    PlatformServices.Platform.SetStat(playerIdentifier(), statId, value);
  }
  #endregion
}
