/*
 * Draws cards from a deck and resolves the pick. DrawCardStartCommand builds a candidate list,
 * either a count taken from the top or bottom with an optional filter, or one card by id, and
 * hands that same list to its DrawCardCallbackCommand as allCards. A person picks through the card
 * view, whose selection handler calls the callback, and the AI picks through pickCard. When the
 * pick is done, OnDone rebuilds next as a chain of draw, discard and trigger commands, so GetCards
 * must run before OnDone.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

class DrawCardStartCommand : ModedCommand
{
    /// <summary>
    /// Number of cards to draw; replaced at run time by ResourceSet.getAmount when variableAmount
    /// is set.
    /// </summary>
    private int amount;
    private UIDeck deck;
    private Hashtable variableAmount;
    private bool isDrawDiscarded;
    /// <summary>
    /// Collects the pick and builds what follows it; the id constructor uses default flags, so
    /// leftover cards are not discarded.
    /// </summary>
    private DrawCardCallbackCommand callback;
    private string cardId;
	/// <summary>
	/// Filter passed to GetTop or GetBottom when drawing by count; drawing by id does not use it.
	/// </summary>
	private Predicate<Card> match;
    public DrawCardStartCommand(UIDeck deck, int amount, Command next =  null, Hashtable variableAmount = null, bool isDiscardAllRemaing = true, bool isResolveAllRemaingSetback = false, bool isResolveOneRemaingSetback = false, bool isDrawDiscarded = false, bool isResolveAll = false, Predicate<Card> match = null)
    {
        this.next = next;
        this.deck = deck;
        this.amount = amount;
        this.variableAmount = variableAmount;
        this.isDrawDiscarded = isDrawDiscarded;
		this.match = match;
        // The callback gets the same next, so the chain after the pick continues where this
        // command would have.
        this.callback = new DrawCardCallbackCommand(next, true, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isResolveAll);
    }
    public DrawCardStartCommand(UIDeck deck, string cardId, Command next = null)
    {
        this.next = next;
        this.deck = deck;
        this.cardId = cardId;
        this.callback = new DrawCardCallbackCommand(next);
    }
	public void setFilter(Predicate<Card> match)
	{
		this.match = match;
	}
	public void setCallBack(DrawCardCallbackCommand callback) {
		this.callback = callback;
	}
    /// <summary>
    /// Draws by count when cardId is empty; otherwise looks up that one card and yields an empty
    /// list if it is not found. The list is stored on the callback, so cards it removes on
    /// selection leave this list too.
    /// </summary>
    private List<Card> GetCards()
    {
	    var cards = new List<Card>();

	    // finds by id
        if (string.IsNullOrEmpty(cardId))
        {
            cards = isDrawDiscarded ? deck.GetBottom(amount,match) : deck.GetTop(amount,match);
        }
        else
        {
	        Card card = deck.FindById(cardId);
            if (card != null) cards.Add(card);
	    }

        callback.allCards = cards;
	    return cards;
    }

	public override Command execute()
	{
		// Recorded at once, even when the draw is then skipped by a block.
		GameStateController.Get.currentCharacter.lastDeckTypeDrawed = this.deck.id;
		// CardDraw triggers run first; the delegate then either consumes a block for this deck or
		// proceeds. A block returns the continuation and is cleared, so it skips exactly one draw.
		return new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.CardDraw, new CommandDelegateCommand(command => {
			if(GameStateController.Get.currentCharacter.drawCardTypeBlock == this.deck.id) {
				GameStateController.Get.currentCharacter.drawCardTypeBlock = string.Empty;
				return command;
			}
			if (this.variableAmount != null) {
				// The amount is resolved only here, after the triggers, from the params table that
				// create kept.
				this.amount = ResourceSet.getAmount(this.variableAmount);
			}
			return base.execute();
		}, this.next), false);
	}


	/// <summary>
	/// Only variable-amount draws with a positive amount show a fate notification here;
	/// fixed-amount fate draws get theirs from create.
	/// </summary>
	public override Command executeInteractive()
	{
		// show notifications
		if (variableAmount != null && amount > 0) {
			if (deck == GameStateController.Get.FateBadDeck) {
                CommandDispatcher.Get.InsertCommand(
                    new NotificationCommand(
                        NotificationSystem.MessageFactory.createMsgDrawBadFateCard(),
                        next));
			} else if (deck == GameStateController.Get.FateGoodDeck) {
			    CommandDispatcher.Get.InsertCommand(
			        new NotificationCommand(
			            NotificationSystem.MessageFactory.createMsgDrawGoodFateCard(),
			            next));
			}
		}
        List<Card> cards = GetCards ();

        // check if there is something in the deck
		if ( cards.Count > 0 ) {

			// register callbacks
			callback.MonitorTrapCard = true;
			// MonitorTrapCard, set just above, makes a trap picked by a person raise
			// HandController's shared flag; every candidate's selection handler then points at the
			// callback.
			foreach ( Card card in cards ) {
				card.view.onCardSelected = callback.OnCardSelected;
			}

			// Decks whose prefab carries a UIQuest component skip the draw-cards HUD; the cards
			// are shown for a single selection once any open view is hidden.
			var goBack = new DelegateCommand( () => {

                if (deck.cardPrefab.GetComponent<UIQuest>() == null)
					HUDController.Get.renderDrawCards();

				CardViewController.Get.Show(cards, UICardBase.Action.Draw, UICardBase.Position.Any,  UICardBase.State.SELECT_SIMPLE, Card.Type.Unknown, false);

			}, callback);
			return new HideCardViewCommand(goBack);
		} else {
			Debug.LogWarning("TODO: deck is empty, take card from the graveiard?");
			// An empty draw skips the callback and continues straight to next.
			return next;
		}

    }
    public override Command executePassive()
    {
        List<Card> cards = GetCards();

        if (cards.Count > 0)
        {
            CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
            // The AI reports its pick through the same handler a person's click uses, so OnDone
            // builds the same chain; MonitorTrapCard stays unset on this path.
            ai.pickCard(cards, deck, callback.OnCardSelected);
            return callback;
        }
        else
        {
            Debug.LogWarning("TODO: deck is empty, take card from the graveiard?");
            return next;
        }
    }
    /// <summary>
    /// params must be present. Each flag key is optional; amount defaults to 1 and is ignored when
    /// variable_amount is given, in which case the whole params table is kept for later resolution.
    /// </summary>
    public static Command create (Hashtable json, Command success, Command fail) {

        Hashtable parameters = (Hashtable)json["params"];

        UIDeck deck = null;
        Command next = null;
        bool isInvestigation = false;
        bool isDiscardAllRemaing = true;
        bool isResolveAllRemaingSetback = false;
        bool isResolveOneRemaingSetback = false;
        bool isDrawDiscarded = false;
        bool isResolveAll = false;
        bool drawGoodFateCardDiscardedByNotDandelion = false;

		if (parameters["drawDiscarded"] != null) {
			isDrawDiscarded = (bool)parameters["drawDiscarded"];
		}

		if (parameters["discardAllRemaing"] != null) {
			isDiscardAllRemaing = (bool)parameters["discardAllRemaing"];
		}

		if (parameters["resolveAllRemaingSetback"] != null) {
		    isResolveAllRemaingSetback = (bool)parameters["resolveAllRemaingSetback"];
		}
		if (parameters["resolveAll"] != null) {
			isResolveAll = (bool)parameters["resolveAll"];
		}

		if (parameters["resolveOneRemaingSetback"] != null) {
					isResolveOneRemaingSetback = (bool)parameters["resolveOneRemaingSetback"];
		}

		if(parameters["drawGoodFateCardDiscardedByNotDandelion"] != null) {
			drawGoodFateCardDiscardedByNotDandelion = (bool)parameters["drawGoodFateCardDiscardedByNotDandelion"];
		}

		int amount = 1;
		string deckId = string.Empty;
		bool isResourceSet = false;
		if (parameters["variable_amount"] != null) {
			isResourceSet = true;
		} else if (parameters["amount"] != null) {
			amount = (int)parameters["amount"];
		}

        deckId = (string) parameters["deck"];

        // The Investigation id creates no deck or draw command here; only the interactive branch
        // below turns it into an InvestigationCommand.
        if (String.Compare(deckId, "Investigation") == 0)
        {
            isInvestigation = true;
        }
        else
        {
            // XP maps to the current character's development deck; any other id is looked up by
            // name.
            if (String.Compare(deckId, "XP") == 0)
            {
                deck = GameStateController.Get.GetCharacterDevelopmentDeck(GameStateController.Get.currentCharacter.characterType);
            }
            else
            {
                deck = GameStateController.Get.GetDeck(deckId);
            }

            // Replays a good fate card set aside earlier: Pop takes one stored card id and exactly
            // that card is drawn.
            if (deck == GameStateController.Get.FateGoodDeck && drawGoodFateCardDiscardedByNotDandelion) {
	            next = new DrawCardStartCommand(deck,GameStateController.Get.discardedGoodFateCardsByNotDadnelion.Pop(), success);
            } else {
			    next = new DrawCardStartCommand (deck, amount, success, (isResourceSet ? parameters : null), isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded, isResolveAll);
		    }
        }

		// Interactive fixed-amount draws get their notification placed in front; variable-amount
		// draws show theirs in executeInteractive once the amount is known.
		if (GameStateController.Get.currentCharacter.isInteractiveMode() && ! isResourceSet) {
			if (deck == GameStateController.Get.FateBadDeck) {
				next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgDrawBadFateCard(), next);
			} else if(deck == GameStateController.Get.FateGoodDeck) {
				next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgDrawGoodFateCard(), next);
			} else if(isInvestigation) {
				next = new InvestigationCommand(success, amount, true, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded, isResolveAll);
			}
		}
        return new HideCardViewCommand(next);
	}
}

/// <summary>
/// Collects the cards picked from a draw and, in OnDone, rebuilds next as the chain that resolves
/// them. selectedCards grows with each selection while allCards shrinks, so at OnDone the two hold
/// the picked and the leftover cards.
/// </summary>
class DrawCardCallbackCommand : CallbackCommand
{
    protected List<Card> selectedCards;
    protected bool drawCardOnDone;
    protected bool isDiscardAllRemaing;
    protected bool isResolveAllRemaingSetback;
    protected bool isResolveOneRemaingSetback;
    protected bool isResolveAll;
    /// <summary>
    /// Set when a picked or force-resolved card is a trap; with monitorSetbaks on it sends OnDone
    /// down the trigger branch.
    /// </summary>
    protected bool isTrapDrawn;

    public List<Card> allCards;
    public DrawCardCallbackCommand(Command next = null, bool drawCardOnDone = true, bool isDiscardAllRemaing = false, bool isResolveAllRemaingSetback = false, bool isResolveOneRemaingSetback = false, bool isResolveAll = false)
    {
        this.next = next;
        this.selectedCards = new List<Card>();
        this.drawCardOnDone = drawCardOnDone;
        this.isDiscardAllRemaing = isDiscardAllRemaing;
        this.isResolveAllRemaingSetback = isResolveAllRemaingSetback;
        this.isResolveOneRemaingSetback = isResolveOneRemaingSetback;
        this.isResolveAll = isResolveAll;
    }
    IEnumerator DelayedCallbeck(float delay , Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
    public void SetAutoDone(float delay)
    {
        // Runs OnDone after the delay through a coroutine on GameStateController, as if the pick
        // had finished.
        GameStateController.Get.StartCoroutine(this.DelayedCallbeck(delay, OnDone));
    }
	public bool MonitorTrapCard { get; set; }

	public bool OnCardSelected(UICardBase card)
    {
        return OnCardSelected(card, true);
    }
	private void Select(Card card)
	{
		// The local flag is set for every trap, while HandController's shared flag is raised only
		// when MonitorTrapCard is on and is never cleared here.
		if (card.isTrap()) {
			isTrapDrawn = true;
			// A person's draw tells InvestigationTrapCommand, which offers another card.
			HandController.Get.isTrapDrawn |= MonitorTrapCard;
		}

		this.selectedCards.Add(card);
		if ( allCards != null ) {
			this.allCards.Remove(card);
		}
	}
    /// <summary>
    /// With makeDone false, cards can be collected one at a time and OnDone called later; with
    /// true, the cards are disabled and the pick resolves at once. Always returns true.
    /// </summary>
    public bool OnCardSelected(UICardBase card, bool makeDone)
    {
		Select (card.GetModel());

        if (makeDone)
        {
            CardViewController.Get.DisableCards();
            OnDone();
        }
        return true;
    }
    /// <summary>
    /// Returns a deferred step that logs the draw and then lets the card, and for quests each side
    /// quest and the support quest, wrap the continuation with their own draw commands.
    /// </summary>
    Command CreateDrawCommand(Card card, Command commandIn)
    {
        return new CommandDelegateCommand(command =>
        {
            ActivityController.Get.SubmitCardAndBrodcast(card.id, "Activity-Drew-Card", "ActivityDrewCard", false, GameStateController.Get.GetDeck(card.type).id, card.description.title);
			command = card.createDrawCommand(command);

			// generate draw commands for sub quests
			if(card.isQuest()) {
				foreach (var sideQuest in ((Quest)card).sideQuests) {
					command = sideQuest.createDrawCommand(command);
				}
				command = ((Quest)card).supportQuest.createDrawCommand(command);
			}

            return command;

        }, commandIn);
    }
    Command DiscardCard(Card card, Command command)
    {
        return new CommandDelegateCommand(commandIn => {
            return new KillCardCommand(card, commandIn);
        }, command);
    }
    /// <summary>
    /// AI draws show the card for a short time and then run its draw command; a person's draw shows
    /// the card for selection and goes on to commandIn without CreateDrawCommand.
    /// </summary>
    Command DrawCard(Card card, Command command)
    {
        return new CommandDelegateCommand(commandIn =>
        {
            if (GameStateController.Get.currentCharacter.isAIMode())
                return new ShowCardCommand(card, UICardBase.State.VIEW, CreateDrawCommand(card, commandIn), false, UICardBase.Action.Draw, CardViewController.autoHideDelay);
            else
                return new ShowCardCommand(card, UICardBase.State.SELECT_SIMPLE, commandIn, true, UICardBase.Action.Draw);
        }, command);
    }
    /// <summary>
    /// Leftovers are discarded only when isDiscardAllRemaing is set; each discard wraps the chain
    /// built so far.
    /// </summary>
    Command DiscardRemainigCards(Command command)
    {
        if (allCards != null && isDiscardAllRemaing)
        {
            foreach (var card in allCards)
            {
                command = DiscardCard(card, command);
            }
        }
        return command;
    }
    Command DiscardSlectedCards(Command command)
    {
        if (selectedCards != null)
        {
            foreach (var card in selectedCards)
            {
                command = DiscardCard(card, command);
            }
        }
        return command;
    }

    /// <summary>
    /// Removes itself from CardViewController.onHide before building the chain.
    /// </summary>
    public virtual void OnDone()
    {
        CardViewController.Get.onHide -= OnDone;
        HUDController.Get.renderEmpty();
		bool isTrapFromRemainingAdded = false;

		// add all remaing trap cards
		if ( allCards != null ) {
			// Iterates a copy because matching cards are removed from allCards inside the loop.
			// resolveAll moves every leftover, resolveAllRemaingSetback every trap,
			// resolveOneRemaingSetback only the first trap. Example: leftovers [quest, trap, trap]
			// with only the one-setback flag move the first trap to the front of selectedCards.
			foreach (Card card in new List<Card>(allCards)) {
				if (isResolveAll || ((isResolveAllRemaingSetback || (isResolveOneRemaingSetback && !isTrapFromRemainingAdded)) && card.isTrap())) {
					isTrapFromRemainingAdded = true;
					isTrapDrawn = true;
					selectedCards.Insert (0, card);
					allCards.Remove (card);
				}
			}
		}

		if (drawCardOnDone) {

            bool isAi = GameStateController.Get.currentCharacter.isAIMode();

            // Plain case: exactly one pick, no monitored trap, and a person playing, so leftovers
            // are discarded and the single card's draw command is chained.
            if (selectedCards.Count == 1 && (!GameStateController.Get.currentCharacter.monitorSetbaks || !isTrapDrawn) && !isAi)
            {
                next = DiscardRemainigCards(next);
                next = CreateDrawCommand(selectedCards[0], next);
            }
            else if (selectedCards.Count > 1 || (GameStateController.Get.currentCharacter.monitorSetbaks && isTrapDrawn) || isAi)
            {
                // Several picks, a monitored trap, or AI play go through DrawSetbeck triggers.
                // Zero picks by a person with no monitored trap match neither branch and leave
                // next unchanged.
                next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.DrawSetbeck, new CommandDelegateCommand(command =>
                {
                    foreach (Card card in selectedCards)
                    {
                        
                        // With discardAllSetbaks set, trap cards are not drawn and may each queue
                        // one more draw from their own deck. Both one-shot flags are reset after
                        // the loop, so they apply to this draw only.
                        if (card.isTrap() && GameStateController.Get.currentCharacter.discardAllSetbaks)
                        {
                            if (GameStateController.Get.currentCharacter.drawInvestigationForEachDiscardedSetback)
                            {
                                command = new DrawCardStartCommand(card.parentDeck.getView(), 1, command);
                            }
                        }
                        else
                        {
                            command = DrawCard(card, command);
                        }
                    }
                    GameStateController.Get.currentCharacter.drawInvestigationForEachDiscardedSetback = false;
                    GameStateController.Get.currentCharacter.discardAllSetbaks = false;
                    return command;
                }, next), false);
                // Each wrapper goes in front of the chain built so far, so the hide is outermost
                // and the discards sit between it and the triggers.
                next = DiscardSlectedCards(next);
                next = DiscardRemainigCards(next);
                next = new HideCardViewCommand(next);
            }
        }
        else
        {
            // Without drawCardOnDone no card is drawn; only leftovers may be discarded.
            this.next = DiscardRemainigCards(this.next);
        }

        this.isDone = true;
    }
}
