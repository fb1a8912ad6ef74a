/*
 * Routes each bound card to the Fate, XP, Investigation or Quest pile by card type, plays a sound,
 * and keeps a running count of chargeable cards. Start fills the type-to-pile map, so GetPile
 * returns null for every type until Start has run. init binds the current character's decks and
 * recounts the chargeable cards. Unbinding broadcasts the character's state to remote peers, and
 * SetEnable decides which piles accept input from the dice, action and AI state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
	public InventoryPile Fate;
	public InventoryPile XP;
	public InventoryPile Investigation;
	public InventoryQuest Quest;

	/// <summary>
	/// Several card types share one pile, and any type missing from this map gives a null pile in
	/// GetPile.
	/// </summary>
	private Dictionary<Card.Type, InventoryPile> inventoryPileDictionary = new Dictionary<Card.Type, InventoryPile>();

    void Start()
    {
        initDictionary();
    }

    public void init()
	{
		Character ch = HandController.Get.currentCharacter;
		BindInventoryDecks(ch);
		CountCharchableCards(ch);
	}
    public void verifyQuest()
    {
        Character ch = GameStateController.Get.currentCharacter;
		// A draw is submitted only when the quest pile is empty, the character is not in remote
		// mode and its quest goal is not complete; an UNKNOWN quest type first asks the player for
		// a type and wraps the same draw command.
		if (ch.inventoryQuset.GetCount() == 0 && !ch.isRemoteMode() && !ch.questGoalComplete)
		{
			if (ch.questType == QuestType.UNKNOWN)
				CommandDispatcher.Get.SubmitCommand(
					new ChooseQuestTypeCommand(
						new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.QuestDraw, new DrawQuestCommand(null), false)
					)
				);
			else
				CommandDispatcher.Get.SubmitCommand(new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.QuestDraw, new DrawQuestCommand(null), false));
		}
    }

	private void BindInventoryDecks(Character ch)
	{
		// Sets BindCard as the character's onBindCard callback, replacing any earlier one, so the
		// character's card bindings reach this inventory.
		ch.onBindCard = BindCard;
		Fate.BindDeck(ch.inventoryFate);
		XP.BindDeck(ch.inventoryXP);
		Investigation.BindDeck(ch.inventoryTrail);
		Quest.BindDeck(ch.inventoryQuset);
	}

	private void initDictionary()
	{
		inventoryPileDictionary[Card.Type.FateBad] = Fate;
		inventoryPileDictionary[Card.Type.FateGood] = Fate;

		inventoryPileDictionary[Card.Type.TrailCombatInvestigation] = Investigation;
		inventoryPileDictionary[Card.Type.TrailCombatTrap] = Investigation;
		inventoryPileDictionary[Card.Type.TrailDiplomacyInvestigationValuableInformation] = Investigation;
		inventoryPileDictionary[Card.Type.TrailDiplomacyInvestigation] = Investigation;
		inventoryPileDictionary[Card.Type.TrailDiplomacyTrap] = Investigation;
		inventoryPileDictionary[Card.Type.TrailMagicInvestigationLodgeOfSorceresses] = Investigation;
		inventoryPileDictionary[Card.Type.TrailMagicInvestigationNilfgaard] = Investigation;
		inventoryPileDictionary[Card.Type.TrailMagicInvestigationAenSeidhe] = Investigation;
		inventoryPileDictionary[Card.Type.TrailMagicInvestigation] = Investigation;
		inventoryPileDictionary[Card.Type.TrailMagicTrap] = Investigation;
		inventoryPileDictionary[Card.Type.Trail] = Investigation;
		inventoryPileDictionary[Card.Type.Investigation] = Investigation;

		inventoryPileDictionary[Card.Type.XP] = XP;
		inventoryPileDictionary[Card.Type.XPYarpenArmor] = XP;
		inventoryPileDictionary[Card.Type.XPYarpenArmor] = XP;
		inventoryPileDictionary[Card.Type.XPYarpenArmor] = XP;
		inventoryPileDictionary[Card.Type.XPTrissSpell] = XP;
		inventoryPileDictionary[Card.Type.XPTrissMagicalObject] = XP;
		inventoryPileDictionary[Card.Type.XPGeraltSign] = XP;
		inventoryPileDictionary[Card.Type.XPGeraltPotion] = XP;
		inventoryPileDictionary[Card.Type.XPGeraltMedallion] = XP;
		inventoryPileDictionary[Card.Type.XPDandelionFriend] = XP;
		inventoryPileDictionary[Card.Type.XPDandelionSkill] = XP;
	}

	private InventoryPile GetPile(Card card)
	{
		return GetPile(card.type);
	}

	public InventoryPile GetPile(Card.Type cardType)
	{
		InventoryPile pile = null;
		// Yarpen team types have no pile and return null without a warning, while other unmapped
		// types log one.
		if (!inventoryPileDictionary.TryGetValue(cardType, out pile) && !Card.isYarpenTeam(cardType))
			Debug.LogWarning("Inventory unsuported card type: " + cardType);
		return pile;
	}

	public void OnTooltip(Card card, bool show)
	{
		InventoryPile pile = GetPile(card);
		if (pile != null)
			pile.OnTooltip(show);
	}

	private void BindCard(Card card)
	{
		if (card.isQuest())
		{
			Quest.BindCard(card as Quest);
			MasterAudio.PlaySound("New-Quest");
		}
		else
		{
			InventoryPile pile = GetPile(card);
			// An unmapped type gives a null pile, so binding and the loot sound are skipped, but
			// the chargeable count still rises.
			if (pile)
			{
				pile.BindCard(card);
				MasterAudio.PlaySound("Loot-Receive-Thing");
			}
			if (card.chargeable)
				cntChargeableCards++;
		}
	}

	public void Hide(System.Action onDone = null)
	{
		if (!CardViewController.Get.isVisible)
		{
			if (onDone != null)
				onDone();
			return;
		}
		// onDone is added to the card view's onHide, so it runs when that view reports hiding and
		// not here; shown piles are hidden first, otherwise the card view is hidden directly.
		CardViewController.Get.onHide += onDone;
		if (Fate.isShow || XP.isShow || Investigation.isShow)
		{
			Fate.OnHideInventory();
			XP.OnHideInventory();
			Investigation.OnHideInventory();
		}
		else
			CardViewController.Get.Hide();
		HandController.Get.HideQuest();
	}

	public void UnBindCard(Card card, bool brodcast = false)
	{
		// The unbind message goes out before the local removal, while the state sync at the end is
		// sent on every call, whether brodcast is set or not.
		if (brodcast)
			RemoteController.Get.BroadcastMessage(new InventoryUnbindCardRemoteMessage(card), false);

		if (card.isQuest())
		{
			Quest.UnBindCard(card as Quest);
		}
		else
		{
            InventoryPile pile = GetPile(card);
			if (pile)
			{
                pile.UnBindCard(card);
            }
			if (card.chargeable)
				cntChargeableCards--;
		}
        RemoteController.Get.BroadcastMessage(new CharacterStateSyncRemoteMessage(GameStateController.Get.currentCharacter), false);
    }
    
    public void SetEnable(bool isEnable, bool isActionMode = false)
	{
		if (GameStateController.Get.currentCharacter == null) return; //for advanture update state
		bool isRollDice = !DiceController.Get.IsRollDiceMode(DiceController.Mode.IDLE);
		// Because && binds tighter than ||, Fate and XP are enabled when isEnable is set with no
		// current action, or during a dice roll with nothing being placed, no card view, no
		// notification and no re-roll, and never for an AI character; e.g. isEnable false during a
		// roll with nothing open still enables them.
		bool enableFateAndXP = (isEnable && HandController.Get.currentAction == null
            || (isRollDice && !HandController.Get.isPlaceInProgress
            && !CardViewController.Get.isVisible
            && !HUDController.Get.notificationSystem.isOpen()
            && !RollDiceController.Get.resultPanel.isReRoll)) && !GameStateController.Get.currentCharacter.isAIMode();
		// Quest and Investigation need isEnable, no action mode and a non-AI character.
		bool enableInventoryPile = isEnable && !isActionMode && !GameStateController.Get.currentCharacter.isAIMode();
		Quest.SetEnable(enableInventoryPile);
		Investigation.SetEnable(enableInventoryPile);
		XP.SetEnable(enableFateAndXP);
		// During a Move action Fate stays enabled for a non-AI character, whatever the other flags
		// say.
		if (HandController.Get.currentAction != null && HandController.Get.currentAction.actionTag == UIAction.ActionTag.Move && !GameStateController.Get.currentCharacter.isAIMode()) {
			Fate.SetEnable(true);
		} else {
			Fate.SetEnable(enableFateAndXP);
		}
	}

	private void CountCharchableCards(Character ch)
	{
		// Recounts from the Fate, XP and Trail deck models only, so quest cards are never counted.
		cntChargeableCards = FindChargeableCards(ch.inventoryFate.GetModel()).Count;
		cntChargeableCards += FindChargeableCards(ch.inventoryXP.GetModel()).Count;
		cntChargeableCards += FindChargeableCards(ch.inventoryTrail.GetModel()).Count;
	}

    /// <summary>
    /// BindCard and UnBindCard keep this count up to date after init's recount; hasChargeableCards
    /// only checks that it is above zero.
    /// </summary>
    int cntChargeableCards;
    List<Card> FindChargeableCards(Deck deck)
    {
        return deck.FindAll(item => item.chargeable);
    }

    public bool hasChargeableCards()
    {
        return cntChargeableCards > 0;
    }
}
