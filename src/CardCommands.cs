/*
 * Builds command chains for previewing deck tops, choosing an investigation deck, development
 * draws, the special action, resting, and the submit and end steps around an action. Each execute
 * returns the command to run after it, so flows are composed by nesting constructors, and each
 * wrapper decides where control goes next. ModedCommand subclasses split into an interactive path
 * (notifications, card views, HUD) and a passive path that hands choices to the current
 * character's AI or resolves at once. Most actions are bracketed as ActionSubmitCommand, then the
 * work, then ActionEndCommand on the same UIAction switch. Resting reads a break flag that
 * BreakRestCommand sets earlier on the current character.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

//Shows/previews cards to the user
//A possible  cards parameter can be of any type (draw, trap, xp, etc)
class PreviewCardCommand : ModedCommand
{
	/// <summary>
	/// Deck-top cards to show; on execute each is instantiated and the list is handed to the
	/// DrawCardCallbackCommand as allCards.
	/// </summary>
	List<Card> cards;
	/// <summary>
	/// Only forwarded to DrawCardCallbackCommand, along with dontDiscardSetbeks; this class never
	/// reads either flag itself.
	/// </summary>
	bool discardAll;
	bool dontDiscardSetbeks;
	/// <summary>
	/// When true on the interactive path, cards are shown in SELECT_SIMPLE state and a click goes
	/// to the callback's OnCardSelected; otherwise they are shown in VIEW state.
	/// </summary>
	bool selectOne;

	public PreviewCardCommand(List<Card> cards, bool discardAll = false, bool dontDiscardSetbeks = false, bool selectOne = false, Command next = null)
	{
		this.next = next;
		this.cards = cards;
		this.discardAll = discardAll;
		this.dontDiscardSetbeks = dontDiscardSetbeks;
		this.selectOne = selectOne;
	}
	/// <summary>
	/// Skips a null result, so a GetTop that returned null adds nothing instead of making AddRange
	/// throw.
	/// </summary>
	static void SubmitCard(List<Card> cards, List<Card> cardsToSubmit)
	{
		if (cardsToSubmit != null)
		{
			cards.AddRange(cardsToSubmit);
		}
	}

	public override Command executePassive()
	{
		return executeCommand(false);
	}

	public override Command executeInteractive()
	{
		return executeCommand(true);
	}

	/// <summary>
	/// With no cards the preview is skipped and next is returned unchanged. Otherwise a
	/// DrawCardCallbackCommand that continues to next becomes the returned command, and it
	/// completes through OnDone, either when the card view hides or at once on the passive path.
	/// </summary>
	protected Command executeCommand(bool isInteractive)
	{

		if (cards.Count > 0)
		{
			DrawCardCallbackCommand drawCards = new DrawCardCallbackCommand(next, false, discardAll, dontDiscardSetbeks);
			// Subscribed before Show, so hiding the view completes the callback and lets the chain
			// move on.
			CardViewController.Get.onHide += drawCards.OnDone;
			drawCards.allCards = cards;
            foreach (Card item in cards)
            {
				// Must run before the select loop below, which assigns view.onCardSelected on each
				// card.
				item.Instatiate();
            }


			if (isInteractive)
			{

				if (selectOne)
				{
                    foreach (Card item in cards)
                    {
						item.view.onCardSelected = drawCards.OnCardSelected;
					}
					// In select mode the choice arrives through OnCardSelected; in plain preview
					// the HUD button only hides the card view, which fires onHide and so OnDone.
					HUDController.Get.renderDrawCards();
				}
				else
				{
					HUDController.Get.renderCardPreview(delegate () { CardViewController.Get.Hide(); });
				}

				CardViewController.Get.Show(cards, UICardBase.Action.Draw, UICardBase.Position.Any, selectOne ? UICardBase.State.SELECT_SIMPLE : UICardBase.State.VIEW);
			}
			else
			{
				// Nothing is shown passively, so completing here lets the chain continue without
				// waiting for onHide.
				drawCards.OnDone();
			}

			return drawCards;
		}

		return next;
	}


	/// <summary>
	/// Reads amount (default 1), discardAll, dontDiscardSetbeks, selectOne and the deck name from
	/// params. Deck tops are taken inside the delegate, so cards are read when the chain reaches
	/// it, not when the JSON is parsed, and the HideCardViewCommand wrapper runs before any new
	/// preview. The command handed to the delegate is what each preview continues to, and it is
	/// returned unchanged when nothing can be previewed.
	/// </summary>
	public static Command create(Hashtable json, Command success, Command fail)
	{
		Hashtable param = (Hashtable)json["params"];
		int amount = 1;
		bool discardAll = false;
		bool dontDiscardSetbeks = false;
		bool selectOne = false;
		List<Card> cards = new List<Card>();


		if (param["amount"] != null)
		{
			// The cast unboxes, so the parsed value must be a boxed int; a long or double here
			// throws InvalidCastException.
			amount = (int)param["amount"];
		}

		if (param["discardAll"] != null)
		{
			discardAll = (bool)param["discardAll"];
		}

		if (param["dontDiscardSetbeks"] != null)
		{
			dontDiscardSetbeks = (bool)param["dontDiscardSetbeks"];
		}

		if (param["selectOne"] != null)
		{
			selectOne = (bool)param["selectOne"];
		}

		// A missing deck leaves deckType null, which matches none of the special names below and
		// falls through to GetDeck.
		string deckType = (string)param["deck"];

		return new HideCardViewCommand(
			new CommandDelegateCommand(delegate (Command command)
			{
				// One preview per non-empty trail deck; an empty deck gives a null option. The
				// player picks through a three-option notification, the AI through
				// pickInvestigationDeck. If all three decks are empty nothing is previewed and the
				// delegate returns command.
				if (string.Compare(deckType, "SELECT_Investigation") == 0)
				{
					Command previewMagic = GameStateController.Get.TrailMagicDeck.GetCount() > 0 ? new PreviewCardCommand(GameStateController.Get.TrailMagicDeck.GetModel().GetTop(amount), discardAll, dontDiscardSetbeks, selectOne, command) : null;
					Command previewDiplomacy = GameStateController.Get.TrailDiplomacyDeck.GetCount() > 0 ? new PreviewCardCommand(GameStateController.Get.TrailDiplomacyDeck.GetModel().GetTop(amount), discardAll, dontDiscardSetbeks, selectOne, command) : null;
					Command previewCombat = GameStateController.Get.TrailCombatDeck.GetCount() > 0 ? new PreviewCardCommand(GameStateController.Get.TrailCombatDeck.GetModel().GetTop(amount), discardAll, dontDiscardSetbeks, selectOne, command) : null;

					if (previewMagic != null || previewDiplomacy != null || previewCombat != null)
					{
						if (GameStateController.Get.currentCharacter.isInteractiveMode())
						{
							return new NotificationCommand(NotificationSystem.MessageFactory.createMsgSelectInvestigationDeck(), previewMagic, previewDiplomacy, previewCombat);
						}
						else
						{
							CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
							return ai.pickInvestigationDeck(previewMagic, previewDiplomacy, previewCombat);
						}
					}
				}
				else if (string.Compare(deckType, "SELECT_Fate") == 0)
				{

					Command previewGood = GameStateController.Get.FateGoodDeck.GetCount() > 0 ? new PreviewCardCommand(GameStateController.Get.FateGoodDeck.GetModel().GetTop(amount), discardAll, dontDiscardSetbeks, selectOne, command) : null;
					Command previewBad = GameStateController.Get.FateBadDeck.GetCount() > 0 ? new PreviewCardCommand(GameStateController.Get.FateBadDeck.GetModel().GetTop(amount), discardAll, dontDiscardSetbeks, selectOne, command) : null;

					if (previewGood != null || previewBad != null)
					{
						if (GameStateController.Get.currentCharacter.isInteractiveMode())
						{
							// The three-slot notification is reused with the middle slot null,
							// good first and bad last; the AI receives the same layout.
							return new NotificationCommand(NotificationSystem.MessageFactory.createMsgSelectGoodOrBadFateDeck(), previewGood, null, previewBad);
						}
						else
						{
							CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
							return ai.pick(previewGood, null, previewBad);
						}
					}
				}
				else
				{					
					// Other names gather into one list: XP reads the current character's
					// development deck, Investigation takes amount cards from each trail deck
					// (amount 1 gives up to three cards), and any other name goes to GetDeck. This
					// branch always returns a preview, which passes straight to command if the
					// list stays empty.
					if (String.Compare(deckType, "XP") == 0)
					{
						SubmitCard(cards, GameStateController.Get.GetCharacterDevelopmentDeck(GameStateController.Get.currentCharacter.characterType).GetModel().GetTop(amount));
					}
					else if (String.Compare(deckType, "Investigation") == 0)
					{
						SubmitCard(cards, GameStateController.Get.TrailMagicDeck.GetModel().GetTop(amount));
						SubmitCard(cards, GameStateController.Get.TrailDiplomacyDeck.GetModel().GetTop(amount));
						SubmitCard(cards, GameStateController.Get.TrailCombatDeck.GetModel().GetTop(amount));
					}
					else
					{
						SubmitCard(cards, GameStateController.Get.GetDeck(deckType).GetModel().GetTop(amount));
					}

					return new PreviewCardCommand(cards, discardAll, dontDiscardSetbeks, selectOne, command);
				}

				return command;
			}, success
			)
		);
	}
}

// Things like Investigations
class InvestigationCommand : ModedCommand
{
	/// <summary>
	/// Draw chains, one per trail deck, built in the constructor after next is set, so each
	/// captures that continuation.
	/// </summary>
	Command magic;
	Command diplomacy;
	Command combat;




	/// <summary>
	/// Shared by all three chains and raised in place by a pending drawAdditionalInvestigation, so
	/// a raise persists for any later run of this instance.
	/// </summary>
	int amount;
 
	public InvestigationCommand(Command next = null, int amount = 1, bool notAction = false, bool isDiscardAllRemaing = false, bool isResolveAllRemaingSetback = false, bool isResolveOneRemaingSetback = false, bool isDrawDiscarded = false, bool isResolveAll = false)
	{
		this.next = next;
		this.amount = amount;

		magic = createDrawInvestigationCardCommand(GameStateController.Get.TrailMagicDeck, notAction, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded, isResolveAll);
		diplomacy = createDrawInvestigationCardCommand(GameStateController.Get.TrailDiplomacyDeck, notAction, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded, isResolveAll);
		combat = createDrawInvestigationCardCommand(GameStateController.Get.TrailCombatDeck, notAction, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded, isResolveAll);
		
		

	}

	/// <summary>
	/// With notAction the draw runs alone; otherwise it is bracketed by submit and end on the
	/// investigation action switch, so the action's triggers and state sync happen around the draw.
	/// </summary>
	Command createDrawInvestigationCardCommand(UIDeck deck, bool notAction = false, bool isDiscardAllRemaing = false, bool isResolveAllRemaingSetback = false, bool isResolveOneRemaingSetback = false, bool isDrawDiscarded = false, bool isResolveAll = false)
	{
		if (notAction)
		{
			return createSimpleDrawInvestigationCardCommand(next,deck, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded,  isResolveAll);
		}

		return new ActionSubmitCommand(HandController.Get.investigationActionSwitch,
										createSimpleDrawInvestigationCardCommand(
											new ActionEndCommand(HandController.Get.investigationActionSwitch, next)
                                            , deck, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded, isResolveAll
                                        )
									);
	}

	Command createSimpleDrawInvestigationCardCommand(Command next, UIDeck deck, bool isDiscardAllRemaing = false, bool isResolveAllRemaingSetback = false, bool isResolveOneRemaingSetback = false, bool isDrawDiscarded = false, bool isResolveAll = false)
    {
		//command used to get new Command for drawing the cards from deck
		
		return new CommandDelegateCommand(delegate (Command command)
		{
			// A pending bonus is consumed once: added to amount and reset on the character. E.g.
			// amount 1 with bonus 2 draws 3.
			if(GameStateController.Get.currentCharacter.drawAdditionalInvestigation > 0)
			{
				amount += GameStateController.Get.currentCharacter.drawAdditionalInvestigation;
				GameStateController.Get.currentCharacter.drawAdditionalInvestigation = 0;
			}
			// Built at run time so the bonus and resolveAllDrawn are read when the draw happens;
			// InvestigationTrapCommand runs after the draw and then continues to this chain's
			// next. resolveAllDrawn is cleared right after, so it affects only this draw.
			command = new DrawCardStartCommand(deck, amount, new InvestigationTrapCommand(deck, command), null, isDiscardAllRemaing, isResolveAllRemaingSetback, isResolveOneRemaingSetback, isDrawDiscarded, (GameStateController.Get.currentCharacter.resolveAllDrawn || isResolveAll));
			GameStateController.Get.currentCharacter.resolveAllDrawn = false;
			return command;
		}, next);
		
	}

	public override Command executeInteractive()
	{
		// The player chooses a deck through a notification whose three options are the prebuilt
		// chains; the AI gets the same three.
		return new NotificationCommand(NotificationSystem.MessageFactory.createMsgActionInvestigation(), magic, diplomacy, combat);
	}

	public override Command executePassive()
	{
		CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
		return ai.pickInvestigationDeck(magic, diplomacy, combat);
	}

}

class DevelopmentCommand : ModedCommand
{

	public DevelopmentCommand(Command next = null)
	{
		this.next = next;
	}

	public override Command executeInteractive()
	{
		// The passive chain is the notification's body, placed after ActionSubmitCommand, so
		// interactive play submits the development action before drawing.
		return new NotificationCommand(NotificationSystem.MessageFactory.createMsgActionDevelopment(), new ActionSubmitCommand(HandController.Get.developmentActionSwitch, executePassive()));

	}

	public override Command executePassive()
	{
		// Draws 2 cards from the current character's XPDeck and then closes the development action
		// switch.
		return new DrawCardStartCommand(GameStateController.Get.currentCharacter.XPDeck, 2, new ActionEndCommand(HandController.Get.developmentActionSwitch, next), null, true);
	}
}

class SpecialCommand : Command
{
	public SpecialCommand(Command next = null)
	{
		this.next = next;
	}

	public override Command execute()
	{
		// The character builds its own special chain and is given ActionEndCommand on the special
		// switch as its continuation.
		return GameStateController.Get.currentCharacter.getSpecialCommand(new ActionEndCommand(HandController.Get.specialActionSwitch, next));
	}
}

class RestCommand : Command
{
	ActionSlot actionSlot;

	public RestCommand(ref ActionSlot actionSlot, Command next = null )
	{
		this.next = next;
		this.actionSlot = actionSlot;
	}

	/// <summary>
	/// A normal rest heals 2 regular and 1 severe wound, marks the slot used and brackets the heal
	/// with submit and end on the heal switch; an interactive player first sees a wounds
	/// notification. If a break was requested, the second chain marks the slot used and submits and
	/// ends the heal action without healing. Both continue to next.
	/// </summary>
	public override Command execute()
	{
		int amountRegularWounds = 2;
		int amountSevereWounds = 1;
		return
			new VerifyBreakRestCommand(
				new CommandDelegateCommand(delegate (Command command)
				{
					// Built inside out: ActionEndCommand follows the heal, the slot mark precedes
					// it, and ActionSubmitCommand is wrapped last so it runs first.
					command =
					new DelegateCommand(() => { actionSlot |= ActionSlot.Used; },
						new HealCommand(amountRegularWounds, amountSevereWounds, true, new ActionEndCommand(HandController.Get.healActionSwitch, command)));
						command = new ActionSubmitCommand(HandController.Get.healActionSwitch, command);

						if (GameStateController.Get.currentCharacter.isInteractiveMode())
						{
							command = new NotificationCommand(NotificationSystem.MessageFactory.createMsgRemoveWounds(true, amountRegularWounds, amountSevereWounds), command);
						}					

						return command;
					}, next)
				, new CommandDelegateCommand(delegate (Command command)
				{
					command =
					new DelegateCommand(() => { actionSlot |= ActionSlot.Used; },
						new ActionEndCommand(HandController.Get.healActionSwitch, command));
						command = new ActionSubmitCommand(HandController.Get.healActionSwitch, command);

						return command;
					}, next)
				);
	}
}

/// <summary>
/// Picks between the rest chain, stored as next, and the break chain. The flag is cleared when
/// used, so one BreakRestCommand affects only the next check.
/// </summary>
class VerifyBreakRestCommand : Command
{
	Command endRest;
	public VerifyBreakRestCommand(Command makeRest, Command endRest)
	{
		next = makeRest;

		this.endRest = endRest;
	}

	public override Command execute()
	{
		if (GameStateController.Get.currentCharacter.isBreakRestAction)
		{
			GameStateController.Get.currentCharacter.isBreakRestAction = false;

			next = endRest;
		}

		return next;
	}
}

class BreakRestCommand : Command
{
	public BreakRestCommand(Command next = null)
	{
		this.next = next;
	}

	public override Command execute()
	{
		// Only sets the flag; the effect appears when a later VerifyBreakRestCommand runs.
		GameStateController.Get.currentCharacter.isBreakRestAction = true;

		return next;
	}

	public static Command create(Hashtable json, Command success, Command fail)
	{
		return new BreakRestCommand(success);
	}
}


//switching to active mode
class ActionSubmitCommand : CallbackCommand
{
	UIAction actionSwitch;

	public ActionSubmitCommand(UIAction actionSwitch, Command next = null)
	{
		this.next = next;
		this.actionSwitch = actionSwitch;
	}

	/// <summary>
	/// Marks the hand as submitting, hides map info, puts the switch into interactive use, logs the
	/// activity and syncs the character to remote players. Because next is reassigned around the
	/// original continuation, the returned order is ActionExecute dispatch, then ActionSubmit
	/// dispatch, then the original next.
	/// </summary>
	public override Command execute()
	{
		HandController.Get.isActionSubmit = true;


		//after executing the action cmds will execute
		next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.ActionSubmit, next);

		HUDController.Get.hideMapInfo();
		actionSwitch.makeUse(UIAction.InUseMode.Interactive, true);

		ActivityController.Get.SubmitAndBrodcast(actionSwitch.GetActivityIcon(), "ActivityPerformedAction", false, actionSwitch.GetLabelKey());

		RemoteController.Get.BroadcastMessage(new CharacterStateSyncRemoteMessage(GameStateController.Get.currentCharacter));


		//before we execute the cmds to execute we put that cmds to the list of triggers
		return new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.ActionExecute, next);
	}

	public static Command create(Hashtable json, Command success, Command fail)
	{
		Hashtable param = (Hashtable)json["params"];
		UIAction.ActionTag actionTag = UIAction.ActionTag.Unknown;
        // The Unknown default is always overwritten here by the parsed tag.
        actionTag = EnumUtils.Parse<UIAction.ActionTag>((string)param["actionTag"]).Value;
		return new ActionSubmitCommand(ActionsTools.GetUIActionByTag(actionTag), success);
	}
}

class ActionEndCommand : CallbackCommand
{
	UIAction actionSwitch;

	public ActionEndCommand(UIAction actionSwitch, Command next = null)
	{
		this.next = next;
		this.actionSwitch = actionSwitch;
	}

	/// <summary>
	/// Completes the switch, reports the finished action and syncs the character. The returned
	/// order is ActionEnd dispatch, then the reset of action mode and isActionSubmit, then the
	/// original next, so ActionEnd triggers still run while isActionSubmit is true.
	/// </summary>
	public override Command execute()
	{
		actionSwitch.completedInUse();
		GameStateController.Get.actionFinished();

		RemoteController.Get.BroadcastMessage(new CharacterStateSyncRemoteMessage(GameStateController.Get.currentCharacter));

		next = new DelegateCommand(() =>
		{
			HandController.Get.SetActionMode(false, true);
			HandController.Get.isActionSubmit = false;
		}
			, next);

		//logic command will be executed right after the task/actions will be finished (ex.PreventCommand)
		next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.ActionEnd, next, true); 

		return next;
	}
}
