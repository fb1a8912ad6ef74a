/*
 * Models one hero on the board: score counters, per-game rule flags set by cards, player-mode bits
 * and four inventory decks. Gold, completed quests and victory points clamp at zero and raise
 * events whose bool says whether the value rose. While the component is enabled, the lead model's
 * evidence and lead events are re-raised through this object's own events. Awake records the
 * starting location and gold. Reset returns every inventory card to the shared decks, restores
 * that starting state and calls Start again to place the figurine. BindCard and UnBindCard keep
 * the card dispatcher and the support-quest subscription in step with the inventory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class Character : MonoBehaviour
{
	/// <summary>
	/// Each hero is a distinct bit, so one value can hold a set of heroes; ALL is 1|2|4|8 = 15.
	/// </summary>
	public enum Type 
	{
		NONE 	= 0,
		GERALT 	= 1 << 0,
		TRISS 	= 1 << 1,
		YARPEN 	= 1 << 2,
		DANDELION=1<<3,
		ALL = GERALT | TRISS | YARPEN | DANDELION
	}
	
	/// <summary>
	/// These bits are tested by the is...Mode methods below. Passive is Remote|AI = 6, the mask
	/// isInteractiveMode checks, so any mode without those bits counts as interactive, including
	/// Unknown or Disabled alone.
	/// </summary>
	[Flags]
	public enum PlayerMode 
	{
		Unknown 		= 0,
		Local 			= 1 << 0,
		Remote			= 1 << 1,
		AI				= 1 << 2,
		Disabled		= 1 << 3,
		Auto			= 1 << 4,
		Interactive		= Local,
		Passive			= Remote | AI
	}

	public UIAnimatedToogle characterInfoPanel;

	public GameObject figurine;
	public Color color;
	public string backgroundSprite;
	public bool gameCompletedAsFirst;
	
	public Location location;
	
	private int _completedQuests;
	private int _victoryPoints;
	private bool _isInBattle;
	public abstract Type characterType {
		get;
	}
	private Location initLocation;

	public int initGold;
	private int _battleEngaded;
	private int _battleWon;
	private bool _isDelayed;
	private int _gold;
	
	public enum ObsticlePhase {
		PENDING		= 0,
		READY		= 1,
		INPROGESS	= 2,
		DONE		= 3
	}
	public ObsticlePhase obsticlePhase;
	public bool ignoreEnemy;
	public bool ignoreFate;
	public bool ignoreBadFateOnAction;
	public PlayerMode playerMode;
	public abstract DiceController.Mode DiceMode {	get;	}

	public string remoteName;
	public bool disconnected;
	public CommandsList enqueuedCommands = new CommandsList();
	/// <summary>
	/// -1 means no turn order has been assigned; Reset sets it back to -1.
	/// </summary>
	private int _orderIndex = -1;

    /// <summary>
    /// Ids of the cards used this turn. Duplicates are kept because RegisterCardUseInTurn adds
    /// without checking. Only ResetCardUseInTurn empties the list; Reset leaves it as it is.
    /// </summary>
    private List<string> usedInTurnCardIds = new List<string>();
	public Card.Type lastEnemySlained;
	public QuestType questType;


	public UIDeck inventoryXP;
	public UIDeck inventoryTrail;
	public UIDeck inventoryFate;
	public UIDeck inventoryQuset;

	public UIDeck XPDeck;
	public LeadModel lead;

    /// <summary>
    /// Reset replaces this with a new dispatcher. UnBindSupport removes a support quest from this
    /// dispatcher and from every other character's dispatcher.
    /// </summary>
    public TaskDispatcher cardDispatcher = new TaskDispatcher();
    public PreventWound preventWound = new PreventWound(false, 0, 0, false);
	
	public CharacterActions characterActions;

    public abstract string SpecialActionLabelKey {get;}
    public abstract string SpecialActionIconName {get;}
    public abstract bool isSpecialActionPossible {get;}
    public abstract CharacterAI getAI();
    public abstract Command getSpecialCommand(Command next = null);

    public abstract string avatarNameKey { get; }
    public abstract string avatarIcon { get; }
    /// <summary>
    /// Looked up again from avatarNameKey on each read, so it follows the current language.
    /// </summary>
    public string avatarName { get { return DynamicLocalization.instance.Get(avatarNameKey); } }

    public abstract QuestType[] getAllowedQuestTypes();

    /// <summary>
    /// getBattleDiceBlockCommand sets this to the hero's DiceMode, and any set of isInBattle to
    /// false puts it back to IDLE.
    /// </summary>
    public DiceController.Mode blockedDice;
    public abstract DiceSidesSet getCharacterDiceSuccess();

    
    public string drawCardTypeBlock;
    public string lastDeckTypeDrawed;
    public Card.Type lastDiscardedCardType;
    
    public bool isGoodFateCardBlock;
    public bool isBreakMoveAction;
    public bool isBreakRestAction;
    public bool isBreakSpecialAction;



    /// <summary>
    /// Each counter event passes true when the value went up and false when it went down. A set
    /// that leaves the value unchanged raises nothing.
    /// </summary>
    public event Action<bool> onCompletedQuestChanged;
    public event Action<bool> onVictoryPointsChanged;
    public event Action<bool> onGoldChanged;
    
    public event Action<bool> onCombatLeadChanged;
    public event Action<bool> onMagicLeadChanged;
    public event Action<bool> onDiplomacyLeadChanged;
    public event Action<bool> onCombatEvidenceChanged;
    public event Action<bool> onMagicEvidenceChanged;
    public event Action<bool> onDiplomacyEvidenceChanged;

    public bool isInBattle
    {
        get { return _isInBattle; }
        set 
        { 
            _isInBattle = value;
            // Any set to false clears the dice block, even when the hero was already out of
            // battle.
            if (!value)
            {
                blockedDice = DiceController.Mode.IDLE;
            }
        }
    }

    public int gold
    {
        get { return _gold; }
        set
        {
            // Negative results clamp to 0. For example, gold 2 set to -1 becomes 0 and
            // onGoldChanged fires with false.
            int newValue = Mathf.Max(0, value);
            if (_gold != newValue)
            {
                bool isAdd = newValue > _gold;
                _gold = newValue;
                if (onGoldChanged != null) onGoldChanged(isAdd);
            }
        }
    }

    public int completedQuests
    {
        get { return _completedQuests; }
        set
        {
            int newValue = Mathf.Max(0, value);
            if (_completedQuests != newValue)
            {
                bool isAdd = newValue > _completedQuests;
                _completedQuests = newValue;
                if (onCompletedQuestChanged != null) onCompletedQuestChanged(isAdd);
                // Unlike the other counters, every change also notifies GameStateController, after
                // the listeners run, for decreases as well as increases. So Reset dropping a
                // positive count to 0 notifies it too.
                GameStateController.Get.OnCharacterCompletedQuest(this);
            }
        }
    }

    private bool _isMainQuestCompleted;
    private bool _isSideQuestCompleted;
    private bool _isSupportQuestCompleted;
    private bool _isBeforeMainQuestCompleted;

    public int timeLimitReachedCounter	{ get; set; }

    public bool questGoalComplete
	{
        // The goal is read on each call, so a changed goal applies at once.
        get { return completedQuests >= GameStateController.Get.questGoal; }
	}
	
	public bool isDelayed
	{
		get { return _isDelayed; }
		set { _isDelayed = value; }
	}
	
	public int victoryPoints
	{
		get { return _victoryPoints; }
        set
        {
            int newValue = Mathf.Max(0, value);
            if (_victoryPoints != newValue)
            {
                bool isAdd = newValue > _victoryPoints;
                _victoryPoints = newValue;
                if (onVictoryPointsChanged != null) onVictoryPointsChanged(isAdd);
            }
        }
	}
	
	public int battleWon
	{
        get { return _battleWon; }
		set { _battleWon = value; }
	}
	
	public int battleEngaded
	{
		get { return _battleEngaded; }
		set { _battleEngaded =  value; }
	}

	public int orderIndex
	{
		get { return _orderIndex; }
        set
        {
            _orderIndex = value;
        }
	}

	/// <summary>
	/// Per-game rule switches. Reset clears all of them, but only after the character has started.
	/// </summary>
	public bool monitorSetbaks	{ get; set; }

	public bool discardAllSetbaks	{ get; set; }
	public bool drawInvestigationForEachDiscardedSetback { get; set; }
	public bool resolveAllDrawn	{ get; set; }
	public bool ignoreBeforeRoll	{ get; set; }
	public bool isSupportMatchByRegion	{ get; set; }

	public int drawAdditionalQuest	{ get; set; }
	public int drawAdditionalInvestigation	{ get; set; }
	public int additionalCharge	{ get; set; }

    public UIDeck GetDeck(Card card)
	{
        return GetDeck(card.type);
	}
    public bool IsCardUsedInTurn(Card card)
    {
        // Matches by id, so two card objects with the same id count as one use.
        return usedInTurnCardIds.Exists(id => id == card.id);
    }

    public void RegisterCardUseInTurn(Card card)
    {
        usedInTurnCardIds.Add(card.id);
    }

    public void ResetCardUseInTurn()
    {
        usedInTurnCardIds.Clear();
    }

	/// <summary>
	/// The tests run in this order, so a type that passes several of them goes to the first match:
	/// quest, then fate, then trail, then experience. Any other type logs an error and returns
	/// null.
	/// </summary>
	public virtual UIDeck GetDeck(Card.Type type)
	{
		if (Card.isQuest(type))
            return inventoryQuset;

		if (Card.isType(type, Card.Type.Fate)) 
            return inventoryFate;

        if (Card.isType(type, Card.Type.Trail))
            return inventoryTrail;
        
		if (Card.isXP(type)) 
            return inventoryXP;

		Debug.LogError ("GetDeck @ inventory: Unknown type " + type);
		return null;
	}
	public bool isBeforeMainQuestCompleted
	{
		get { return _isBeforeMainQuestCompleted; }
		set { 
			_isBeforeMainQuestCompleted = value;
		}
	}
	
	public bool isMainQuestCompleted
	{
		get { return _isMainQuestCompleted; }
		set { 
			_isMainQuestCompleted = value;
		}
	}

	public bool isSideQuestCompleted
	{
		get { return _isSideQuestCompleted; }
		set { 
			_isSideQuestCompleted = value;
		}
	}

	public bool isSupportQuestCompleted
	{
		get { return _isSupportQuestCompleted; }
		set { 
			_isSupportQuestCompleted = value;
		}
	}

	/// <summary>
	/// Parses the name into a Card.Type and counts through the typed overload.
	/// </summary>
	public int GetCardCount(string param)
	{
		return GetCardCount(EnumUtils.Parse<Card.Type>(param).Value);
	}

	/// <summary>
	/// Looks only at the top card of the quest inventory. With no filter, the result is the
	/// completed side quests plus 1 if the support quest is DONE; a known filter counts just that
	/// part, and any other text gives 0. For example, two side quests done and the support quest
	/// DONE give 3 unfiltered.
	/// </summary>
	public int GetQuestCount(string param = null) {
		int result = 0;
		Quest q = inventoryQuset.GetModel().GetTop() as Quest;
		if (string.IsNullOrEmpty(param) || param == "COMPLETE_SIDEQUEST") result += q.CountCompletedSideQuests();
		if (string.IsNullOrEmpty(param) || param == "COMPLETE_SUPPORTQUEST") {
			if (q.supportQuest.state == TaskPanert.State.DONE) {
				result++;
			}
		}
		
		return result;
	}

    public int GetCardCount(Card.Type card_type)
	{
        UIDeck inventoryDeck = GetDeck(card_type);

		// Counts only the cards whose own isType matches, so a deck that holds several types
		// reports just the requested one.
		List<Card> filtered = inventoryDeck.GetModel().FindAll( item => item.isType(card_type));
		
		return filtered.Count;
	}

    /// <summary>
    /// Saves the inspector's starting location and gold for Reset. It also finds a child named
    /// Highlight under the figurine; if there is none, highlite stays null and SetHighlite does
    /// nothing.
    /// </summary>
    private void Awake()
	{
		initLocation = location;
        _gold = initGold;
        highlite = figurine.transform.Find("Highlight");
	}
	
	/// <summary>
	/// Figurine visibility and the lead reset happen on every call. Everything after the started
	/// check runs only once Start has run, so a Reset before the first Start changes nothing else.
	/// </summary>
	public virtual void Reset()
	{
        NGUITools.SetActive(figurine, !isDisabledMode());

		lead.Reset(true);
		
		if (!started) return;

        isBreakMoveAction = false;
        isBreakRestAction = false;
        isBreakSpecialAction = false;
        
        isGoodFateCardBlock = false;

		isBeforeMainQuestCompleted = false;
		isMainQuestCompleted = false;
		isSideQuestCompleted = false;
		isSupportQuestCompleted = false;
		isSupportMatchByRegion = false;

		ignoreBeforeRoll = false;
		resolveAllDrawn = false;

		discardAllSetbaks = false;
		drawInvestigationForEachDiscardedSetback = false;
		monitorSetbaks = false;
		drawAdditionalQuest = 0;
		drawAdditionalInvestigation = 0;
		additionalCharge = 0;
		disconnected = false;

        lastDiscardedCardType = Card.Type.Unknown;
        drawCardTypeBlock = string.Empty;
        lastDeckTypeDrawed = string.Empty;

		orderIndex = -1;
		
		gameCompletedAsFirst = false;

		timeLimitReachedCounter = 0;
		// Goes through the setter, so listeners and GameStateController hear about the drop if the
		// count was positive.
		completedQuests = 0;
		victoryPoints = 0;
		battleWon = 0;
		battleEngaded = 0;
		isDelayed = false;
		obsticlePhase = ObsticlePhase.PENDING;
		ignoreEnemy = false;
		ignoreFate = false;
		ignoreBadFateOnAction = false;
		
		isInBattle = false;

        preventWound = new PreventWound(false, 0, 0, false);
		
		cardDispatcher = new TaskDispatcher();
		// The constructor flag is true only for the YARPEN type.
		characterActions = new CharacterActions(characterType == Character.Type.YARPEN);
		
		// Frees this hero's move slot in its current location before location is set back to the
		// starting one.
		if (location != null)
		{
			location.ResetMoveSlotForCharacter(this);
		}

		location = initLocation;
		// Written to the field directly, so onGoldChanged does not fire for the gold restore,
		// unlike the victory point and quest counters above.
		_gold = initGold;
		enqueuedCommands.Clear();

		ResetDeck(inventoryXP);
		ResetDeck(inventoryTrail);
		ResetDeck(inventoryFate);
		ResetDeck(inventoryQuset);

		getAI().Reset();

		// Places the figurine at the starting location again; Start also sets started.
		Start();
	}
	
	/// <summary>
	/// A view without a deck model is left untouched, not even reset. The card list is copied
	/// before the loop so that iterating does not depend on the deck's own list while cards are
	/// unbound and killed.
	/// </summary>
	protected void ResetDeck(UIDeck uideck)
	{
        Deck deck = uideck.GetModel();
        if (deck == null)
        {
            return;
        }
        List<Card> cards = new List<Card>(deck.GetAll());
        foreach (Card c in cards)
		{
            // Unbinding comes first, which removes the card's dispatcher entries and, for a quest,
            // its side and support quest bindings on every character.
            this.UnBindCard(c);

            UIDeck back = GameStateController.Get.GetDeck(c.type);
            back.KillCard(c);
		}
		
		uideck.Reset();
	}

	private bool started;
	/// <summary>
	/// Unity calls this once, and Reset calls it again. A disabled hero is not placed in a
	/// location, but started is still set.
	/// </summary>
	private void Start()
	{
        if (!isDisabledMode())
        {
            location.PlaceCharacterInLocation(this);
        }
        started = true;
	}

    /// <summary>
    /// These six relays re-raise the lead model's events on this character, so listeners subscribe
    /// here instead of to lead.
    /// </summary>
    private void OnCombatEvidenceChanged(bool isAdd)
    {
        if (onCombatEvidenceChanged != null) onCombatEvidenceChanged(isAdd);
    }
    
    private void OnMagicEvidenceChanged(bool isAdd)
    {
        if (onMagicEvidenceChanged != null) onMagicEvidenceChanged(isAdd);
    }
    
    private void OnDiplomacyEvidenceChanged(bool isAdd)
    {
        if (onDiplomacyEvidenceChanged != null) onDiplomacyEvidenceChanged(isAdd);
    }

    private void OnCombatLeadChanged(bool isAdd)
    {
        if (onCombatLeadChanged != null) onCombatLeadChanged(isAdd);
    }
    
    private void OnMagicLeadChanged(bool isAdd)
    {
        if (onMagicLeadChanged != null) onMagicLeadChanged(isAdd);
    }
    
    private void OnDiplomacyLeadChanged(bool isAdd)
    {
        if (onDiplomacyLeadChanged != null) onDiplomacyLeadChanged(isAdd);
    }

    /// <summary>
    /// Subclasses that override OnEnable or OnDisable need to call base so that subscribing and
    /// unsubscribing stay paired.
    /// </summary>
    protected virtual void OnEnable()
    {
        lead.onCombatEvidenceChanged += OnCombatEvidenceChanged;
        lead.onMagicEvidenceChanged += OnMagicEvidenceChanged;
        lead.onDiplomacyEvidenceChanged += OnDiplomacyEvidenceChanged;
        lead.onCombatLeadChanged += OnCombatLeadChanged;
        lead.onMagicLeadChanged += OnMagicLeadChanged;
        lead.onDiplomacyLeadChanged += OnDiplomacyLeadChanged;
    }
    
    protected virtual void OnDisable()
    {
        lead.onCombatEvidenceChanged -= OnCombatEvidenceChanged;
        lead.onMagicEvidenceChanged -= OnMagicEvidenceChanged;
        lead.onDiplomacyEvidenceChanged -= OnDiplomacyEvidenceChanged;
        lead.onCombatLeadChanged -= OnCombatLeadChanged;
        lead.onMagicLeadChanged -= OnMagicLeadChanged;
        lead.onDiplomacyLeadChanged -= OnDiplomacyLeadChanged;
    }

	public bool isInteractiveMode()
	{
		return (playerMode & PlayerMode.Passive) == 0;
	}

    /// <summary>
    /// The before-main-quest flag is not counted.
    /// </summary>
    public bool anyQuestCompleted() {
        return isMainQuestCompleted || isSupportQuestCompleted || isSideQuestCompleted;
    }

	public bool isRemoteMode()
	{
		return (playerMode & PlayerMode.Remote) != 0;
	}
	
	public bool isAIMode()
	{
		return (playerMode & PlayerMode.AI) != 0;
	}
	
	public bool isAutoMode()
	{
		return (playerMode & PlayerMode.Auto) != 0;
	}
	
	public bool isDisabledMode()
	{
		return (playerMode & PlayerMode.Disabled) != 0;
	}
	
    private Transform highlite;
    public void SetHighlite(bool isActive)
    {
        if (highlite != null)
           NGUITools.SetActive(highlite.gameObject, isActive);
    }
// support activity

    public Action<bool> onSupportActiveChange;
    /// <summary>
    /// Passes the quest's IsActive as it is when the event fires.
    /// </summary>
    private void OnSupportActivityChange(SideQuest supportQuest)
    {
        if (onSupportActiveChange != null) onSupportActiveChange(supportQuest.IsActive);
    }
    
    public bool isSupportActive()
    {
        if (supportQuest == null) return false;
        return supportQuest.IsActive;
    }
    
    private SideQuest supportQuest;

    public event Action onSupportQuestChanged;
// cards

    public Action<Card> onBindCard;

    /// <summary>
    /// If the target inventory already holds a card with this id, nothing happens: no rebind and no
    /// onBindCard. For a quest, its support quest replaces the tracked one and gets the activity
    /// handler; a handler on an earlier support quest is removed only through UnBindSupport.
    /// </summary>
    public void BindCard(Card card)
    {
        UIDeck inventoryDeck = GetDeck(card);
        if (inventoryDeck.GetModel().FindById(card.id) == null)
        {
            card.Bind(inventoryDeck.GetModel());
            if (onBindCard != null) onBindCard(card);

            if (card.isQuest())
            {
                supportQuest = (card as Quest).supportQuest;
                supportQuest.onActiveChanged += OnSupportActivityChange;
                if (onSupportQuestChanged != null) onSupportQuestChanged();
            }
        }
    }

    /// <summary>
    /// The tracked quest is cleared only if it is this same object, but onSupportQuestChanged fires
    /// either way.
    /// </summary>
    public void UnBindSupport(SupportQuest supportQuest)
    {
        cardDispatcher.UnBind(supportQuest);
        supportQuest.onActiveChanged -= OnSupportActivityChange;
        if (this.supportQuest == supportQuest) this.supportQuest = null;
        
        var characters = GameStateController.Get.GetOtherCharacters(GameStateController.CharacterFilter.ALL);
        foreach (var character in characters)
        {
            character.cardDispatcher.UnBind(supportQuest);
        }

        if (onSupportQuestChanged != null) onSupportQuestChanged();
    }
    
    /// <summary>
    /// For a quest, its side quests and support quest are unbound as well. The card itself stays in
    /// its deck.
    /// </summary>
    public void UnBindCard(Card card)
    {
        this.cardDispatcher.UnBind(card);
        if (card.isQuest())
        {
            var quest = card as Quest;
            foreach(var side in quest.sideQuests) this.cardDispatcher.UnBind(side);
            UnBindSupport(quest.supportQuest);
        }
    }

	/// <summary>
	/// blockedDice is recorded when the command is built, not when it runs. The returned command
	/// carries the notification and then next.
	/// </summary>
	public virtual Command getBattleDiceBlockCommand(Command next = null)
    {
        blockedDice = this.DiceMode;
		return new NotificationCommand(NotificationSystem.MessageFactory.createMsgDiceBlocked(blockedDice), next);
	}
}
