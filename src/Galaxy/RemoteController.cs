/*
 * Wraps the Galaxy API as one scene component that signs the player in, finds or creates a lobby
 * of up to four players, decides when the match starts and relays peer messages. Authenticate
 * initialises the API and enables the component. After that, LateUpdate pumps Api.ProcessData
 * every frame under a lock it shares with SetupMatch, and disabling the component shuts the API
 * down. QuickMatch and PrivateMatch bind static listeners, filter and request a lobby list, then
 * try the listed lobbies one by one and create a lobby when none are left. Static callbacks reach
 * state through the Get singleton, and results leave through C# events.
 */
using UnityEngine;
using Galaxy;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Galaxy
{
    public class RemoteController : MonoBehaviour
    {
        /// <summary>
        /// Returned by GetSteamAppID outside debug builds.
        /// </summary>
        public const uint appID = 303800;
        /// <summary>
        /// Capacity passed to CreateLobby; a lobby that reaches this count starts the match without
        /// waiting for start votes.
        /// </summary>
        private const int maxMembers = 4;

        // Keys
        private const string userNameKey = "nick";
        /// <summary>
        /// Lobby data key that holds the private game name; RegisterPrivateLobby writes it and
        /// PrivateMatch filters on it.
        /// </summary>
        private const string gameNameKey = "token";
        /// <summary>
        /// Member data key for the start vote; GetLobbyMemberStartVotes counts any non-empty value,
        /// not only userStartVoteValue.
        /// </summary>
        private const string userStartVote = "startVote";
        private const string userStartVoteValue = "GO";
        /// <summary>
        /// Protocol version key, written on every created lobby and filtered on in both match
        /// modes, so only lobbies with the same version are listed.
        /// </summary>
        private const string protocoleVersionKey = "PV";
        /// <summary>
        /// Game parameter keys that the owner writes and joiners copy in OnLobbyEnteredSucces.
        /// Values are strings, and timeLimit uses the invariant culture on both sides, so 90.5 is
        /// written and read as "90.5".
        /// </summary>
        const string numberOfPlayersKey = "NP";
        const string questGoalKey = "QG";
        const string timeLimitKey = "TL";

        private string protocoleVersionValue { get { return UtilsSingleton.Get.PROTOCOLE_VERSION; } } // general

        private static RemoteController instance;

        /// <summary>
        /// Id of the lobby currently entered or created; 0 means none, which IsConnected and the
        /// verification methods treat as not in a lobby.
        /// </summary>
        private long currentLobbyId;

        private string gameName;
        /// <summary>
        /// Set by lobby creation and the ownership callbacks; only the owner writes the IN_GAME
        /// state.
        /// </summary>
        private bool isLobbyOwner;
        /// <summary>
        /// Set once the local member has voted to start, which stops VerifyMatchmakingStatus from
        /// offering the start option again.
        /// </summary>
        private bool isVote = false;
        /// <summary>
        /// True outside matchmaking. SetupMatch clears it and Disconnect sets it, so callbacks that
        /// arrive after a disconnect leave the lobby or stop instead of going on.
        /// </summary>
        private bool disconected = true;
        /// <summary>
        /// Set when the entered lobby was already in game; OnLobbyLeft then restarts matchmaking
        /// with the same gameName, which Reset keeps while this is true.
        /// </summary>
        private bool reconnect;

        public GameParams gameParams;
        /// <summary>
        /// Seconds between polls of VerifyMatchmakingStatus while the lobby has at most one member.
        /// </summary>
        public float matchmakingWaitTime = 5f;

        /// <summary>
        /// Lobby ids from the last list request, in the order returned; JoinLobby takes one per
        /// attempt, so a full or failed lobby moves on to the next.
        /// </summary>
        private Queue<long> requestedLobbyList = new Queue<long>();

        public static RemoteController Get
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Keeps the first instance as the singleton that static callbacks reach through Get, and
        /// destroys the GameObject of any later copy.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogWarning("Duplicated singleton: " + instance + " on: " + this);
                GameObject.Destroy(this.gameObject);
            }
        }

        bool galaxyInitiated = false;
        bool initiated { get { return galaxyInitiated; } }

        /// <summary>
        /// Debug builds return 0 instead of appID.
        /// </summary>
        public static uint GetSteamAppID()
        {
            if (UnityEngine.Debug.isDebugBuild)
                return 0;
            else
                return appID;
        }
        string GetDllPath()
        {
            return ".";
        }

        private void HandleInitError()
        {
            OnSingInFailure(User.FailureReason.FAILURE_REASON_UNDEFINED);
        }

        float lastTime = 0;
        /// <summary>
        /// Shared by LateUpdate and SetupMatch, so listener binding and the list request never run
        /// while ProcessData is in progress.
        /// </summary>
        static System.Object _lock = new object();
        // Update is called once per frame
        void LateUpdate()
        {
            // Nothing is pumped until Authenticate has initialised the API. Any exception or
            // non-empty debug message disables the component, which runs OnDisable and shuts the
            // API down.
            if (!galaxyInitiated)
                return;

            try
            {
                lock (_lock)
                {
                    Api.ProcessData();

                    // Warns when more than one second passed since the previous pump; Authenticate
                    // sets lastTime, so the first pump measures from that call.
                    var elapsed = Time.time - lastTime;
                    if (elapsed > 1)
                    {
                        Util.Debug.LogWarning("Previous ProcessData was called " + elapsed + " second ago.");
                    }
                    lastTime = Time.time;

                    var debugMsg = Api.GetDebugMsg();
                    if (!string.IsNullOrEmpty(debugMsg))
                    {
                        Util.Debug.LogError(debugMsg);
                        enabled = false;
                    }
                }
            }
            catch (Exception exception)
            {
                Util.Debug.LogError(exception.ToString());
                enabled = false;
            }
        }

        /// <summary>
        /// Runs whenever the component is disabled, including the self-disable after a pump error,
        /// and shuts the API down. Clearing galaxyInitiated makes a later Authenticate initialise
        /// again.
        /// </summary>
        void OnDisable()
        {
            if (!initiated)
                return;

            Util.Debug.Log("About to Shutdown");
            if (galaxyInitiated)
                Api.Shutdown();
            Util.Debug.Log("Shutdown DONE");
            galaxyInitiated = false;
            return;
        }

        /// <summary>
        /// Returns matchmaking state to its defaults and cancels every pending Invoke on this
        /// component, including polls of VerifyMatchmakingStatus and VerifyLobbyState. gameName
        /// survives while reconnect is set, so the rejoin in OnLobbyLeft can use it.
        /// </summary>
        void Reset()
        {
            Debug.Log("Galaxy.RemoteController.Reset");

            CancelInvoke();
            currentLobbyId = 0;
            if (!reconnect) gameName = null;
            isLobbyOwner = false;
            lobbyState = LobbyState.OPEN;
            isVote = false;
        }

        /// <summary>
        /// Publishes the persona name under the nick key; GetLobbyMembers reads it back for each
        /// member.
        /// </summary>
        void RegisterLobbyUserName()
        {
            Galaxy.Matchmaking.SetLobbyMemberData(currentLobbyId, userNameKey, playerName());
        }
        /// <summary>
        /// isVote is set before writing, so the VerifyMatchmakingStatus call that follows in
        /// CompletMatchmaking no longer offers the start option.
        /// </summary>
        void RegisterLobbyUserStartVote()
        {
            isVote = true;
            Galaxy.Matchmaking.SetLobbyMemberData(currentLobbyId, userStartVote, userStartVoteValue);
        }
        /// <summary>
        /// Written by the owner after creating a lobby with no gameName. Keys and values match the
        /// filters QuickMatch applies, and the state is stored as "OPEN_PUBLIC" under the key
        /// "LobbyState".
        /// </summary>
        void RegisterPublicLobby()
        {
            Util.Debug.Log("Galaxy.RemoteController.RegisterPublicLobby");
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, protocoleVersionKey, protocoleVersionValue);
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, typeof(LobbyState).Name, LobbyState.OPEN_PUBLIC.ToString());
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, numberOfPlayersKey, gameParams.numberOfPlayers.ToString());
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, questGoalKey, gameParams.questGoal.ToString());
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, timeLimitKey, gameParams.timeLimit.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Same as RegisterPublicLobby plus the game name, with state "OPEN_PRIVATE", matching the
        /// filters PrivateMatch applies.
        /// </summary>
        void RegisterPrivateLobby(string gameName)
        {
            Util.Debug.Log("Galaxy.RemoteController.RegisterPrivateLobby: " + gameName);
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, protocoleVersionKey, protocoleVersionValue);
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, gameNameKey, gameName);
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, typeof(LobbyState).Name, LobbyState.OPEN_PRIVATE.ToString());
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, numberOfPlayersKey, gameParams.numberOfPlayers.ToString());
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, questGoalKey, gameParams.questGoal.ToString());
            Galaxy.Matchmaking.SetLobbyData(currentLobbyId, timeLimitKey, gameParams.timeLimit.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Schedules a poll as a fallback and checks at once. When the immediate check gets past
        /// its guard, it cancels that schedule and reschedules only while the lobby holds one
        /// member or fewer.
        /// </summary>
        void StartMatchmaking()
        {
            Invoke("VerifyMatchmakingStatus", matchmakingWaitTime);
            VerifyMatchmakingStatus();
        }
        void VerifyMatchmakingStatus()
        {
            // Skips when not in a lobby or when lobbyState lacks the OPEN bit; for example,
            // IN_GAME is CLOSED | GAME = 18, and 18 & 1 = 0.
            if (currentLobbyId == 0 || (lobbyState & LobbyState.OPEN) == 0)
                return;

            CancelInvoke("VerifyMatchmakingStatus");
            int memberCnt = GetNumberOfPlayers();
            Util.Debug.LogWarning("Galaxy.RemoteController.VerifyMatchmakingStatus - memberCnt:" + memberCnt);

            // With two or more members, the match starts when the lobby reaches four or when the
            // start votes reach the threshold in isReadyToStartGame. Otherwise a member who has
            // not voted is offered the start option.
            if (memberCnt > 1)
            {
                if (memberCnt == maxMembers || isReadyToStartGame())
                {
                    // Only the owner writes IN_GAME; every member then learns of it through
                    // OnLobbyDataChange and VerifyLobbyState.
                    if (isLobbyOwner)
                        Galaxy.Matchmaking.SetLobbyData(currentLobbyId, typeof(LobbyState).Name, LobbyState.IN_GAME.ToString());

                    if (onMatchmakingReadyChange != null)
                        onMatchmakingReadyChange(false);
                }
                else if (!isVote && onMatchmakingReadyChange != null)
                {
                    onMatchmakingReadyChange(true);
                }
            }
            else
            {
                // With one member or fewer, the start option is hidden and the check runs again
                // after matchmakingWaitTime.
                if (onMatchmakingReadyChange != null)
                    onMatchmakingReadyChange(false);

                Invoke("VerifyMatchmakingStatus", matchmakingWaitTime);
            }
        }
        /// <summary>
        /// Ready when at least 49% of members voted: 1 of 2 and 2 of 4 both give 0.5 and are ready,
        /// while 1 of 3 gives about 0.33 and is not. Float counts keep the division from truncating
        /// to 0.
        /// </summary>
        bool isReadyToStartGame()
        {
            float numberOfMembers = GetNumberOfPlayers();
            float numberOfMembersWaiting = GetLobbyMemberStartVotes();
            float percentMemberWaiting = (numberOfMembersWaiting / numberOfMembers);
            bool isReady = percentMemberWaiting >= .49f;
            Util.Debug.Log("Galaxy.RemoteController.isReadyToStartGame", numberOfMembersWaiting, numberOfMembers, percentMemberWaiting, isReady);
            return isReady;
        }

        /// <summary>
        /// Reads the state string from lobby data, parses it into lobbyState as a side effect and
        /// reports whether it is IN_GAME. Missing data or no lobby counts as not in game.
        /// </summary>
        bool IsLobbyInGame()
        {
            if (currentLobbyId == 0)
                return false;

            var lobbyStateInfo = string.Empty;
            lobbyStateInfo = Galaxy.Matchmaking.GetLobbyData(currentLobbyId, typeof(LobbyState).Name);
            if (string.IsNullOrEmpty(lobbyStateInfo))
                return false;

            Util.Debug.Log("Galaxy.RemoteController.VerifyLobbyState", lobbyStateInfo);
            lobbyState = (LobbyState)Enum.Parse(typeof(LobbyState), lobbyStateInfo);
            return lobbyState == LobbyState.IN_GAME;
        }

        /// <summary>
        /// Runs after lobby data changes. When the state is IN_GAME, it cancels all pending polls
        /// and raises matchmakingSucessful with the member list. An exception, such as a state
        /// string that Enum.Parse does not accept, retries after half a second.
        /// </summary>
        void VerifyLobbyState()
        {
            try
            {
                if (IsLobbyInGame())
                {
                    CancelInvoke();
                    if (matchmakingSucessful != null)
                        matchmakingSucessful(GetLobbyMembers());
                }
            }
            catch (Exception e)
            {
                Util.Debug.LogWarning("VerifyLobbyState ERROR:" + e.ToString());
                Invoke("VerifyLobbyState", 0.5f);
            }
        }

        /// <summary>
        /// Builds one Member per lobby index, with its id and the name stored under nick; the list
        /// is empty when not in a lobby.
        /// </summary>
        public List<Member> GetLobbyMembers()
        {
            List<Member> _members = new List<Member>();
            if (IsConnected())
            {
                int memberCnt = GetNumberOfPlayers();
                for (int memberIndex = 0; memberIndex < memberCnt; memberIndex++)
                {
                    Member member = new Member();
                    member.id = Galaxy.Matchmaking.GetLobbyMemberByIndex(currentLobbyId, memberIndex);
                    member.name = Galaxy.Matchmaking.GetLobbyMemberData(currentLobbyId, member.id, userNameKey);
                    _members.Add(member);
                }
            }
            return _members;
        }
        /// <summary>
        /// Counts members with any non-empty start vote; the count is 0 when not in a lobby.
        /// </summary>
        int GetLobbyMemberStartVotes()
        {
            int results = 0;
            if (IsConnected())
            {
                int memberCnt = GetNumberOfPlayers();
                for (int memberIndex = 0; memberIndex < memberCnt; memberIndex++)
                {
                    var memberId = Galaxy.Matchmaking.GetLobbyMemberByIndex(currentLobbyId, memberIndex);
                    var startVote = Galaxy.Matchmaking.GetLobbyMemberData(currentLobbyId, memberId, userStartVote);
                    if (!string.IsNullOrEmpty(startVote))
                        results++;
                }
            }
            return results;
        }

        /// <summary>
        /// Reads a lobby message and passes its bytes to receivedMessage; the sender id is not
        /// forwarded.
        /// </summary>
        private static void OnLobbyMessageReceived(long lobbyId, long senderId, int messageId, int messageLength)
        {
            Debug.Log("OnLobbyMessageReceived");
            var bytes = Galaxy.Matchmaking.GetLobbyMessage(lobbyId, messageId, ref senderId, messageLength);
            if (Get.receivedMessage != null)
                Get.receivedMessage(bytes);
        }
        #region Callbacks
        private static void OnSingInSucces()
        {
            Util.Debug.Log("SignIn : onSucces");
            if (Get.authenticationSucessful != null)
                Get.authenticationSucessful();
        }

        private static void OnSingInFailure(User.FailureReason reason = User.FailureReason.FAILURE_REASON_UNDEFINED)
        {
            Util.Debug.Log("SignIn : onFailure " + reason);
            if (Get.authenticationFailed != null)
                Get.authenticationFailed();
        }
        /// <summary>
        /// A lost sign-in raises disconnected and resets matchmaking state.
        /// </summary>
        private static void OnSingInLost()
        {
            Util.Debug.Log("SignIn : onLost");
            if (Get.disconnected != null)
                Get.disconnected();
            Get.Reset();
        }

        /// <summary>
        /// Stores the lobby id first so that Disconnect, if matchmaking was cancelled meanwhile,
        /// can leave this lobby. A lobby already in game is left with reconnect set, so OnLobbyLeft
        /// searches again. Joiners take the owner's game parameters and keep their own where a
        /// value is missing, then publish their name, start polling and raise matchmakingStart.
        /// </summary>
        private static void OnLobbyEnteredSucces(long lobbyId)
        {

            Util.Debug.Log("LobbyEntered : onSucces", lobbyId);
            Get.currentLobbyId = lobbyId;

            if (Get.disconected)
            {
                Util.Debug.Log("LobbyEntered : but disconnecting", lobbyId);
                Get.Disconnect();
                return;
            }

            if (Get.IsLobbyInGame())
            {
                Util.Debug.Log("LobbyEntered : alredy in game so quit", lobbyId);
                Get.reconnect = true;
                Get.Disconnect();
                return;
            }


            if (!Get.isLobbyOwner)
            {
                var number = Galaxy.Matchmaking.GetLobbyData(lobbyId, numberOfPlayersKey);
                if (!string.IsNullOrEmpty(number))
                    Get.gameParams.numberOfPlayers = Convert.ToInt32(number);

                number = Galaxy.Matchmaking.GetLobbyData(lobbyId, questGoalKey);
                if (!string.IsNullOrEmpty(number))
                    Get.gameParams.questGoal = Convert.ToInt32(number);

                number = Galaxy.Matchmaking.GetLobbyData(lobbyId, timeLimitKey);
                if (!string.IsNullOrEmpty(number))
                    Get.gameParams.timeLimit = (float)Convert.ToDouble(number, System.Globalization.CultureInfo.InvariantCulture);
            }

            Get.RegisterLobbyUserName();
            Get.StartMatchmaking();
            if (Get.matchmakingStart != null)
                Get.matchmakingStart();

            Util.Debug.LogWarning("Waiting for others ...");
        }
        /// <summary>
        /// Full and failed joins both move on to the next queued lobby, and a lobby is created once
        /// the queue is empty.
        /// </summary>
        private static void OnLobbyEnteredFailure(long lobbyId)
        {
            Util.Debug.Log("LobbyEntered : onFailure");
            Get.JoinLobby();
        }
        private static void OnLobbyEnteredIsFull(long lobbyId)
        {
            Util.Debug.Log("LobbyEntered : onLobbyIsFull");
            Get.JoinLobby();
        }

        /// <summary>
        /// Replaces the queue with the listed lobby ids and tries the first one; ignored after a
        /// disconnect.
        /// </summary>
        static void OnRequestLobbyListSucces(int lobbyCount)
        {
            if (Get.disconected)
            {
                Util.Debug.Log("RequestLobbyList : onSucces - but disconected");
                return;
            }

            Util.Debug.Log("RequestLobbyList : onSucces - cnt:" + lobbyCount);
            Get.requestedLobbyList.Clear();
            for (int i = 0; i < lobbyCount; i++)
            {
                Get.requestedLobbyList.Enqueue(Galaxy.Matchmaking.GetLobbyByIndex(i));
            }
            Get.JoinLobby();
        }
        /// <summary>
        /// Does nothing after a disconnect; matchmakingJoin fires when a join request is sent, not
        /// when it succeeds.
        /// </summary>
        private void JoinLobby()
        {
            if (disconected)
                return;

            if (requestedLobbyList.Count > 0)
            {
                Galaxy.Matchmaking.JoinLobby(requestedLobbyList.Dequeue());
                if (matchmakingJoin != null)
                    matchmakingJoin();
            }
            else
            {
                CreateLobby();
            }
        }
        /// <summary>
        /// Requests a lobby of maxMembers; matchmakingCreate fires on the request.
        /// </summary>
        void CreateLobby()
        {
            if (disconected)
                return;

            Galaxy.Matchmaking.CreateLobby(maxMembers);
            if (matchmakingCreate != null)
                matchmakingCreate();
        }
        static void OnRequestLobbyListNone()
        {
            Util.Debug.Log("RequestLobbyList : onNone");
            Get.CreateLobby();
        }
        static void OnRequestLobbyListFailure()
        {
            Util.Debug.Log("RequestLobbyList : onFailure");
            if (Get.matchmakingFailed != null)
                Get.matchmakingFailed();
        }
        /// <summary>
        /// Marks this client as owner and publishes a private lobby when gameName is set, a public
        /// one otherwise. If matchmaking was cancelled meanwhile, it leaves instead.
        /// </summary>
        private static void OnLobbyCreatedSucces(long lobbyId)
        {
            Util.Debug.Log("LobbyCreated : onSucces");
            Get.currentLobbyId = lobbyId;
            Get.isLobbyOwner = true;

            if (Get.disconected)
            {
                Util.Debug.Log("LobbyCreated : but disconnecting", lobbyId);
                Get.Disconnect();
                return;
            }

            if (string.IsNullOrEmpty(Get.gameName))
                Get.RegisterPublicLobby();
            else
                Get.RegisterPrivateLobby(Get.gameName);
        }
        private static void OnLobbyCreatedFailure(long lobbyId)
        {
            Util.Debug.Log("LobbyCreated : onFailure");
            if (Get.matchmakingFailed != null)
                Get.matchmakingFailed();
        }

        /// <summary>
        /// Other lobbies are ignored; for the current one, VerifyLobbyState runs after 0.1 s to
        /// check for the IN_GAME state.
        /// </summary>
        private static void OnLobbyDataChange(long lobbyId)
        {
            Util.Debug.LogWarning("OnLobbyDataChange");
            if (Get.currentLobbyId == lobbyId)
                Get.Invoke("VerifyLobbyState", .1f);
        }

        /// <summary>
        /// playerConnected fires on each member data change in the current lobby, such as a member
        /// publishing its name or vote, so one member may raise it more than once. The start status
        /// is rechecked whatever the lobby id.
        /// </summary>
        static void OnLobbyMemberDataChange(long lobbyId, long memberId)
        {
            Util.Debug.Log("OnLobbyMemberDataChange");
            if (Get.currentLobbyId == lobbyId && Get.playerConnected != null)
                Get.playerConnected(memberId);

            Get.VerifyMatchmakingStatus();
        }
        static void OnLobbyMemberJoin(long lobbyId, long memberId)
        {
            Util.Debug.Log("OnLobbyMemberJoin: " + memberId);
        }
        /// <summary>
        /// The local player's own departure is handled as leaving the lobby; another member's
        /// departure rechecks the status after 0.1 s and raises playerDisconnected.
        /// </summary>
        static void OnLobbyMemberLeft(long lobbyId, long memberId)
        {
            Util.Debug.LogWarning("OnLobbyMemberLeft: " + memberId);
            if (Get.currentLobbyId == lobbyId)
            {
                if (memberId == User.GetGalaxyID())
                {
                    OnLobbyLeft(lobbyId);
                    return;
                }

                Get.Invoke("VerifyMatchmakingStatus", .1f);

                if (Get.playerDisconnected != null)
                    Get.playerDisconnected(memberId);
            }
        }
        /// <summary>
        /// With reconnect set, matchmaking restarts in the same mode: QuickMatch without a
        /// gameName, PrivateMatch with one. Otherwise disconnected is raised and state is reset.
        /// </summary>
        static void OnLobbyLeft(long lobbyId)
        {
            Util.Debug.LogWarning("OnLobbyLeft: " + lobbyId);
            if (Get.reconnect)
            {
                Util.Debug.LogWarning("reconnecting ...");
                Get.reconnect = false;
                if (string.IsNullOrEmpty(Get.gameName))
                    Get.QuickMatch();
                else
                    Get.PrivateMatch(Get.gameName);
            }
            else
            {
                if (Get.disconnected != null)
                    Get.disconnected();
                Get.Reset();
            }
        }
        /// <summary>
        /// Clears ownership only when someone else became owner.
        /// </summary>
        static void OnLobbyOwnerChanged(long lobbyId, long memberId)
        {
            Util.Debug.LogWarning("OnLobbyOwnerChanged");
            if (Get.currentLobbyId == lobbyId && memberId != User.GetGalaxyID())
            {
                Get.isLobbyOwner = false;
                Util.Debug.Log("I lost owner lobby");
            }
        }
        /// <summary>
        /// A new owner rechecks at once, since it is now the member that may write IN_GAME.
        /// </summary>
        static void OnBecomeLobbyOwner(long lobbyId)
        {
            Util.Debug.LogWarning("OnLobbyOwnerChanged");
            if (Get.currentLobbyId == lobbyId)
            {
                Get.isLobbyOwner = true;
                Get.VerifyMatchmakingStatus();
            }
        }
        /// <summary>
        /// Passes the packet bytes to receivedMessage; the sender id is discarded.
        /// </summary>
        static void OnP2PPackageAvaiable(int msgSize, byte channel)
        {
            long senderId = 0;
            var bytes = Networking.PeekP2PPacket(msgSize, ref senderId, channel);
            if (Get.receivedMessage != null)
                Get.receivedMessage(bytes);
        }
        #endregion
        /// <summary>
        /// IsLobbyInGame parses this from lobby data, and Reset sets it back to OPEN.
        /// </summary>
        LobbyState lobbyState = LobbyState.OPEN;
        /// <summary>
        /// Bit flags whose combined names are stored as strings in lobby data: OPEN_PUBLIC = 1 | 4
        /// = 5, OPEN_PRIVATE = 1 | 8 = 9, IN_GAME = 2 | 16 = 18. VerifyMatchmakingStatus tests only
        /// the OPEN bit.
        /// </summary>
        enum LobbyState
        {
            OPEN = 1 << 0,
            CLOSED = 1 << 1,
            PUBLIC = 1 << 2,
            PRIVATE = 1 << 3,
            GAME = 1 << 4,
            IN_GAME = CLOSED | GAME,
            OPEN_PUBLIC = OPEN | PUBLIC,
            OPEN_PRIVATE = OPEN | PRIVATE,
        }

        public event Action authenticationSucessful;
        public event Action authenticationFailed;
        public event Action<List<Member>> matchmakingSucessful;
        /// <summary>
        /// True offers the local player the option to vote for an early start; false hides it.
        /// </summary>
        public event Action<bool> onMatchmakingReadyChange;
        public event Action matchmakingJoin;
        public event Action matchmakingCreate;
        public event Action matchmakingStart;
        public event Action matchmakingFailed;
        public event Action<long> playerDisconnected;
        public event Action<long> playerConnected;
        public event Action disconnected;
        public event Action<byte[]> receivedMessage;

        #region Public API
        /// <summary>
        /// Resets state, initialises the API once, binds the sign-in callbacks and signs in. A
        /// failed initialisation or any exception reports sign-in failure. The component ends up
        /// enabled only if the API is initialised, so LateUpdate pumps only then.
        /// </summary>
        public void Authenticate()
        {
            try
            {
                Util.Debug.Log("About to init Galaxy");
                Reset();
                if (!galaxyInitiated)
                    galaxyInitiated = Api.Init();
                if (galaxyInitiated)
                {
                    User.BindAuthListener(OnSingInSucces, OnSingInFailure, OnSingInLost);
                    User.SignIn();
                }
                else
                {
                    Util.Debug.LogError("Init Galaxy failed");
                    HandleInitError();
                    Util.Debug.Log("Init Galaxy Debug: " + Api.GetDebugMsg());
                }
            }
            catch (Exception exception)
            {
                Util.Debug.LogError(exception.ToString());
                HandleInitError();
            }
            lastTime = Time.time;
            enabled = initiated;
        }
        /// <summary>
        /// When already signed in, success is reported at once without signing in again.
        /// </summary>
        public void Authenticate(string username, string password)
        {
            Debug.Log("Galaxy.RemoteController.Authenticate");
            if (!IsAuthenticated())
            {
                enabled = galaxyInitiated = galaxyInitiated || Api.Init();
                User.BindAuthListener(OnSingInSucces, OnSingInFailure, OnSingInLost);
                User.SignIn(username, password);
                if (!galaxyInitiated) HandleInitError();
            }
            else
            {
                OnSingInSucces();
            }
        }
        public bool IsAuthenticated()
        {
            Debug.Log("Galaxy.RemoteController.IsAuthenticated");
            return galaxyInitiated && User.SignedIn();
        }

        /// <summary>
        /// Stores gameName and restricts the list to open private lobbies with that name and the
        /// same protocol version. Parameters equal to 0 are not filtered, so any value matches
        /// them.
        /// </summary>
        public void PrivateMatch(string gameName)
        {
            UnityEngine.Debug.Log("Galaxy.RemoteController.PrivateMatch: " + gameName);
            SetupMatch(() =>
            {
                this.gameName = gameName;
                Galaxy.Matchmaking.AddRequestLobbyListStringFilter(typeof(LobbyState).Name, LobbyState.OPEN_PRIVATE.ToString());
                Galaxy.Matchmaking.AddRequestLobbyListStringFilter(gameNameKey, this.gameName);
                Galaxy.Matchmaking.AddRequestLobbyListStringFilter(protocoleVersionKey, protocoleVersionValue);

                if (gameParams.numberOfPlayers != 0)
                    Galaxy.Matchmaking.AddRequestLobbyListStringFilter(numberOfPlayersKey, gameParams.numberOfPlayers.ToString());
                if (gameParams.questGoal != 0)
                    Galaxy.Matchmaking.AddRequestLobbyListStringFilter(questGoalKey, gameParams.questGoal.ToString());
                if (gameParams.timeLimit != 0)
                    Galaxy.Matchmaking.AddRequestLobbyListStringFilter(timeLimitKey, gameParams.timeLimit.ToString(System.Globalization.CultureInfo.InvariantCulture));
            });
        }
        /// <summary>
        /// Same filtering as PrivateMatch without the name, restricted to open public lobbies.
        /// </summary>
        public void QuickMatch()
        {
            UnityEngine.Debug.Log("Galaxy.RemoteController.QuickMatch");
            SetupMatch(() =>
            {
                Galaxy.Matchmaking.AddRequestLobbyListStringFilter(typeof(LobbyState).Name, LobbyState.OPEN_PUBLIC.ToString());
                Galaxy.Matchmaking.AddRequestLobbyListStringFilter(protocoleVersionKey, protocoleVersionValue);
                if (gameParams.numberOfPlayers != 0)
                    Galaxy.Matchmaking.AddRequestLobbyListStringFilter(numberOfPlayersKey, gameParams.numberOfPlayers.ToString());
                if (gameParams.questGoal != 0)
                    Galaxy.Matchmaking.AddRequestLobbyListStringFilter(questGoalKey, gameParams.questGoal.ToString());
                if (gameParams.timeLimit != 0)
                    Galaxy.Matchmaking.AddRequestLobbyListStringFilter(timeLimitKey, gameParams.timeLimit.ToString(System.Globalization.CultureInfo.InvariantCulture));
            });
        }

        /// <summary>
        /// Reports failure when not signed in. Otherwise it clears disconected, binds every lobby
        /// and networking listener, applies the caller's filters and requests the lobby list, all
        /// under the lock LateUpdate pumps with. An exception disables the component, which shuts
        /// the API down through OnDisable.
        /// </summary>
        public void SetupMatch(Action setupFilter)
        {
            UnityEngine.Debug.Log("Galaxy.RemoteController.QuickMatch");
            try
            {
                lock (_lock)
                {
                    if (!IsAuthenticated())
                    {
                        if (matchmakingFailed != null)
                            matchmakingFailed();
                        return;
                    }

                    disconected = false;

                    Galaxy.Matchmaking.BindLobbyCreatedListener(OnLobbyCreatedSucces, OnLobbyCreatedFailure);
                    Galaxy.Matchmaking.BindLobbyEnteredListener(OnLobbyEnteredSucces, OnLobbyEnteredIsFull, OnLobbyEnteredFailure);
                    Galaxy.Matchmaking.BindLobbyLeftListener(OnLobbyLeft);
                    Galaxy.Matchmaking.BindLobbyListListener(OnRequestLobbyListSucces, OnRequestLobbyListNone, OnRequestLobbyListFailure);
                    Galaxy.Matchmaking.BindLobbyDataListener(OnLobbyMemberDataChange, OnLobbyDataChange);
                    Galaxy.Matchmaking.BindLobbyMemberStateListener(OnLobbyMemberJoin, OnLobbyMemberLeft);
                    Galaxy.Matchmaking.BindLobbyMessageListener(OnLobbyMessageReceived);
                    Galaxy.Matchmaking.BindLobbyOwnerChangeListener(OnLobbyOwnerChanged, OnBecomeLobbyOwner);
                    Networking.BindNetworkingListener(OnP2PPackageAvaiable);

                    setupFilter();

                    Galaxy.Matchmaking.RequestLobbyList();
                }
            }
            catch (Exception exception)
            {
                Util.Debug.LogError(exception.ToString());
                enabled = false;
                return;
            }
        }

        public int GetNumberOfPlayers()
        {
            return Galaxy.Matchmaking.GetNumLobbyMembers(currentLobbyId);
        }

        public void Matchmaking()
        {
            Debug.Log("Galaxy.RemoteController.Matchmaking");
        }
        /// <summary>
        /// Casts the local start vote and rechecks whether the match can begin.
        /// </summary>
        public void CompletMatchmaking()
        {
            Debug.Log("Galaxy.RemoteController.CompletMatchmaking");
            RegisterLobbyUserStartVote();
            VerifyMatchmakingStatus();
        }

        /// <summary>
        /// Sends data reliably on channel 0 to every lobby member by index, skipping the local id
        /// when ignoreSelf is set; the result is always true.
        /// </summary>
        bool BrodcastP2PPacket(bool ignoreSelf, byte[] data)
        {
            var self = User.GetGalaxyID();
            int memberCnt = GetNumberOfPlayers();
            for (int memberIndex = 0; memberIndex < memberCnt; memberIndex++)
            {
                var dest = Galaxy.Matchmaking.GetLobbyMemberByIndex(currentLobbyId, memberIndex);
                if (!ignoreSelf || dest != self)
                    Networking.SendP2PPacket(dest, data, Networking.P2PSendType.RELIABLE, 0);
            }

            return true;
        }

        /// <summary>
        /// Sends only when in a lobby, and the sender is left out.
        /// </summary>
        public void SendRawMessageToAllPeers(byte[] bytes)
        {
            if (IsConnected())
                BrodcastP2PPacket(true, bytes);
        }

        public string playerIdentifier()
        {
            Debug.Log("Galaxy.RemoteController.playerIdentifier");
            return User.GetGalaxyID().ToString();
        }

        public string playerName()
        {
            Debug.Log("Galaxy.RemoteController.playerName");
            return Friends.GetPersonaName();
        }

        /// <summary>
        /// Sets disconected first so callbacks still in flight stop, cancels polls, leaves the
        /// lobby if one is set, then resets state, which zeroes currentLobbyId.
        /// </summary>
        public void Disconnect()
        {
            disconected = true;
            CancelInvoke();
            if (IsConnected())
            {
                Debug.LogWarning("Galaxy.RemoteController.Disconnect: " + currentLobbyId);
                Galaxy.Matchmaking.LeaveLobby(currentLobbyId);
            }

            Reset();
        }
        /// <summary>
        /// Any positive lobby id counts as connected.
        /// </summary>
        public bool IsConnected()
        {
            return currentLobbyId > 0;
        }
        #endregion

        /// <summary>
        /// Lobby member as built by GetLobbyMembers: its Galaxy id and the name it published under
        /// nick.
        /// </summary>
        [Serializable]
        public class Member
        {
            public long id;
            public string name;

            public override string ToString()
            {
                return string.Format("<Member> Id: {0}, Name: {1}", id, name);
            }
        }
        /// <summary>
        /// Match settings written to or copied from lobby data; the Serializable attribute lets
        /// Unity store the public gameParams field. A value of 0 means no filter in QuickMatch and
        /// PrivateMatch.
        /// </summary>
        [Serializable]
        public struct GameParams
        {
            public int numberOfPlayers;
            public int questGoal;
            public float timeLimit;
        }
        /// <summary>
        /// Formats the current gameParams for logging.
        /// </summary>
        public string gameParamsToString()
        {
            return string.Format("GameParams: numberOfPlayers: {0}, questGoal: {1}, timeLimit: {2}", gameParams.numberOfPlayers, gameParams.questGoal, gameParams.timeLimit);
        }
    }
}
