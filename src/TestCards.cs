/*
 * Debug panel that lets the user pick a deck and a card and submit a command as if that card had
 * been drawn. Show displays it at game start only when the debug flag is set, and Hide removes it
 * at game end or on the menu. Choosing a deck resolves it and refills the card list. Choosing a
 * card stores its id and enables the draw button. Drawing dispatches a command picked by id prefix
 * and then resets the card list. Changes to the hand controller's enabled state lock or unlock
 * these controls.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Permette ti testare le carte inserendole nell'HandController come se fossero state pescate
 */
public class TestCards : MonoBehaviour {

	private static string SELECT_CARD = "Select Card";
	private static string SELECT_DECK = "Select Deck";

	public UIToggle shwoToogle;
	public UITweenable tweenPanel;
	public UIButton UIDrawButton;
	public GameStateController GameStateController;
	public ButtonScrollList deckScrollList;
	public ButtonScrollList cardScrollList;

	private UIDeck deck = null;
	private string cardId;


	private void Awake() {
		Hide();

		// These subscriptions are made in Awake and persist while the object is inactive, so Show
		// can reactivate it after Hide.
		global::GameStateController.Get.onStartGame += Show;
		global::GameStateController.Get.onEndGame += Hide;
		global::GameStateController.Get.onMenu += Hide;
	}

	private void Hide() {
		NGUITools.SetActive(this.gameObject, false); 
	}

	private void Show() {
		NGUITools.SetActive(this.gameObject, UtilsSingleton.Get.debug); 
	}

	void Start () {
		deckScrollList.Clear();

		// HandleDeckScrollList and ResolveDeck compare the selected value with SELECT_DECK and
		// "Development", the two entries added with a bool; the other entries use their second
		// argument as the value.
		deckScrollList.Add(SELECT_DECK, true);
		deckScrollList.Add("Foul Fate",			"FateBad");
		deckScrollList.Add("Good Fortune",		"FateGood");
		deckScrollList.Add("Golden Monster",	"EnemyBig");
		deckScrollList.Add("Silver Monster",	"EnemyMedium");
		deckScrollList.Add("Bronze Monster",	"EnemySmall");
		deckScrollList.Add("Red Investigation",	"TrailCombat");
		deckScrollList.Add("Purple Investigation",	"TrailDiplomacy");
		deckScrollList.Add("Blue Investigation",	"TrailMagic");
		deckScrollList.Add("Development", false);

		// Starts with no deck, so the card list, the draw button and the deck list stay locked
		// until onEnableChange runs.
		deckScrollList.value = SELECT_DECK;
		SetEnabled(false);
		deckScrollList.GetParentButon().isEnabled = false;
	}
	
	private void OnEnable() {
		deckScrollList.onSelect		+= HandleDeckScrollList;
		cardScrollList.onSelect		+= HandleCardScrollList;
		EventDelegate.Add(shwoToogle.onChange, OnShowToogle);
		HandController.Get.onEnableChange += onEnableChange;
		// Syncs the controls with the hand controller's current state on enable instead of waiting
		// for the next change.
		onEnableChange();
	}
	
	private void OnDisable() {
		// Only this unsubscribe is guarded against a null HandController.Get.
		if(HandController.Get != null) {
			HandController.Get.onEnableChange -= onEnableChange;
		}

		deckScrollList.onSelect		-= HandleDeckScrollList;
		cardScrollList.onSelect		-= HandleCardScrollList;
		EventDelegate.Remove(shwoToogle.onChange, OnShowToogle);
	}

	void OnShowToogle () {
		if(UIToggle.current.value) {
			tweenPanel.expand();
		} else {
			tweenPanel.colapse();
		}
	}

	/// <summary>
	/// With the hand enabled and a deck chosen, an empty cardId rebuilds the card list and a chosen
	/// card re-enables drawing; with the hand disabled, everything is locked, including the deck
	/// list.
	/// </summary>
	void onEnableChange() {
		bool value = HandController.Get.IsEnabled();

		if(value) {
			if(deck != null) {
				if(string.IsNullOrEmpty(cardId)) {
					ResetCards();
				} else {
					SetEnabled(true);
				}
			}
		} else {
			SetEnabled(false);
		}
		deckScrollList.GetParentButon().isEnabled = value;
	}

	void SetEnabled(bool value) {
		UIDrawButton.isEnabled = value;
		cardScrollList.GetParentButon().isEnabled = value;
	}

	public void HandleDrawCardClick() {
		UIDrawButton.isEnabled = false;
		
		ExecuteDrawCard();
		// ResetCards(true) clears cardId and rebuilds the list, so each draw needs a fresh card
		// choice.
		ResetCards(true);
	}
	

	private void ExecuteDrawCard() {
		Command command = null;
		
		// Picks the command by id prefix: one prefix shows the card and runs its use command,
		// three others start an enemy fight, and any other id goes through DrawCardStartCommand
		// with the selected deck.
		if(cardId.StartsWith("XPYTC")) {
			Card card = deck.FindById(cardId);
			command = new AutoShowCardCommand(card, card.createUseCommand(null));

		} else if(cardId.StartsWith("EMC") || cardId.StartsWith("ESC") || cardId.StartsWith("EBC")) {
			Card card = deck.FindById(cardId);
			// Only this callback also calls ResetCards; the "as Enemy" cast yields null if the
			// card is not an Enemy.
			command = new EnemyFightCommand(card as Enemy, new DelegateCommand(() => { HandController.Get.SetActionMode(false, true); HUDController.Get.renderDefault(); ResetCards(); }), false);
			
		} else {
			command = new DrawCardStartCommand(deck, cardId, new DelegateCommand(() => { HandController.Get.SetActionMode(false, true); HUDController.Get.renderDefault(); }));
		}
		
		// HandleDrawCardClick resets right after this call returns and does not wait for the
		// command's callbacks.
		CommandDispatcher.Get.SubmitCommand(command);
	}

	public void HandleDeckScrollList() {
		if(ButtonScrollList.current.value == SELECT_DECK) {
			deck = null;
			// ResetCards(false) leaves only the placeholder in the card list and keeps that list
			// disabled.
			ResetCards(false);
		} else {
			deck = ResolveDeck(ButtonScrollList.current.value);
			ResetCards();
		}
	}
	
	public void HandleCardScrollList() {
		// Both branches enable drawing; the placeholder leaves cardId empty.
		if(ButtonScrollList.current.value == SELECT_CARD) {
			cardId = string.Empty;
			UIDrawButton.isEnabled = true;
		} else {
			cardId = ButtonScrollList.current.value;
			UIDrawButton.isEnabled = true;
		}
	}

	
	private UIDeck ResolveDeck(string label) {
		if(label == "Development") {
			return global::GameStateController.Get.currentCharacter.XPDeck;
		} else {
			// Looks up the deck by the current list value, which is the same value the caller
			// passes as label.
			return this.GameStateController.GetDeck(ButtonScrollList.current.value);
		}
	}


	private void ResetCards(bool add = true) {
		cardScrollList.GetParentButon().isEnabled = true && add;
		UIDrawButton.isEnabled = false;
		cardId = string.Empty;

		cardScrollList.Clear();
		if(add && deck != null) {
			List<Card> cards = deck.GetModel().GetAll();
			foreach(Card card in cards) {
				AddCard(card);
			}
			// sorting
			cardScrollList.mButtonList.Sort(delegate(ScrollDropDownItem item1, ScrollDropDownItem item2) {
				return StringLogicalComparer.Compare(item1.labelText, item2.labelText);
			});

		}
		cardScrollList.Add(SELECT_CARD, true);

		cardScrollList.value = SELECT_CARD;
	}
	
	private void AddCard(Card card) {
		// Builds a one-line label of the form "[id] title" by turning newlines in the localized
		// title into spaces; the list value is the bare id.
		string label = string.Format("[{0}] {1}", card.id, DynamicLocalization.Localize(card.description.title).Replace("\n", " "));
		cardScrollList.Add(label, card.id);
	}
}
