using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's game session: the heroes and their order of play (through PlayerTurnSwitcher), the
/// current hero with the turn and action counters, the shared decks, the running task stack and
/// the war track. Once every object is awake it starts the menu, and it runs the command queue
/// every frame.
/// </summary>
public class GameStateController : MonoBehaviour
{
    public enum CharacterFilter
    {
        ALL
    }

    public static readonly int ACTIONS_IN_TURN = 2;

    public PlayerTurnSwitcher turnSwitcher;
    public InvactivityController invactivityController;
    public UIAnimatedToogle gameStartTransition;
    public UIButton menuButton;

    public UIDeck FateBadDeck;
    public UIDeck FateGoodDeck;
    public UIDeck TrailMagicDeck;
    public UIDeck TrailDiplomacyDeck;
    public UIDeck TrailCombatDeck;
    public UIDeck EventDeck;
    public UIDeck QuestMagicDeck;
    public UIDeck QuestDiplomacyDeck;
    public UIDeck QuestCombatDeck;
    public UIDeck EnemySmallDeck;
    public UIDeck EnemyMediumDeck;
    public UIDeck EnemyBigDeck;

    public bool enablePool;
    public int numberOfPlayers;
    public int questGoal = 3;
    /// <summary>
    /// Seconds a local hero may stay idle in a turn; -1 means no limit.
    /// </summary>
    public float timeLimit = -1;
    public bool remoteGame;
    public bool disableActivitesForAutoPlace;
    public int actionsInThisTurn;

    public List<Character.Type> orderedPlaingCharacters = new List<Character.Type>();
    public Stack<string> discardedGoodFateCardsByNotDadnelion = new Stack<string>();
    public TaskParentStack currentlyPlayedTask = new TaskParentStack();
    public WarTrack warTrack = new WarTrack();

    public event Action onStartGame;
    public event Action onEndGame;
    public event Action onMenu;
    public event Action<bool> onCharacterSwitch;

    public Character currentCharacter { get; private set; }
    public int turnCounter { get; private set; }
    public bool gameStarted { get; private set; }
    public bool gameOver { get; private set; }

    private bool announceStart = true;

    private static GameStateController instance;
    public static GameStateController Get { get { return instance; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning(String.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
            return;
        }
        // A new session starts with an empty command queue.
        CommandDispatcher.Get.Clear();
        turnSwitcher.onCharacterSwitch += OnCharacterSwitch;
        turnSwitcher.onGameOver += OnGameOver;
        UIEventListener.Get(menuButton.gameObject).onClick += OnMenu;
        NGUITools.SetActive(menuButton.gameObject, false);
    }

    /// <summary>
    /// Start comes after every Awake, so the menu finds all the singletons it needs.
    /// </summary>
    void Start()
    {
        if (SetupMain.Get != null)
            SetupMain.Get.Init();
    }

    void Update()
    {
        CommandDispatcher.Get.Dispatch();
    }

    void OnMenu(GameObject go)
    {
        if (onMenu != null) onMenu();
    }

    #region game life cycle

    /// <summary>
    /// Starts a game with the heroes of orderedPlaingCharacters, the first of them playing first. An
    /// online game keeps the deck order agreed before the set-up.
    /// </summary>
    public void Init()
    {
        if (remoteGame)
            turnSwitcher.Init(orderedPlaingCharacters);
        else
            ResetBoard();

        turnCounter = 0;
        gameOver = false;
        gameStarted = true;
        warTrack = new WarTrack();
        gameStartTransition.expand(subdialogMode: true);
        NGUITools.SetActive(menuButton.gameObject, true);

        if (announceStart)
            CommandDispatcher.Get.SubmitCommand(new NotificationCommand(NotificationSystem.MessageFactory.createMsgGameStart()));
        announceStart = true;
        if (onStartGame != null) onStartGame();

        StartTurn(true);
        // The set-up puts a small enemy in each region, as far as they go; online every peer draws
        // the same ones from the agreed deck order.
        CommandDispatcher.Get.InsertCommand(new RegionPlaceEnemyCommand(Card.Type.EnemySmall, Region.GetAllRegions(), null));
    }

    /// <summary>
    /// Online: the board is cleared and the decks shuffled before the order roll, so that the master
    /// can send its deck order to the others. The menu button lets a player leave the roll.
    /// </summary>
    public void InitRollOrder()
    {
        currentCharacter = null;
        ResetBoard();
        gameStartTransition.expand(subdialogMode: true);
        NGUITools.SetActive(menuButton.gameObject, true);
    }

    /// <summary>
    /// Stops the game when the board goes back to the menu, the way out of every game: its cards, the
    /// hand, the action banner and the activity feed go. The heroes keep their score for the game end screen
    /// until the next Init. Without notifyStart the next game starts unannounced.
    /// </summary>
    public void InitReset(bool notifyStart = true)
    {
        announceStart = notifyStart;
        gameStarted = false;
        gameOver = false;
        NGUITools.SetActive(menuButton.gameObject, false);
        invactivityController.StopMonitoring();
        // Leaving the roll phase keeps the roll-order vote going; leaving a game ends its time limit
        // (only the online set-up chooses one) and closes its roll without the roll's outcome.
        if (notifyStart)
        {
            CommandDispatcher.Get.Clear();
            timeLimit = -1;
            RollDiceController.Get.onDone = null;
            RollDiceController.Get.Hide(quit: true);
            DiceController.Get.onRoll = null;
            if (!DiceController.Get.IsRollDiceMode(DiceController.Mode.IDLE))
                DiceController.Get.SetRollDiceMode(DiceController.Mode.IDLE, false);
        }
        currentlyPlayedTask.Clear();
        HandController.Get.SetEnabled(false, this);
        CardViewController.Get.Hide();
        // No step is left to put away a card still on screen.
        foreach (UICardBase card in FindObjectsOfType<UICardBase>())
            card.Destroy();
        NGUITools.SetActive(HandController.Get.handPanel.gameObject, false);
        HUDController.Get.showAction(null);
        ActivityController.Get.Reset(false);
        disableActivitesForAutoPlace = true;
        Region.ResetAll();
        foreach (Location location in Location.GetAllLocations())
            location.SetIdle();
        MapSelectionInfoController.Get.Hide();
        if (currentCharacter != null)
            currentCharacter.SetHighlite(false);
        currentCharacter = null;
    }

    /// <summary>
    /// Heroes first, so the cards they hold are back in the shared decks before those are reloaded.
    /// </summary>
    private void ResetBoard()
    {
        if (!remoteGame) CommandDispatcher.Get.Clear(); // online the roll-order vote is already queued
        currentlyPlayedTask.Clear();
        discardedGoodFateCardsByNotDadnelion.Clear();
        disableActivitesForAutoPlace = true;
        turnSwitcher.Init(orderedPlaingCharacters);
        Region.ResetAll();
        foreach (Location location in Location.GetAllLocations())
            location.Reset();
        foreach (UIDeck deck in GetAllDecks())
        {
            deck.Reset();
            deck.Shuffle();
        }
    }

    /// <summary>
    /// The game ends when the round in which a hero reached the quest goal is over.
    /// </summary>
    private void OnGameOver()
    {
        invactivityController.StopMonitoring();
        CommandDispatcher.Get.SubmitCommand(new NotificationCommand(NotificationSystem.MessageFactory.createMsgGameOver(), new GameOverCommand()));
    }

    /// <summary>
    /// The winner has the most victory points, the first to reach the goal winning a tie. Scores
    /// are submitted before the per-game counters are cleared.
    /// </summary>
    public void GameOver()
    {
        HandController.Get.SetEnabled(false, this);
        List<Character> characters = new List<Character>(turnSwitcher.GetAllPlayingCharacters());
        characters.Sort((a, b) => a.victoryPoints != b.victoryPoints ? b.victoryPoints.CompareTo(a.victoryPoints) : b.gameCompletedAsFirst.CompareTo(a.gameCompletedAsFirst));
        if (characters.Count > 0 && characters[0].isInteractiveMode())
            AchievementManager.Get.AddValue(remoteGame ? AllGamesCounter.VictoryOnline : AllGamesCounter.VictoryOffline, 1);
        AchievementManager.Get.ResetGame();

        if (onEndGame != null) onEndGame();
    }

    /// <summary>
    /// The first hero to reach the goal is marked; the game then ends with the round.
    /// </summary>
    public void OnCharacterCompletedQuest(Character character)
    {
        if (gameStarted && !gameOver && character.questGoalComplete)
        {
            gameOver = true;
            character.gameCompletedAsFirst = true;
        }
    }

    /// <summary>
    /// The hero who left is dropped when its turn ends; if it is playing now, its turn ends at once.
    /// </summary>
    public void onPlayerDisconnected(string memberId)
    {
        OnlinePlayer player = OnlineGameController.Get.players.Find(p => p.playerId == memberId);
        Character character = GetCharacterByRemoteName(player != null ? player.name : memberId);
        if (character == null)
            return;

        turnSwitcher.Remove(character);
        numberOfPlayers--;
        CommandDispatcher.Get.SubmitCommand(new NotificationCommand(NotificationSystem.MessageFactory.createMsgPlayerLeft(character.remoteName)));
        if (character == currentCharacter)
            CommandDispatcher.Get.SubmitCommand(new EndTurnCommand());
    }

    /// <summary>
    /// The game stops before the caller shows the disconnection.
    /// </summary>
    public void onDisconected(Action onDone)
    {
        invactivityController.StopMonitoring();
        CommandDispatcher.Get.Clear();
        HandController.Get.SetEnabled(false, this);
        gameStarted = false;
        if (onDone != null) onDone();
    }

    #endregion

    #region turns

    private void OnCharacterSwitch(Character character, bool isNewTurn)
    {
        StartTurn(isNewTurn);
    }

    /// <summary>
    /// A turn starts with the "now plays" message; then the hand goes to the hero (a person picks the
    /// events sent to this hero meanwhile, which come next), a hero with no quest draws one and an
    /// AI hero starts its first action. A delay lasts until the hero's next turn.
    /// </summary>
    private void StartTurn(bool isNewTurn)
    {
        if (currentCharacter != null)
            currentCharacter.SetHighlite(false);
        currentCharacter = turnSwitcher.CurrentCharacter;
        Character character = currentCharacter;
        if (isNewTurn)
            turnCounter++;

        actionsInThisTurn = ACTIONS_IN_TURN;
        character.isDelayed = false;
        character.obsticlePhase = Character.ObsticlePhase.PENDING;
        character.ResetCardUseInTurn();
        character.characterActions.resetUseFlag();
        if (character.isInteractiveMode())
            character.characterActions.resetPassiveFlag();
        else
            character.characterActions.setPassiveFlag();
        character.SetHighlite(true);

        if (onCharacterSwitch != null) onCharacterSwitch(isNewTurn);

        CommandDispatcher.Get.SubmitCommand(new NotificationCommand(NotificationSystem.MessageFactory.createMsgNowPlayes()));
        CommandDispatcher.Get.SubmitCommand(new DelegateCommand(() => BeginActions(character)));
        if (!character.enqueuedCommands.Empty)
        {
            CommandDispatcher.Get.SubmitCommand(new NotificationCommand(NotificationSystem.MessageFactory.createMsgEnqueuedEvents(), character.enqueuedCommands));
            character.enqueuedCommands = new CommandsList();
        }
    }

    private void BeginActions(Character character)
    {
        disableActivitesForAutoPlace = false;
        HandController.Get.switchCharcter(character);
        HandController.Get.delayedInfo.setDelay(false);
        HandController.Get.ResetActions();
        HandController.Get.SetEnabled(character.isInteractiveMode(), this);
        HUDController.Get.renderDefault();

        if (character.isRemoteMode())
            return;
        HandController.Get.inventory.verifyQuest();

        if (character.isAIMode())
            CommandDispatcher.Get.SubmitCommand(character.getAI().getNextActionCommand());
        else if (timeLimit > 0)
            invactivityController.StartMonitoring(OnTimeLimitReached);
    }

    /// <summary>
    /// A hero idle for the whole time limit loses the rest of the turn.
    /// </summary>
    private void OnTimeLimitReached()
    {
        currentCharacter.timeLimitReachedCounter++;
        CommandDispatcher.Get.Clear();
        CommandDispatcher.Get.SubmitCommand(new NotificationCommand(NotificationSystem.MessageFactory.createMsgTimeLimitReached(), new EndTurnCommand()));
    }

    /// <summary>
    /// After each action: the next one while actions are left (an AI hero picks it at once),
    /// otherwise the obstacle phase and the end of the turn. A scripted move spends no action.
    /// </summary>
    public void actionFinished()
    {
        Character character = currentCharacter;
        if (!HandController.Get.skipConsumeAction)
            actionsInThisTurn--;
        if (character.isRemoteMode())
            return;

        if (actionsInThisTurn > 0 && character.characterActions.isAnyActionActive())
        {
            if (character.isAIMode())
                CommandDispatcher.Get.SubmitCommand(character.getAI().getNextActionCommand());
            return;
        }

        // A phase already passed by (IgnoreObsticlePhaseCommand) stays done.
        if (character.obsticlePhase != Character.ObsticlePhase.DONE)
            character.obsticlePhase = Character.ObsticlePhase.READY;
        CommandDispatcher.Get.SubmitCommand(character.isAIMode()
            ? character.getAI().getCommandOnNoMoreActionsInTurn()
            : character.obsticlePhase == Character.ObsticlePhase.DONE ? new EndTurnCommand() : new ObsticlePhaseCommand(new EndTurnCommand()));
    }

    /// <summary>
    /// Peers learn of the end of a local hero's turn, with the decks as the turn left them (its
    /// draws and discards); then the next hero plays, or the game ends with the round.
    /// </summary>
    public void endCurrentTurn()
    {
        invactivityController.StopMonitoring();
        if (remoteGame) RemoteController.Get.BroadcastMessage(new SyncGameSendDeckRemoteMessage());
        RemoteController.Get.BroadcastMessage(new TurnEndRemoteMessage());
        turnSwitcher.Next();
    }

    #endregion

    #region heroes

    public Character GetCharacterByType(Character.Type characterType)
    {
        return turnSwitcher.GetCharacterByType(characterType);
    }

    public Character GetCharacterByRemoteName(string remoteName)
    {
        return turnSwitcher.GetCharacterByRemoteName(remoteName);
    }

    /// <summary>
    /// A hero by its type name ("GERALT"); no name means the current hero.
    /// </summary>
    public Character GetCharacter(string name)
    {
        if (string.IsNullOrEmpty(name))
            return currentCharacter;
        Character.Type characterType;
        return Enum.TryParse(name, out characterType) ? GetCharacterByType(characterType) : null;
    }

    public List<Character> GetAllCharacters(CharacterFilter filter = CharacterFilter.ALL, Character except = null)
    {
        List<Character> characters = new List<Character>(turnSwitcher.GetAllPlayingCharacters());
        characters.Remove(except);
        return characters;
    }

    /// <summary>
    /// Outside a turn (no current hero) every playing hero counts as another.
    /// </summary>
    public List<Character> GetOtherCharacters(CharacterFilter filter = CharacterFilter.ALL)
    {
        return GetAllCharacters(filter, currentCharacter);
    }

    #endregion

    #region decks

    private static readonly Dictionary<Character.Type, Card.Type> developmentTypes = new Dictionary<Character.Type, Card.Type> {
        { Character.Type.GERALT, Card.Type.XPGeralt }, { Character.Type.TRISS, Card.Type.XPTriss },
        { Character.Type.YARPEN, Card.Type.XPYarpen }, { Character.Type.DANDELION, Card.Type.XPDandelion } };

    /// <summary>
    /// Each shared deck's id is the name of the card type it holds.
    /// </summary>
    private List<UIDeck> GetSharedDecks()
    {
        return new List<UIDeck> { FateBadDeck, FateGoodDeck, TrailMagicDeck, TrailDiplomacyDeck, TrailCombatDeck, EventDeck,
            QuestMagicDeck, QuestDiplomacyDeck, QuestCombatDeck, EnemySmallDeck, EnemyMediumDeck, EnemyBigDeck };
    }

    /// <summary>
    /// The shared decks and the heroes' development decks.
    /// </summary>
    private List<UIDeck> GetAllDecks()
    {
        List<UIDeck> decks = GetSharedDecks();
        foreach (Character character in turnSwitcher.characters)
            decks.Add(character.XPDeck);
        return decks;
    }

    /// <summary>
    /// The shared deck a card type goes back to; development cards go to their hero's deck.
    /// </summary>
    public UIDeck GetDeck(Card.Type type)
    {
        if (Card.isXP(type))
        {
            foreach (KeyValuePair<Character.Type, Card.Type> pair in developmentTypes)
                if ((type & pair.Value) == pair.Value)
                    return GetCharacterDevelopmentDeck(pair.Key);
        }
        foreach (UIDeck deck in GetSharedDecks())
        {
            Card.Type deckType = (Card.Type)Enum.Parse(typeof(Card.Type), deck.id);
            if ((type & deckType) == deckType)
                return deck;
        }
        Debug.LogError("GetDeck: no deck for type " + type);
        return null;
    }

    public UIDeck GetDeck(string deckId)
    {
        return GetSharedDecks().Find(deck => deck.id == deckId);
    }

    public UIDeck GetQuestDeck(QuestType questType)
    {
        switch (questType)
        {
            case QuestType.MAGIC:
                return QuestMagicDeck;
            case QuestType.DIPLOMACY:
                return QuestDiplomacyDeck;
            case QuestType.COMBAT:
                return QuestCombatDeck;
        }
        return null;
    }

    public UIDeck GetCharacterDevelopmentDeck(Character.Type characterType)
    {
        return GetCharacterByType(characterType).XPDeck;
    }

    /// <summary>
    /// Looks through every deck of the game: shared, development, the heroes' hands and the enemies
    /// on the map.
    /// </summary>
    public Card FindCardById(string cardId)
    {
        List<UIDeck> decks = GetAllDecks();
        foreach (Character character in turnSwitcher.characters)
            decks.AddRange(new UIDeck[] { character.inventoryXP, character.inventoryTrail, character.inventoryFate, character.inventoryQuset });
        foreach (Region region in Region.GetAllRegions())
            decks.Add(region.enemies.enemyDeck);

        foreach (UIDeck deck in decks)
        {
            Card card = deck.GetModel().FindById(cardId);
            if (card != null)
                return card;
        }
        return null;
    }

    /// <summary>
    /// Enemies on the map; param may name an enemy size ("EnemySmall").
    /// </summary>
    public int GetEnemyCount(object param)
    {
        Card.Type type;
        if (!(param is string) || !Enum.TryParse((string)param, out type))
            type = Card.Type.Enemy;
        int count = 0;
        foreach (Region region in Region.GetAllRegions())
        {
            if (type == Card.Type.EnemySmall)
                count += region.enemies.info.smallCnt;
            else if (type == Card.Type.EnemyMedium)
                count += region.enemies.info.mediumCnt;
            else if (type == Card.Type.EnemyBig)
                count += region.enemies.info.bigCnt;
            else
                count += region.EnemyCount;
        }
        return count;
    }

    #endregion
}
