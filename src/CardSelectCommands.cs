/*
 * Lets the current character pick cards from an inventory deck and then use, charge, uncharge or
 * discard them. SelectInventoryCardCommand filters the deck by type and by the mode's charge
 * rules, trims random picks, and either auto-selects when there are no more candidates than the
 * amount or hands the choice to the card view (interactive) or the AI (passive). The picks collect
 * in SelectInventoryCardCallbackCommand, whose OnDone turns each into a follow-up command placed
 * ahead of next. Two static counters on the callback carry results out after a selection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


class SelectInventoryCardCommand : ModedCommand
{
	/// <summary>
	/// Bit flags combined into named modes. USE is 0, so isMode(USE) is true for every mode; a
	/// combined value such as CHARGE_REMOVE matches only when all its bits are set.
	/// </summary>
	public enum Mode
	{
		USE = 0,
		CHARGE = 1,
		DISCARD = 1 << 1,
		RANDOM = (1 << 2),
		ADD = (1 << 3),
		REMOVE = (1 << 4),
		HALF = (1 << 5),
		ALL = (1 << 6),
		TWO = (1 << 7),
		THREE = (1 << 8),

		CHARGE_ADD = (CHARGE | ADD),
		CHARGE_ADD_TWO = (CHARGE | ADD | TWO),
		CHARGE_REMOVE = (CHARGE | REMOVE),
		CHARGE_REMOVE_TWO = (CHARGE | REMOVE | TWO),
		CHARGE_REMOVE_THREE = (CHARGE | REMOVE | THREE),
		DISCARD_RANDOM = (DISCARD | RANDOM),
		CHARGE_REMOVE_HALF = (CHARGE | REMOVE | HALF),
		CHARGE_REMOVE_ALL = (CHARGE | REMOVE | ALL),
		CHARGE_ADD_ALL = (CHARGE | ADD | ALL),
	}

	Card.Type filter;
	bool reversFilter;
	int amount;
	Mode mode;

	UIDeck deck;

	/// <summary>
	/// When set, amount is recomputed from this params table by ResourceSet.getAmount each time the
	/// command runs.
	/// </summary>
	Hashtable variableAmount;
	/// <summary>
	/// When true, every candidate may be picked instead of at most amount; the required minimum
	/// stays min(amount, candidates).
	/// </summary>
	bool orMore;


	public SelectInventoryCardCommand(UIDeck deck, int amount, Command next = null, Mode mode = Mode.USE, Card.Type filter = Card.Type.Unknown, bool reversFilter = false, Hashtable variableAmount = null, bool orMore = false)
	{
		this.next = next;
		this.amount = amount;
		this.filter = filter;
		this.mode = mode;
		this.reversFilter = reversFilter;
		this.deck = deck;
		this.variableAmount = variableAmount;
		this.orMore = orMore;
	}

	/// <summary>
	/// A known filter type uses the character's deck for that type; Unknown falls back to
	/// inventoryXP.
	/// </summary>
	public SelectInventoryCardCommand(int amount, Command next = null, Mode mode = Mode.USE, Card.Type filer = Card.Type.Unknown, bool reversFilter = false, Hashtable variableAmount = null, bool orMore = false) : this(filer != Card.Type.Unknown ? GameStateController.Get.currentCharacter.GetDeck(filer) : GameStateController.Get.currentCharacter.inventoryXP, amount, next, mode, filer, reversFilter, variableAmount, orMore)
	{

	}



	public override Command executeInteractive()
	{
		return nextCommand(interactiveLogic, true);
	}

	public override Command executePassive()
	{
		return nextCommand(passiveLogic, false);
	}


	bool isMode(Mode mode)
	{
		return (this.mode & mode) == mode;
	}

	Command nextCommand(SelectDelegate selectLogic, bool isInteractive)
	{
		if (variableAmount != null)
		{
			amount = ResourceSet.getAmount(variableAmount);
		}

		// A card must pass the type filter (or its inverse); in any CHARGE mode it must also be
		// chargeable and, unless ADD is set, already hold charge.
		List<Card> cards = deck.FindAll((item) =>
		{
			bool filterCondition = true;
			if (filter != Card.Type.Unknown)
			{
				filterCondition = reversFilter ? item.isNotType(filter) : item.isType(filter);
			}


			return filterCondition && (isMode(Mode.CHARGE) ? (item.chargeable && (isMode(Mode.CHARGE_ADD) || item.IsCharge)) : true);

		});

		if (cards.Count > 0)
		{

			// HALF and ALL raise amount to the candidate count, so every candidate is
			// auto-selected; how much charge moves is decided per card in OnDone.
			if (isMode(Mode.HALF) || isMode(Mode.ALL))
			{
				amount = cards.Count;
			}

			// Keeps the first amount cards after a shuffle and destroys the other views. E.g. 5
			// candidates, amount 2: three views are destroyed and the two left auto-select.
			if (isMode(Mode.RANDOM) && cards.Count > amount)
			{

				cards.Shuffle();

				List<Card> rangeCard = cards.GetRange(0, amount);

				List<Card> removeCards = cards.GetRange(amount, cards.Count - amount);

				foreach (Card card in removeCards)
				{
					card.view.Destroy();
				}

				cards = rangeCard;
			}

			// Cap is all candidates with orMore, else min(amount, count); the info panel appears
			// only on the interactive path when there are more candidates than amount.
			SelectInventoryCardCallbackCommand command = new SelectInventoryCardCallbackCommand(orMore ? cards.Count : Math.Min(amount, cards.Count), mode, next, isInteractive && cards.Count > amount, Math.Min(amount, cards.Count));

			// OnDone runs now, so the returned callback is already done when it is returned.
			if (cards.Count <= amount)
			{
				foreach (Card card in cards)
				{
					command.OnAutoCardSelected(card.view);
				}
				command.OnDone();
				return command;
			}
			else
			{
				return selectLogic(command, cards, deck);
			}
		}
		else
		{
			// No candidates: removal modes record the whole requested removal as short (2 for TWO,
			// 3 for THREE, else 1); other modes record 0.
			if (isMode(Mode.CHARGE_REMOVE))
			{
				if (isMode(Mode.TWO))
				{
					SelectInventoryCardCallbackCommand.removeChargeShortAmount = 2;
				}
				else if (isMode(Mode.THREE))
				{
					SelectInventoryCardCallbackCommand.removeChargeShortAmount = 3;
				}
				else
				{
					SelectInventoryCardCallbackCommand.removeChargeShortAmount = 1;
				}
			}
			else
			{
				SelectInventoryCardCallbackCommand.removeChargeShortAmount = 0;
			}


			return next;
		}




	}

	delegate Command SelectDelegate(SelectInventoryCardCallbackCommand command, List<Card> cards, UIDeck deck);

	/// <summary>
	/// Runs after the card view is hidden: routes clicks to the callback, subscribes OnDone to
	/// onHide so closing the view confirms, collapses the matching pile's counter when one exists,
	/// and opens the view in multi-select.
	/// </summary>
	Command interactiveLogic(SelectInventoryCardCallbackCommand command, List<Card> cards, UIDeck deck)
	{
		return new HideCardViewCommand(
			new DelegateCommand(() =>
			{

				command.showFx = false;
				CardViewController.Get.onHide += command.OnDone;

				foreach (Card card in cards)
				{
					card.view.onCardSelected = command.OnCardSelected;
				}

				command.pile = HandController.Get.inventory.GetPile(filter);

				if (command.pile != null)
				{
					command.pile.counterLabelTweener.colapse();
				}

				command.UpdateInfo();

				CardViewController.Get.Show(cards, UICardBase.Action.Open, UICardBase.Position.Any, UICardBase.State.SELECT_MULTI, filter, reversFilter);
			}, command)
		);

	}

	Command passiveLogic(SelectInventoryCardCallbackCommand command, List<Card> cards, UIDeck deck)
	{
		CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
		// The AI picks up to min(amount, count) cards through the same OnCardSelected, then OnDone
		// runs at once.
		ai.pickCardSelection(cards,command.OnCardSelected,Math.Min(amount,cards.Count));

		command.OnDone();

		return command;
	}

	/// <summary>
	/// Parses amount (default 1), mode by enum name, filter via cardTypeParser, reversFilter and
	/// orMore. If variable_amount is present the whole params table is passed on, so amount is
	/// recomputed at run time.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail)
	{
		Hashtable param = (Hashtable)json["params"];
		int amount = 1;
		Card.Type filter = Card.Type.Unknown;
		Mode mode = Mode.USE;
		bool reversFilter = false;
		bool orMore = false;


		if (param["amount"] != null)
		{
			amount = (int)param["amount"];
		}
		if (param["mode"] != null)
		{
			mode = EnumUtils.Parse<Mode>((string)param["mode"]).Value;
		}
		if (param["filter"] != null)
		{
			filter = CardFactory.cardTypeParser((string)param["filter"]);
		}
		if (param["reversFilter"] != null)
		{
			reversFilter = (bool)param["reversFilter"];
		}
		if (param["orMore"] != null)
		{
			orMore = (bool)param["orMore"];
		}


		return new SelectInventoryCardCommand(amount, success, mode, filter, reversFilter, param["variable_amount"] != null ? param : null, orMore);
	}
}




class SelectInventoryCardCallbackCommand : CallbackCommand
{
	public bool showFx = true;

	int amount;
	List<Card> cards;
	SelectInventoryCardCommand.Mode mode;

	bool showInfoPanel;

	/// <summary>
	/// Static, shared by every instance; reset at the start of each OnDone and counts cards
	/// discarded there.
	/// </summary>
	public static int discardAmount { get; set; }
	public InventoryPile pile;
	/// <summary>
	/// Static shortfall of the last charge removal, read by other code after the selection.
	/// </summary>
	public static int removeChargeShortAmount { get; set; }

	/// <summary>
	/// Picks required before confirm is enabled.
	/// </summary>
	int minAmount;

	public SelectInventoryCardCallbackCommand(int amount, SelectInventoryCardCommand.Mode mode = SelectInventoryCardCommand.Mode.USE, Command next = null, bool showInfoPanel = true, int minAmount = 0)
	{
		this.next = next;
		cards = new List<Card>();
		this.amount = amount;
		this.mode = mode;
		this.showInfoPanel = showInfoPanel;
		this.minAmount = minAmount;
	}

	void onConfirm()
	{

		
		if (pile == null)
		{
			HandController.Get.inventory.Hide();
		}
		else
		{
			pile.OnHideInventory();
		}
	}

	public void UpdateInfo()
	{
		// E.g. minimum 2 with one picked shows 1; when the cap differs from the minimum the
		// localized "or more" format wraps the number. Confirm is enabled once the remainder is 0
		// or below.
		string remainingText = String.Format(amount != minAmount ? DynamicLocalization.Localize("MsgOrMore") : "{0}", minAmount - cards.Count);
		if (showInfoPanel)
		{
			HUDController.Get.renderSelectCards(remainingText, minAmount - cards.Count <= 0, onConfirm );
		}
	}

	bool isMode(SelectInventoryCardCommand.Mode mode)
	{
		return (this.mode & mode) == mode;
	}

	/// <summary>
	/// Toggles a card. Reaching the cap dispatches the view's other cards from select state to view
	/// state, and deselecting at the cap reverses that. A click on an unselected card at the cap
	/// changes nothing. Always returns false.
	/// </summary>
	public bool OnCardSelected(UICardBase card)
	{
		Card model = card.GetModel();
		bool wasSelected = card.GetState() == UICardBase.State.SELECTED;

		if (wasSelected)
		{
			if (cards.Count >= amount)
			{
				CardViewController.Get.CardDispatch(UICardBase.State.SELECT_MULTI, UICardBase.State.VIEW);
			}
			card.Dispatch(UICardBase.State.SELECT_MULTI);
			cards.Remove(model);
		}
		else if (cards.Count < amount)
		{
			card.Dispatch(UICardBase.State.SELECTED);
			cards.Add(model);

			if (cards.Count >= amount)
			{
				CardViewController.Get.CardDispatch(UICardBase.State.VIEW, UICardBase.State.SELECT_MULTI);
			}
		}

		UpdateInfo();
		
		return false;
	}

	public bool OnAutoCardSelected(UICardBase card)
	{
		// Auto-selection path: adds the card without changing view state or checking the cap.
		cards.Add(card.GetModel());

		return false;
	}

	/// <summary>
	/// Unsubscribes from onHide so a later hide cannot rerun it. Each card's command is wrapped
	/// around next, so after the reverse the first-picked card's command ends up outermost and runs
	/// first.
	/// </summary>
	public void OnDone()
	{
		HUDController.Get.renderEmpty();
		CardViewController.Get.onHide -= OnDone;
		cards.Reverse();
		discardAmount = 0;
		foreach (Card card in cards)
		{
			// Charge amounts are overridden for TWO or THREE plus a one-shot additionalCharge,
			// which only the first card processed receives, then restored after charging.
			if (isMode(SelectInventoryCardCommand.Mode.CHARGE))
			{
				int chargeAmount = card.chargeAmount;
				int removeChargeAmount = card.removeChargeAmount;

				if (isMode(SelectInventoryCardCommand.Mode.TWO))
				{
					card.chargeAmount = 2;
					card.removeChargeAmount = 2;
				}
				else if (isMode(SelectInventoryCardCommand.Mode.THREE))
				{
					card.chargeAmount = 3;
					card.removeChargeAmount = 3;

				}

				if (GameStateController.Get.currentCharacter.additionalCharge > 0)
				{
					card.chargeAmount += GameStateController.Get.currentCharacter.additionalCharge;
					GameStateController.Get.currentCharacter.additionalCharge = 0;
				}

				if (isMode(SelectInventoryCardCommand.Mode.REMOVE))
				{

					if (isMode(SelectInventoryCardCommand.Mode.HALF) || isMode(SelectInventoryCardCommand.Mode.ALL))
					{
						int divider = isMode(SelectInventoryCardCommand.Mode.HALF) ? 2 : 1;

						// ChargeValue is read once when the loop starts. E.g. ChargeValue 5 runs 3
						// single charges with HALF and 5 with ALL.
						for (int i = 0, len = (int)Mathf.Ceil((float)card.ChargeValue / divider); i < len; i++)
						{
							card.Charge(isMode(SelectInventoryCardCommand.Mode.CHARGE_REMOVE), showFx);
						}

					}
					else
					{
						if (isMode(SelectInventoryCardCommand.Mode.CHARGE_REMOVE))
						{
							// E.g. removeChargeAmount 2 with ChargeValue 1 gives 1 short; with
							// enough charge it is 0.
							removeChargeShortAmount = Mathf.Max(card.removeChargeAmount - card.ChargeValue, 0);
						}

						card.Charge(isMode(SelectInventoryCardCommand.Mode.CHARGE_REMOVE), showFx);
					}

				}
				else
				{
					if (isMode(SelectInventoryCardCommand.Mode.CHARGE_REMOVE))
					{
						removeChargeShortAmount = Mathf.Max(card.removeChargeAmount - card.ChargeValue, 0);
					}
					card.Charge(isMode(SelectInventoryCardCommand.Mode.CHARGE_REMOVE), showFx);
				}

				card.chargeAmount = chargeAmount;
				card.removeChargeAmount = removeChargeAmount;


				// One Resource trigger dispatch is added per charged card.
				next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.Resource, next, true);

			}
			else if (isMode(SelectInventoryCardCommand.Mode.DISCARD))
			{
				discardAmount++;
				// The card is unbound and pushed onto currentlyPlayedTask; KillCardCommand is
				// wrapped last, so it runs before TerminateCommand and then next.
				HandController.Get.inventory.UnBindCard(card, false);
				
				GameStateController.Get.currentlyPlayedTask.Push(card);
				next = new TerminateCommand(next);
				next = new KillCardCommand(GameStateController.Get.GetDeck(card.type),next);
			}
			else
			{
				// USE: the card is shown, then its own use command runs before next.
				next = new AutoShowCardCommand(card, card.createUseCommand(next));
			}
		}

		isDone = true;
	}
}

class CardCallbackCommand : CallbackCommand
{
	public CardCallbackCommand(Command next = null)
	{
		this.next = next;
	}

	/// <summary>
	/// Completes when the card view hides, provided it was subscribed to onHide; removing itself
	/// keeps it from firing twice.
	/// </summary>
	public void OnDone()
	{
		CardViewController.Get.onHide -= OnDone;
		isDone = true;
	}
}
