using System;
using System.Collections.Generic;

/// <summary>
/// One card of the game: its kind, face, the deck that holds it and the view that shows it. Cards
/// leave a deck only by being bound to another deck, killed back into one or removed.
/// </summary>
public class Card : TaskPanert
{
    /// <summary>
    /// A sub-type holds all the bits of its group, so (type &amp; group) == group tests membership;
    /// Unknown and NONE (0) match every card.
    /// </summary>
    [Flags]
    public enum Type
    {
        Unknown = 0,
        NONE = 0,
        Fate = 1 << 0,
        FateGood = Fate | 1 << 1,
        FateBad = Fate | 1 << 2,
        Trail = 1 << 3,
        Investigation = 1 << 4,
        Trap = 1 << 5,
        TrailCombat = Trail | 1 << 6,
        TrailMagic = Trail | 1 << 7,
        TrailDiplomacy = Trail | 1 << 8,
        TrailCombatInvestigation = TrailCombat | Investigation,
        TrailCombatTrap = TrailCombat | Trap,
        TrailMagicInvestigation = TrailMagic | Investigation,
        TrailMagicTrap = TrailMagic | Trap,
        TrailMagicInvestigationAenSeidhe = TrailMagicInvestigation | 1 << 9,
        TrailMagicInvestigationLodgeOfSorceresses = TrailMagicInvestigation | 1 << 10,
        TrailMagicInvestigationNilfgaard = TrailMagicInvestigation | 1 << 11,
        TrailDiplomacyInvestigation = TrailDiplomacy | Investigation,
        TrailDiplomacyTrap = TrailDiplomacy | Trap,
        TrailDiplomacyInvestigationValuableInformation = TrailDiplomacyInvestigation | 1 << 12,
        XP = 1 << 13,
        XPGeralt = XP | 1 << 14,
        XPTriss = XP | 1 << 15,
        XPYarpen = XP | 1 << 16,
        XPDandelion = XP | 1 << 17,
        Friend = 1 << 18,
        XPGeraltSign = XPGeralt | 1 << 19,
        XPGeraltPotion = XPGeralt | 1 << 20,
        XPGeraltMedallion = XPGeralt | 1 << 21,
        XPTrissSpell = XPTriss | 1 << 19,
        XPTrissMagicalObject = XPTriss | 1 << 20,
        XPYarpenArmor = XPYarpen | 1 << 19,
        XPYarpenTeam = XPYarpen | 1 << 20,
        XPDandelionSkill = XPDandelion | 1 << 19,
        XPDandelionFriend = XPDandelion | Friend,
        Enemy = 1 << 22,
        EnemySmall = Enemy | 1 << 23,
        EnemyMedium = Enemy | 1 << 24,
        EnemyBig = Enemy | 1 << 25,
        Event = 1 << 26,
        Quest = 1 << 27,
        QuestMagic = Quest | 1 << 28,
        QuestDiplomacy = Quest | 1 << 29,
        QuestCombat = Quest | 1 << 30
    }

    public Card.Type type;
    public CardDesctiption description;
    public AiMeta aiMeta;
    public bool isAIMeta;
    public List<TaskDispatcher.Trigger> triggers = new List<TaskDispatcher.Trigger>();

    public event Action<Card> onActiveChanged;

    public UICardBase view { get; private set; }
    public Deck parentDeck { get; private set; }
    public Deck lastParentDeck { get; private set; }
    public bool IsBindToInventory { get; set; }

    public override Card getParentCard()
    {
        return this;
    }

    /// <summary>
    /// The listeners hear only real changes.
    /// </summary>
    public override bool IsActive
    {
        get { return base.IsActive; }
        set
        {
            if (base.IsActive == value)
                return;
            base.IsActive = value;
            if (onActiveChanged != null)
                onActiveChanged(this);
        }
    }

    /// <summary>
    /// The card sits in a hero's inventory: its deck has an owner.
    /// </summary>
    public bool IsInventory
    {
        get { return parentDeck != null && GetOwner(parentDeck) != null; }
    }

    public void Bind(UICardBase view)
    {
        this.view = view;
    }

    /// <summary>
    /// Moves the card on top of deck unless it is there already. In a hero's deck its triggers are
    /// bound to that hero unless bindTriggers is false.
    /// </summary>
    public void Bind(Deck deck, bool bindTriggers = true)
    {
        if (parentDeck != deck)
            deck.AddTop(this);
        Character owner = GetOwner(deck);
        if (owner != null && bindTriggers)
        {
            IsBindToInventory = true;
            BindTriggers(owner);
        }
    }

    protected virtual void BindTriggers(Character owner)
    {
        owner.cardDispatcher.Bind(this, triggers);
    }

    internal static Character GetOwner(Deck deck)
    {
        return deck.getView() != null ? deck.getView().owner : null;
    }

    /// <summary>
    /// Called by the deck the card enters.
    /// </summary>
    internal void Attach(Deck deck)
    {
        parentDeck = deck;
        lastParentDeck = deck;
    }

    /// <summary>
    /// Called by the deck the card leaves; a hero's triggers for it are unbound.
    /// </summary>
    internal void Detach(Deck deck)
    {
        if (parentDeck != deck)
            return;
        parentDeck = null;
        IsBindToInventory = false;
        Character owner = GetOwner(deck);
        if (owner != null)
            owner.UnBindCard(this);
    }

    public bool isViewBinded()
    {
        return view != null;
    }

    public bool isDeckBinded()
    {
        return parentDeck != null;
    }

    /// <summary>
    /// The view, made by the deck that holds or last held the card when there is none yet.
    /// </summary>
    public UICardBase Instatiate()
    {
        if (!isViewBinded())
            (parentDeck ?? lastParentDeck).getView().InstantiateCard(this);
        return view;
    }

    /// <summary>
    /// A copy of the same kind that keeps the decks but not the view or the listeners.
    /// </summary>
    internal void ReleaseListeners()
    {
        onActiveChanged = null;
    }

    public Card Clone()
    {
        Card card = (Card)MemberwiseClone();
        card.view = null;
        card.ReleaseListeners();
        card.onChargeChanged = null;
        card.onStateChanged = null;
        return card;
    }

    public void Charge(bool removeCharge, bool showFx)
    {
        base.Charge(removeCharge);
        if (showFx && isViewBinded())
            view.SetHighlite(true);
    }

    /// <summary>
    /// Back to the state it had when loaded, with the listeners told about the active state.
    /// </summary>
    public override void Reset()
    {
        bool wasActive = IsActive;
        base.Reset();
        IsBindToInventory = false;
        if (wasActive != IsActive && onActiveChanged != null)
            onActiveChanged(this);
    }

    public bool isType(Card.Type filter)
    {
        return isType(type, filter);
    }

    public bool isNotType(Card.Type filter)
    {
        return !isType(type, filter);
    }

    public static bool isType(Card.Type type, Card.Type group)
    {
        return (type & group) == group;
    }

    public bool isQuest() { return isQuest(type); }
    public static bool isQuest(Card.Type type) { return isType(type, Type.Quest); }
    public bool isEnemy() { return isEnemy(type); }
    public static bool isEnemy(Card.Type type) { return isType(type, Type.Enemy); }
    public bool isXP() { return isXP(type); }
    public static bool isXP(Card.Type type) { return isType(type, Type.XP); }
    public bool isYarpenTeam() { return isYarpenTeam(type); }
    public static bool isYarpenTeam(Card.Type type) { return isType(type, Type.XPYarpenTeam); }
    public bool isEvent() { return isType(Type.Event); }
    public bool isTrap() { return isType(Type.Trap); }
}
