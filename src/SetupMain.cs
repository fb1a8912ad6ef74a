/*
 * Runs the main-menu flow as a state machine. A singleton MonoBehaviour holds the menu panels and
 * panel prefabs, and nested State classes take turns as currentState. Each state adds its handlers
 * to a panel or controller event in Init and removes them in Exit, and those handlers move on by
 * calling SetState with a new state. Init picks the first state from a PlayerPrefs key. States
 * that leave the menu for a game call Hide, which expands gameTransition and then calls the
 * state's onColapse. States that come back call Show, which collapses the transition, calls the
 * leaving state's onExpand and only then switches to the next state.
 */
using System;
using UnityEngine;

public partial class SetupMain : MonoBehaviour {
    /// <summary>
    /// Shown by each submenu state on entry and hidden by MenuState.Init.
    /// </summary>
    public BoardOverlay overlay;

	// Offline
	public SetupMenu 			menuPanel;
	public SetupOffline 		offlinePanel;

	// Online
	protected SetupOnline 		onlinePanel;
	public GameObject 			onlinePanelPrefab;
	/// <summary>
	/// Assigned by GameEndState from gameEndPanelPrefab on entry and destroyed in its Exit.
	/// </summary>
	protected SetupGameEnd 		gameEndPanel;
	public GameObject 			gameEndPanelPrefab;
	public MenuOnline 			menuOnlinePanel;
	public SetupMore 			morePanel;
	public SetupOptions 		optionsPanel;
	public SetupMatchmaking		matchmakingPanel;
	public SetupIntro 			introPanel;		
	/// <summary>
	/// Each of these prefabs is instantiated under this GameObject by its state's getPanel on every
	/// Init, and the instance is destroyed in that state's Exit, so each visit builds a fresh copy.
	/// </summary>
	public GameObject 			ruleBookPanelPrefab;
	public GameObject 			creditsPanelPrefab;
	public GameObject 			achievementsPanelPrefab;
	public GameObject 			leaderboardsPanelPrefab;
	public GameObject 			videoTutorialPrefab;
	/// <summary>
	/// Latest instances built from the prefabs above by the matching states.
	/// </summary>
	protected SetupRuleBook 	ruleBookPanel;
	protected SetupCredits 		creditsPanel;
	protected SetupAchievements	achievementsPanel;
	protected SetupVideoTutorial	videoTutorialPanel;
	protected SetupLeaderboards	leaderboardsPanel;

	// State machine
	static SetupMain instance;
	/// <summary>
	/// Null until the first SetState; Show and Hide call hooks on it when their transitions finish.
	/// </summary>
	State currentState;
	#region instance
	public static SetupMain Get {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Keeps the first instance; a later one logs a warning and destroys its whole GameObject, not
	/// just this component.
	/// </summary>
	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			Debug.LogWarning(String.Format("Duplicated singleton: {0} on: {1}", instance, this));
			Destroy(gameObject);	
		}
	}

	#endregion


	/// <summary>
	/// The old state's Exit runs first, so its handlers leave the shared panels and controllers
	/// before the new state adds its own; otherwise two states would react to the same button.
	/// currentState is assigned before Init, so a state whose Init calls SetState at once
	/// (AuthenticateState when already signed in) is itself exited correctly.
	/// </summary>
	protected void SetState(State newState) {
		if (currentState != null) {
			currentState.Exit();
		}
		currentState = newState;
		newState.Init();
    }

    /// <summary>
    /// Chooses the first state: IntroState when the intro key is missing, then writes and saves the
    /// key so later calls go to MenuState. With resetShowIntro true the key is deleted first, so
    /// IntroState is chosen on every call.
    /// </summary>
    public void Init()
    {
        string keyName = "intro";
        if(resetShowIntro)
            PlayerPrefs.DeleteKey(keyName);
        
        if (!PlayerPrefs.HasKey(keyName)) 
        {
            SetState(new IntroState());
			PlayerPrefs.SetInt(keyName, 1);
			PlayerPrefs.Save();
        } 
        else 
        {
        	SetState(new MenuState());
        }
    }

	// Views things that should be displayed when entering main menu
	private void Show(State onShowState) {
		// The handler replaces any earlier onFinished and acts only when the collapse ends
		// (isExpand false). Example: GameState.onEndGame calls Show(new GameEndState()); when the
		// collapse ends, GameState.onExpand resets the game, gameTransition collapses, the menu
		// camera returns and GameEndState becomes current.
		GameStateController.Get.gameStartTransition.onFinished = delegate(bool isExpand) {
			if(!isExpand){
				currentState.onExpand();				
				gameTransition.colapse(subdialogMode: true);
				NGUITools.SetActiveSelf(menuCamera.gameObject, true);
				SetState(onShowState);
			}
		};
		GameStateController.Get.gameStartTransition.colapse(subdialogMode: true);
    }

	// Views things that should be hidden when leaving main menu
	private void Hide() {
		// Counterpart of Show. Only when the expansion ends does the current state get onColapse,
		// which is where GameState and OrderRollDiceState start their game-side work, and the menu
		// camera is switched off at the same moment.
		gameTransition.onFinished = delegate(bool isExpand) {
			if(isExpand) {
				currentState.onColapse();
				NGUITools.SetActiveSelf(menuCamera.gameObject, false);
			}
		};
		gameTransition.expand(subdialogMode: true);
    }

	/// <summary>
	/// Hands a player's selection, unchanged, to the online panel made by OnlineSetupState.
	/// </summary>
	public void OnReceivedSetupPlayerSelection(string playerId, Character.Type characterType, int questGoal, float timeLimit) {
		onlinePanel.SetReady(playerId, characterType, questGoal, timeLimit);
	}

    #region state machine Main

	/// <summary>
	/// Base for every menu state. The constructor captures the singleton, Init wires up and shows a
	/// panel, and Exit undoes that wiring. onExpand and onColapse are hooks that Show and Hide call
	/// when a transition finishes; the defaults do nothing.
	/// </summary>
	protected abstract class State {
		protected SetupMain setup;
        public abstract void Init();

		public State() {
			this.setup = SetupMain.Get;
		}
		public virtual void Exit() {}
		public virtual void onExpand(){}
        public virtual void onColapse(){}
    }

    /// <summary>
    /// Main menu: one handler per menu button, each switching to the matching state.
    /// </summary>
    class MenuState: State {
		SetupMenu menuPanel;
        Action onInit;

        public MenuState(){}
        public MenuState(Action onInit) {
            this.onInit = onInit;
        }

		/// <summary>
		/// Besides showing the panel, entering the menu tears down any session: the
		/// playing-character order is cleared, the online controller disconnected and chat reset,
		/// and the screen sleep timeout goes back to the system setting. onInit, if given, runs
		/// last, after this cleanup.
		/// </summary>
		public override void Init() {
			menuPanel = setup.menuPanel;
			menuPanel.onLocalGame += onLocalGame;
			menuPanel.onMatchmaking += onMatchmaking;
			menuPanel.onMore += onMore;
			menuPanel.onOptions += onOptios;
			menuPanel.onAuthenticate += onAutheticate;
			menuPanel.onLeaderboards += onLeaderboards;
			menuPanel.onCredits += onCredits;
			menuPanel.onRuleBook += onRuleBook;
			menuPanel.onAchievements += onAchievements;
			menuPanel.onVideoTutorial += onVideoTutorial;
			// Kept while the menu is current so a late disconnect still clears the remote and
			// dispatcher commands.
			OnlineGameController.Get.disconnected += onDisconnected;

			setup.overlay.Hide ();
			NGUITools.SetActive(menuPanel.gameObject, true);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;

			GameStateController.Get.orderedPlaingCharacters.Clear();
			OnlineGameController.Get.Disconnect (true);
			ChatController.Get.Reset (false);
            if (onInit != null)
            {
                onInit();
            }
        }

		/// <summary>
		/// Must remove exactly the handlers Init added. A new MenuState is built on each return,
		/// and a leftover subscription would make a button fire for a state that is no longer
		/// current.
		/// </summary>
		public override void Exit() {
			menuPanel.onLocalGame -= this.onLocalGame;
			menuPanel.onMatchmaking -= this.onMatchmaking;
			menuPanel.onMore -= this.onMore;
			menuPanel.onOptions -= this.onOptios;
			menuPanel.onAuthenticate -= this.onAutheticate;
			menuPanel.onLeaderboards -= this.onLeaderboards;
			menuPanel.onCredits -= this.onCredits;
			menuPanel.onRuleBook -= this.onRuleBook;
			menuPanel.onAchievements -= this.onAchievements;
			menuPanel.onVideoTutorial -= this.onVideoTutorial;
			OnlineGameController.Get.disconnected -= onDisconnected;
		}
		void onDisconnected() {
			RemoteController.Get.Clear ();
			CommandDispatcher.Get.Clear ();
		}
		void onLocalGame() {
			// The cast gives the conditional operator a common type. If the tutorial key is
			// present, the player goes straight to offline setup; otherwise TutorialState is
			// entered.
			this.setup.SetState(PlayerPrefs.HasKey(setup.tutorialKey) ? (State)new OfflineSetupState() : new TutorialState());
		}
		void onMatchmaking() {
			this.setup.SetState(new OnlineMenuState());
		}
		void onMore() {
			this.setup.SetState(new MoreState());
		}
		void onOptios() {
			this.setup.SetState(new OptionState());
		}
		void onCredits() {
			this.setup.SetState(new CreditsState());
		}
		void onRuleBook() {
			this.setup.SetState(new RuleBookState());
		}
		void onAchievements() {
			this.setup.SetState(new AchievementsState());
		}
		void onLeaderboards() {
			this.setup.SetState(new LeaderboardsState());
		}
		void onVideoTutorial() {
			this.setup.SetState(new VideoTutorialState());
		}
		void onAutheticate() {
			this.setup.SetState(new AuthenticateState());
		}
	}



	/// <summary>
	/// Uses the options panel that stays in the scene; Exit only removes the onMenu handler and
	/// leaves the panel object in place.
	/// </summary>
	class OptionState: State {
		SetupOptions optionsPanel;

		public OptionState() {
		}

		public override void Init() {
			optionsPanel = setup.optionsPanel;
			optionsPanel.onMenu += onMenu;
			optionsPanel.Reset ();
			NGUITools.SetActive(optionsPanel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			optionsPanel.onMenu -= onMenu;
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}

	class MoreState: State {
		SetupMore morePanel;

		public MoreState() {
		}

		public override void Init() {
			morePanel = setup.morePanel;
			morePanel.onMenu += onMenu;
			morePanel.Reset ();
			NGUITools.SetActive(morePanel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			morePanel.onMenu -= onMenu;
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}

    /// <summary>
    /// Unlike the options and more panels, the intro panel is not reset before it is shown.
    /// </summary>
    class IntroState: State {
        SetupIntro panel;

        public IntroState() {
        }

        public override void Init() {
            panel = setup.introPanel;
            panel.onMenu += onMenu;
            NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show ();
        }

        
        public override void Exit() {
            panel.onMenu -= onMenu;
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}


	/// <summary>
	/// RuleBook, Credits, Achievements, Leaderboards and VideoTutorial states share one pattern:
	/// Init builds the panel from a prefab and Exit destroys it.
	/// </summary>
	class RuleBookState: State {
		SetupRuleBook panel;

		public RuleBookState() {
		}

		/// <summary>
		/// AddChild parents the new instance under the setup object; the component is also stored
		/// on setup before being returned.
		/// </summary>
		SetupRuleBook getPanel() {
			GameObject panelObject = NGUITools.AddChild (setup.gameObject, setup.ruleBookPanelPrefab);
			setup.ruleBookPanel = panelObject.GetComponent<SetupRuleBook> ();
			return setup.ruleBookPanel;
		}

		public override void Init() {
			panel = getPanel();
			panel.onMenu += onMenu;
			panel.Reset ();
			NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			panel.onMenu -= onMenu;
			// Pairs with the AddChild in getPanel; without it every visit would leave another copy
			// under the setup object.
			NGUITools.Destroy (panel.gameObject);
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}

	class CreditsState: State {
		SetupCredits panel;

		public CreditsState() {
		}

		SetupCredits getPanel() {
			GameObject panelObject = NGUITools.AddChild (setup.gameObject, setup.creditsPanelPrefab);
			setup.creditsPanel = panelObject.GetComponent<SetupCredits> ();
			return setup.creditsPanel;
		}

		public override void Init() {
			panel = getPanel();
			panel.onMenu += onMenu;
			panel.Reset ();
			NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			panel.onMenu -= onMenu;
			NGUITools.Destroy (panel.gameObject);
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}

	class AchievementsState: State {
		SetupAchievements panel;

		public AchievementsState() {
		}

		SetupAchievements getPanel() {
			GameObject panelObject = NGUITools.AddChild (setup.gameObject, setup.achievementsPanelPrefab);
			setup.achievementsPanel = panelObject.GetComponent<SetupAchievements> ();

			return setup.achievementsPanel;
		}

		public override void Init() {
			panel = getPanel();

			panel.onMenu += onMenu;
			panel.Reset ();
			NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			panel.onMenu -= onMenu;
			NGUITools.Destroy (panel.gameObject);            
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}

	class LeaderboardsState: State {
		SetupLeaderboards panel;

		public LeaderboardsState() {
		}

		SetupLeaderboards getPanel() {
			GameObject panelObject = NGUITools.AddChild (setup.gameObject, setup.leaderboardsPanelPrefab);
			setup.leaderboardsPanel = panelObject.GetComponent<SetupLeaderboards> ();

			return setup.leaderboardsPanel;
		}

		public override void Init() {
			panel = getPanel();

			panel.onMenu += onMenu;
			panel.Reset ();
			NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			panel.onMenu -= onMenu;
			NGUITools.Destroy (panel.gameObject);
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}

	class VideoTutorialState: State {
		SetupVideoTutorial panel;

		public VideoTutorialState() {
		}

		SetupVideoTutorial getPanel() {
			GameObject panelObject = NGUITools.AddChild (setup.gameObject, setup.videoTutorialPrefab);
			setup.videoTutorialPanel = panelObject.GetComponent<SetupVideoTutorial> ();

			return setup.videoTutorialPanel;
		}

		public override void Init() {
			panel = getPanel();

			panel.onMenu += onMenu;
			panel.Reset ();
			NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			panel.onMenu -= onMenu;
			NGUITools.Destroy (panel.gameObject);            
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
	}

    /// <summary>
    /// Signs the player in before the online menu. When onSuccess is given, it replaces the default
    /// move to OnlineMenuState.
    /// </summary>
    class AuthenticateState: State {
		public SetupMatchmaking panel;
		Action<AuthenticateState> onSuccess;

		public AuthenticateState() {
		}

		public AuthenticateState(Action<AuthenticateState> onSuccess) {
			this.onSuccess = onSuccess;
		}

		public override void Init() {
			panel = setup.matchmakingPanel;

			// If already signed in, success is handled inside Init and the state switches at once,
			// so no handlers are added and the panel is not shown. The later Exit removes
			// delegates that were never added, which C# treats as a no-op.
			if (OnlineGameController.Get.IsAuthenticated ()) {
				onAuthenticationSucessful ();
			} else {
				panel.onMenu += onMenu;
				OnlineGameController.Get.authenticationSucessful += this.onAuthenticationSucessful;
				OnlineGameController.Get.authenticationFailed += this.onAuthenticationFailed;
				
				panel.Reset (null, false, false);
				panel.Render("AuthenticationLabel", true);
				// Authentication is deferred to the panel's onShow callback instead of starting in
				// Init.
				panel.onShow = delegate {
					OnlineGameController.Get.Authenticate ();
				};
				NGUITools.SetActive(panel.gameObject, true);
				setup.overlay.Show ();
			}
		}

		public override void Exit() {
			panel.onMenu -= onMenu;
			// Cleared so a later showing of the shared matchmaking panel does not run this state's
			// authentication delegate.
			panel.onShow = null;
			OnlineGameController.Get.authenticationSucessful -= this.onAuthenticationSucessful;
			OnlineGameController.Get.authenticationFailed -= this.onAuthenticationFailed;
		}

		void onAuthenticationSucessful() {
			if (onSuccess != null) {
				onSuccess(this);
			} else {
				panel.Hide ();
				this.setup.SetState(new OnlineMenuState());
			}
		}

		void onAuthenticationFailed(string error) {
			// On failure the state stays current: the panel shows the failure labels and the login
			// panel is revealed, and onMenu hides that login panel again.
			panel.handleFailed ("AuthenticationFailedLabel","AuthenticationFailedDescriptionLabel");
			NGUITools.SetActive(setup.loginPanel.gameObject, true);
		}

		void onMenu () {
			NGUITools.SetActive(setup.loginPanel.gameObject, false);
			this.setup.SetState(new MenuState());
		}
    }

	/// <summary>
	/// gameName is null for public matchmaking and set for a private game; it is passed to the
	/// panel's Reset. Rolling dice moves to OrderRollDiceState.
	/// </summary>
	class MatchmakingState: State {
		SetupMatchmaking matchmakingPanel;
		string gameName;
		
		public MatchmakingState() {
		}

		public MatchmakingState(string gameName) {
			this.gameName = gameName;
		}

		public override void Init() {
			matchmakingPanel = setup.matchmakingPanel;

			matchmakingPanel.onMenu += onMenu;
			matchmakingPanel.onRollDice += onRollDice;
			matchmakingPanel.Reset (gameName, true, true);
			NGUITools.SetActive(matchmakingPanel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			matchmakingPanel.onMenu -= onMenu;
			matchmakingPanel.onRollDice -= onRollDice;
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}

		void onRollDice () {
			this.setup.SetState(new OrderRollDiceState());
		}
	}
	/// <summary>
	/// Local game setup; starting moves to GameState, the same state that online setup and game end
	/// lead to.
	/// </summary>
	class OfflineSetupState: State {
		SetupOffline offlinePanel;

		public OfflineSetupState() {
		}

		public override void Init() {
			offlinePanel = setup.offlinePanel;
			offlinePanel.onMenu += onMenu;

			offlinePanel.onStart += onStart;
			offlinePanel.Reset();
			NGUITools.SetActive(offlinePanel.gameObject, true);
			setup.overlay.Show ();
		}

		public override void Exit() {
			offlinePanel.onMenu -= onMenu;
			offlinePanel.onStart -= onStart;
		}

		void onMenu () {
			this.setup.SetState(new MenuState());
		}
		void onStart () {
			this.setup.SetState(new GameState());
		}
	}


    /// <summary>
    /// Public matchmaking builds MatchmakingState without a name; private matchmaking passes the
    /// name chosen on the panel.
    /// </summary>
    class OnlineMenuState: State {
		MenuOnline panel;

        public OnlineMenuState() { }

        public override void Init() {
			panel = setup.menuOnlinePanel;
            panel.onMenu += onMenu;
			panel.onMatchmakingPublic += this.onMatchmakingPublic;
			panel.onMatchmakingPrivate += this.onMatchmakingPrivate;

			panel.Reset();
			NGUITools.SetActive(panel.gameObject, true);
			setup.overlay.Show ();
        }

        public override void Exit() {
			panel.onMenu -= onMenu;
			panel.onMatchmakingPublic -= onMatchmakingPublic;
			panel.onMatchmakingPrivate -= onMatchmakingPrivate;
        }
		
		void onMenu () {
            this.setup.SetState(new MenuState());
        }
		void onMatchmakingPublic() {
			this.setup.SetState(new MatchmakingState());
		}
		void onMatchmakingPrivate(string gameName) {
			this.setup.SetState(new MatchmakingState(gameName));
		}

	}

    /// <summary>
    /// Entered after the dice-roll vote completes. A disconnect reported by the panel moves to
    /// DisconnectedState, and starting moves to GameState.
    /// </summary>
    class OnlineSetupState: State {
		SetupOnline onlinePanel;

        public OnlineSetupState() {
        }

		SetupOnline getPanel() {
			GameObject panelObject = NGUITools.AddChild (setup.gameObject, setup.onlinePanelPrefab);
			setup.onlinePanel = panelObject.GetComponent<SetupOnline> ();
			return setup.onlinePanel;
		}

        public override void Init() {
			onlinePanel = getPanel();
            onlinePanel.onMenu += onMenu;
            onlinePanel.onStart += onStart;
			onlinePanel.onDisconected += onDisconnected;

			onlinePanel.Reset(true);
			NGUITools.SetActive(onlinePanel.gameObject, true);
			setup.overlay.Show ();
        }

        
        public override void Exit() {
            onlinePanel.onMenu -= onMenu;
            onlinePanel.onStart -= onStart;
			onlinePanel.onDisconected -= onDisconnected;
			NGUITools.Destroy (onlinePanel.gameObject);
        }
		
		void onMenu () {
			this.setup.SetState(new MenuState());
        }

		void onDisconnected() {
			this.setup.SetState(new DisconnectedState());
		}
		void onStart () {
			this.setup.SetState(new GameState());
		}
	}

	/// <summary>
	/// Entered through Show when a game ends. Starting builds a new GameState, which hides the menu
	/// again.
	/// </summary>
	class GameEndState: State {
		SetupGameEnd gameEndPanel;

		public GameEndState() {
        }

		SetupGameEnd getPanel() {
			GameObject panelObject = NGUITools.AddChild (setup.gameObject, setup.gameEndPanelPrefab);
			setup.gameEndPanel = panelObject.GetComponent<SetupGameEnd> ();
			return setup.gameEndPanel;
		}

        public override void Init() {
			gameEndPanel = getPanel();
            gameEndPanel.onMenu += onMenu;
            gameEndPanel.onStart += onStart;

			gameEndPanel.Reset ();
			NGUITools.SetActive(gameEndPanel.gameObject, true);
			setup.overlay.Show ();
        }

        public override void Exit() {
            gameEndPanel.onMenu -= onMenu;
            gameEndPanel.onStart -= onStart;
			NGUITools.Destroy(gameEndPanel.gameObject);
		}

        void onMenu() {
            this.setup.SetState(new MenuState());
		}

		void onStart() {
			this.setup.SetState(new GameState());
        }
	}





	/// <summary>
	/// Decides the player order for an online game. The single WaitngForDiceRollsState is created
	/// together with this state, so the delegates given to the sync command and the roll callback
	/// reach the same object that later becomes current.
	/// </summary>
	class OrderRollDiceState: State {
		WaitngForDiceRollsState waitngForDiceRollsState = new WaitngForDiceRollsState();
		public OrderRollDiceState() {}

		/// <summary>
		/// Subscribes so that an invite, a menu request or a disconnect abandons the roll. It then
		/// hides the menu and submits a sync command with three callbacks: a completed vote goes on
		/// to OnlineSetupState through the waiting state, a timeout goes back to the menu, and a
		/// request to roll again builds a fresh OrderRollDiceState.
		/// </summary>
		public override void Init() {
			OnlineGameController.Get.inviteReceived += this.onMenu;
			OnlineGameController.Get.disconnected += this.onDisconnected;
			OnlineGameController.Get.onPlayerDisconnected += this.onPlayerDisconnected;
			GameStateController.Get.onMenu += this.onMenu;

			// Hide only expands the transition; the roll-order work begins in onColapse after the
			// expansion ends.
			this.setup.Hide();

            // Consenso de quem vai começar o jogo
            // ordenar as peças por valor tirado na jogada
            // Não avança, quando não consenso
			CommandDispatcher.Get.SubmitCommand(new SyncGameStateCommand(
                new DelegateCommand(() => { waitngForDiceRollsState.onVotingComplted(); }),
                new DelegateCommand(() => { Debug.LogError("onTimeOut"); this.onMenu(); }),
				new DelegateCommand(() => { Debug.LogError("onRollAgain"); waitngForDiceRollsState.onRollAgain(); })
            ));
		}

        
		/// <summary>
		/// Removes the four handlers Init added. SetState runs this when the waiting state takes
		/// over, so later invites or disconnects are no longer handled here.
		/// </summary>
		public override void Exit() {
			GameStateController.Get.onMenu -= this.onMenu;
			OnlineGameController.Get.disconnected -= this.onDisconnected;
			OnlineGameController.Get.onPlayerDisconnected -= onPlayerDisconnected;
			OnlineGameController.Get.inviteReceived -= this.onMenu;
		}

        /// <summary>
        /// Runs once the transition has expanded. It prepares the roll-order state and inserts a
        /// notification whose OrderRollCommand, when done, shows the waiting state through Show.
        /// </summary>
        public override void onColapse()
        {
            // Init consensus
            GameStateController.Get.InitRollOrder();

			// Avisa da necessida de fazer a jogada inicial
			// Inicializa o estado de comandos com ele
			// Ordenar pela pontuação da a ordem dos jogadores
			CommandDispatcher.Get.InsertCommand(new NotificationCommand(
				NotificationSystem.MessageFactory.createMsgRollDiceOrder(), 
                new OrderRollCommand(
					new DelegateCommand(() => { this.onWaitngForDiceRollsState (); })
				)
			));
        }

        /// <summary>
        /// Runs when a Show leaves this state; it resets game state without announcing a start.
        /// </summary>
        public override void onExpand()
        {
            Debug.LogWarning("GameState: RESET GAME STATE");
            GameStateController.Get.InitReset(notifyStart: false);
        }

		/// <summary>
		/// Going back to the menu also clears the commands pending in the dispatcher.
		/// </summary>
		void onMenu() {
			this.setup.Show(new MenuState());
			CommandDispatcher.Get.Clear ();
		}
		void onDisconnected() {
			this.setup.Show(new DisconnectedState());
		}
		/// <summary>
		/// memberId is carried into DisconnectedState, which passes it to the panel's
		/// HandlePlayerDisconnected.
		/// </summary>
		void onPlayerDisconnected(string memberId) {
			this.setup.Show(new DisconnectedState(memberId));
		}

		void onWaitngForDiceRollsState() {
			this.setup.Show(waitngForDiceRollsState);
		}
    }

	/// <summary>
	/// Shows the matchmaking panel while the other players roll. It is built by OrderRollDiceState
	/// and driven by that state's sync-command callbacks.
	/// </summary>
	class WaitngForDiceRollsState: State {
		public SetupMatchmaking waitingPanel;

		public WaitngForDiceRollsState() {
		}

		public override void Init() {
			waitingPanel = setup.matchmakingPanel;

			waitingPanel.onMenu += onMenu;
			// The panel's own method is subscribed, so Exit must remove it through the same panel
			// reference.
			OnlineGameController.Get.onPlayerDisconnected += waitingPanel.HandlePlayerDisconnected;
			waitingPanel.Reset(null, false, false);
			waitingPanel.Render ("MatchmakingWaitingForOthersRollLabel", true);
			NGUITools.SetActive( waitingPanel.gameObject, true );

			// Starts the remote sync command with the local player's identifier once the waiting
			// panel is active.
			RemoteController.Get.syncStateComand.OnStart( OnlineGameController.Get.playerIdentifier() );
        }

        /// <summary>
        /// Called by the sync command's completion delegate. It uses SetState rather than Show
        /// because the Show that entered this state has already brought the menu back.
        /// </summary>
        public void onVotingComplted()
        {
            setup.SetState(new OnlineSetupState());
        }
        
		public override void Exit() {
			waitingPanel.Hide ();
			waitingPanel.onMenu -= onMenu;
			OnlineGameController.Get.onPlayerDisconnected -= waitingPanel.HandlePlayerDisconnected;
		}

		/// <summary>
		/// A new OrderRollDiceState hides the menu again and builds a fresh waiting state.
		/// </summary>
		public void onRollAgain() {
			setup.SetState (new OrderRollDiceState ());
		}

        void onMenu() {
            this.setup.SetState(new MenuState());
        }
	}


	/// <summary>
	/// Reached from online setup, the dice roll or a running game. memberId stays null when built
	/// without one, as after a whole-connection drop.
	/// </summary>
	class DisconnectedState : State {
		public SetupMatchmaking panel;
		string memberId;
		
		public DisconnectedState() {
		}

		public DisconnectedState(string memberId) {
			this.memberId = memberId;
		}

		/// <summary>
		/// Clears pending commands, shows the disconnect on the matchmaking panel, then disconnects
		/// and resets chat in the same way as MenuState.
		/// </summary>
		public override void Init() {
			CommandDispatcher.Get.Clear();
			panel = setup.matchmakingPanel;

			panel.onMenu += onMenu;
			panel.HandlePlayerDisconnected(memberId);

			NGUITools.SetActive( panel.gameObject, true );
			OnlineGameController.Get.Disconnect (true);
			ChatController.Get.Reset (false);
        }

		public override void Exit() {
			panel.Hide();
			panel.onMenu -= onMenu;
        }

		/// <summary>
		/// Runs only if a Show finishes while this state is current; it then switches the playlist
		/// back to the menu and resets the game.
		/// </summary>
		public override void onExpand()
        {
            PlaylistSwitcher.Get.ChangeTo("Menu");
            Debug.LogWarning("GameState: RESET GAME STATE");
            GameStateController.Get.InitReset();
        }

        void onMenu() {
			this.setup.SetState(new MenuState());
        }
    }

    /// <summary>
    /// Active while a game runs, local or online. Init hides the menu, the game itself starts in
    /// onColapse once the transition has expanded, and onExpand resets it when a Show brings the
    /// menu back.
    /// </summary>
    class GameState: State {
        
        public GameState() {
        }

        public override void Init() {
			OnlineGameController.Get.inviteReceived += this.onMenu;
			OnlineGameController.Get.disconnected += this.onDisconnected;
			OnlineGameController.Get.onPlayerDisconnected += this.onPlayerDisconnected;
			GameStateController.Get.onMenu += this.onMenu;
			GameStateController.Get.onEndGame += this.onEndGame;

            setup.Hide();
        }

        public override void Exit() {
            GameStateController.Get.onMenu -= this.onMenu;
            OnlineGameController.Get.disconnected -= this.onDisconnected;
			OnlineGameController.Get.onPlayerDisconnected -= this.onPlayerDisconnected;
			OnlineGameController.Get.inviteReceived -= this.onMenu;
			GameStateController.Get.onEndGame -= this.onEndGame;
        }

        public override void onColapse()
        {
            GameStateController.Get.Init();
        }

        public override void onExpand()
        {
            PlaylistSwitcher.Get.ChangeTo("Menu");
            Debug.LogWarning("GameState: RESET GAME STATE");
            GameStateController.Get.InitReset();
        }

		void onMenu() {
			this.setup.Show(new MenuState());
		}

		/// <summary>
		/// The game controller handles the drop first; DisconnectedState is shown only when it
		/// calls the delegate it is given.
		/// </summary>
		void onDisconnected() {
			GameStateController.Get.onDisconected (delegate {
				this.setup.Show(new DisconnectedState());
			});
		}

		/// <summary>
		/// A single player leaving is left to the game controller, and the state does not change
		/// here.
		/// </summary>
		void onPlayerDisconnected(string memberId) {
			GameStateController.Get.onPlayerDisconnected(memberId);
		}
		void onEndGame() {
			this.setup.Show (new GameEndState ());
		}
    }
    #endregion


	#region AssetsToReview
    /// <summary>
    /// Turned off by Hide once the transition has expanded, and turned back on by Show.
    /// </summary>
    public UnityEngine.Camera menuCamera;

    // SM of transition main menu to game start tutorial
    public UIAnimatedToogle gameTransition;

	/// <summary>
	/// Written once the first local game has offered the tutorial (TutorialState).
	/// </summary>
	protected string tutorialKey = "tutorial-check";
	/// <summary>
	/// Read by Init; while true, the intro key is deleted on each Init.
	/// </summary>
	public bool resetShowIntro = true;
    #endregion
    
}
