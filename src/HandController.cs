using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hand of the hero shown at the bottom of the board: the action buttons, the inventory piles
/// and the quest. A click on an action starts its command; while wounds or bad fate are being
/// placed on the actions, a click chooses the action to place on. The hand is disabled while any
/// owner (card view, notification, dice roll, game state) holds it.
/// </summary>
public class HandController : MonoBehaviour
{
	private enum PlaceMode
	{
		None,
		Wound,
		BadFate,
		PoisonWound
	}

	public static HandController Get { get; private set; }

	public Inventory inventory;
	public DelayInfoController delayedInfo;

	public UIAction moveActionSwitch;
	public UIAction fastMoveActionSwitch;
	public UIAction investigationActionSwitch;
	public UIAction developmentActionSwitch;
	public UIAction specialActionSwitch;
	public UIAction healActionSwitch;
	public UIAction firstWoundSlotActionSwitch;
	public UIAction secondWoundSlotActionSwitch;

	public UIWidget handPanel;
	public UILabel characterName;
	public UILabel goldLabel;

	public bool isActionSubmit;
	public bool isPlaceInProgress;
	public bool isTrapDrawn;
	public bool skipConsumeAction;

	public Action<GameObject> onCancelAction;
	public Action onPlacingActionFinished;
	public Action onShowQuest;
	public Action onHideQuest;
	public event Action onEnableChange;
	public event Action onHandCharacterSwitch;

	public Character currentCharacter { get; private set; }
	public UIAction currentAction { get; private set; }
	public UIAction lastAction { get; private set; }

	private HashSet<object> disablers = new HashSet<object>();
	private bool actionMode;
	private PlaceMode placeMode = PlaceMode.None;
	private Func<int, NotificationSystem.Message> placeMessage;
	private int placeLeft;
	private ActionSlot placeWoundSlot;

	public bool isFastActionMove
	{
		get { return currentAction != null && currentAction == fastMoveActionSwitch; }
	}

	private void Awake()
	{
		Get = this;
		foreach (UIAction action in Actions())
		{
			action.onAction = () => OnAction(action);
			action.onCancel = OnCancelAction;
		}
	}

	private UIAction[] Actions()
	{
		return new[] { moveActionSwitch, fastMoveActionSwitch, investigationActionSwitch, developmentActionSwitch, specialActionSwitch, healActionSwitch, firstWoundSlotActionSwitch, secondWoundSlotActionSwitch };
	}

	private ActionSlot Slot(UIAction action)
	{
		return currentCharacter.characterActions.GetActionSlotByTag(action.actionTag);
	}

	#region state

	public bool IsEnabled()
	{
		return disablers.Count == 0;
	}

	public bool IsActionMode()
	{
		return actionMode;
	}

	public bool IsNonePlacingMode()
	{
		return placeMode == PlaceMode.None;
	}

	/// <summary>
	/// The hand belongs to the hero whose turn it is and that hero is played on this device.
	/// </summary>
	public bool isInteractiveMode()
	{
		return currentCharacter != null && currentCharacter == GameStateController.Get.currentCharacter && currentCharacter.isInteractiveMode();
	}

	/// <summary>
	/// Each owner disables the hand until it enables it again; the buttons and the piles follow
	/// whenever the hand turns on or off. updateInventory redraws them even when it does not.
	/// </summary>
	public void SetEnabled(bool isEnable, object owner, bool updateInventory = true)
	{
		bool wasEnabled = IsEnabled();
		if (isEnable)
		{
			disablers.Remove(owner);
		}
		else
		{
			disablers.Add(owner);
		}
		if (updateInventory || wasEnabled != IsEnabled())
		{
			RefreshInventory();
			updateActionIcons();
		}
		if (wasEnabled != IsEnabled() && onEnableChange != null)
		{
			onEnableChange();
		}
	}

	/// <summary>
	/// Action mode lasts while an action, a roll or a placement on the board runs. Leaving it with
	/// updateActions ends the current action, redraws the buttons and asks for the next action.
	/// </summary>
	public void SetActionMode(bool isActionMode, bool updateActions = false)
	{
		actionMode = isActionMode;
		if (!isActionMode && updateActions && currentAction != null)
		{
			lastAction = currentAction;
			currentAction = null;
			HUDController.Get.showAction(null);
			HUDController.Get.renderDefault();
		}
		RefreshInventory();
		if (updateActions)
		{
			updateActionIcons();
		}
		else if (isActionMode)
		{
			disableAllActions();
		}
	}

	/// <summary>
	/// The piles open while the hero whose turn it is is played on this device, also those of another
	/// hero shown from the carousel: its cards can be looked at and its support quest completed.
	/// </summary>
	private void RefreshInventory()
	{
		Character playing = GameStateController.Get.currentCharacter;
		if (currentCharacter != null)
		{
			inventory.SetEnable(IsEnabled() && playing != null && playing.isInteractiveMode(), actionMode);
		}
	}

	/// <summary>
	/// The hand panel shows once a hero's decks are bound to it.
	/// </summary>
	public void switchCharcter(Character character)
	{
		if (currentCharacter != null)
		{
			currentCharacter.onGoldChanged -= OnGoldChanged;
		}
		currentCharacter = character;
		character.onGoldChanged += OnGoldChanged;
		inventory.init();
		NGUITools.SetActive(handPanel.gameObject, true);
		updateUILabels();
		updateActionIcons();
		RefreshInventory();
		if (onHandCharacterSwitch != null)
		{
			onHandCharacterSwitch();
		}
	}

	private void OnGoldChanged(bool isAdd)
	{
		goldLabel.text = currentCharacter.gold.ToString();
	}

	public void updateUILabels()
	{
		characterName.text = currentCharacter.avatarName;
		goldLabel.text = currentCharacter.gold.ToString();
		specialActionSwitch.SetLabel(currentCharacter.SpecialActionLabelKey);
		specialActionSwitch.SetIcons(currentCharacter.SpecialActionIconName);
	}

	private void OnLocalize(DynamicLocalization localization)
	{
		if (currentCharacter != null)
		{
			updateUILabels();
		}
	}

	public void HideQuest()
	{
		if (onHideQuest != null)
		{
			onHideQuest();
		}
	}

	#endregion

	#region actions

	/// <summary>
	/// Clears the action of the turn and draws every action from its slot.
	/// </summary>
	public void ResetActions()
	{
		currentAction = null;
		lastAction = null;
		actionMode = false;
		placeMode = PlaceMode.None;
		foreach (UIAction action in Actions())
		{
			action.Reset(Slot(action));
		}
		updateActionIcons();
	}

	/// <summary>
	/// An action can be started when the hand is the playing hero's, enabled and idle, a turn
	/// action is left and the action has something to do; the running action keeps its cancel
	/// button.
	/// </summary>
	public void updateActionIcons()
	{
		if (currentCharacter == null)
		{
			return;
		}
		if (placeMode != PlaceMode.None)
		{
			ShowPlaceTargets();
			return;
		}
		bool canAct = isInteractiveMode() && IsEnabled() && !actionMode && GameStateController.Get.actionsInThisTurn > 0;
		foreach (UIAction action in Actions())
		{
			if (action == currentAction)
			{
				action.button.DispatchInUse();
			}
			else
			{
				action.UpdateView(Slot(action), canAct && IsAvailable(action));
			}
		}
	}

	/// <summary>
	/// As for the AI, an action used this turn is not taken again (move and fast move share one use).
	/// </summary>
	private bool IsAvailable(UIAction action)
	{
		CharacterActions actions = currentCharacter.characterActions;
		bool active = actions.isActive(Slot(action));
		switch (action.actionTag)
		{
			case UIAction.ActionTag.Move:
				return !actions.isMoveUsed();
			case UIAction.ActionTag.FastMove:
				return !actions.isMoveUsed() && currentCharacter.location.CountMoveDestinations(2) > 0;
			case UIAction.ActionTag.Development:
				return active && currentCharacter.XPDeck.GetCount() > 0;
			case UIAction.ActionTag.Special:
				return active && currentCharacter.isSpecialActionPossible;
			case UIAction.ActionTag.Heal:
				return active && actions.anyActionToHeal();
			case UIAction.ActionTag.Investigation:
				return active;
		}
		return false;
	}

	public void disableAllActions()
	{
		if (currentCharacter == null)
		{
			return;
		}
		foreach (UIAction action in Actions())
		{
			if (action != currentAction)
			{
				action.UpdateView(Slot(action), false);
			}
		}
	}

	/// <summary>
	/// The player's click and the AI's passive use both arrive here. During a placement the action
	/// is the chosen target; otherwise its command is started, after a foul fate card when the action
	/// carries bad fate. A fast move draws a foul fate card after moving.
	/// </summary>
	private void OnAction(UIAction action)
	{
		if (placeMode != PlaceMode.None)
		{
			Place(action);
			return;
		}
		if (isInteractiveMode() && !IsEnabled())
		{
			return;
		}
		currentAction = action;
		HUDController.Get.showAction(action);
		HUDController.Get.renderEmpty();
		SetActionMode(true);
		// In use once the foul fate has run: an ignored foul fate resets the button first.
		CommandDispatcher.Get.SubmitCommand(new BadFateActionCommand(action, Slot(action), new DelegateCommand(action.button.DispatchInUse, CreateCommand(action))));
	}

	private Command CreateCommand(UIAction action)
	{
		switch (action.actionTag)
		{
			case UIAction.ActionTag.Move:
				return new MoveCommand(1, false, null);
			case UIAction.ActionTag.FastMove:
				return new MoveCommand(2, true, null);
			case UIAction.ActionTag.Investigation:
				return new InvestigationCommand();
			case UIAction.ActionTag.Development:
				return new DevelopmentCommand();
			case UIAction.ActionTag.Special:
				return new SpecialCommand();
			default:
				return new RestCommand(ref currentCharacter.characterActions.actionHeal);
		}
	}

	/// <summary>
	/// An action that waits for a choice (a move's destination) can be taken back before it is
	/// submitted; its chain is dropped by the onCancelAction handler and the hand is idle again.
	/// </summary>
	public void OnCancelAction()
	{
		if (isActionSubmit || onCancelAction == null)
		{
			return;
		}
		onCancelAction(gameObject);
		onCancelAction = null;
		HUDController.Get.hideMapInfo();
		SetActionMode(false, true);
	}

	#endregion

	#region placing on actions

	internal void enterPlaceWound(PlaceWoundInternalCommand command)
	{
		placeWoundSlot = command.woundSlot;
		EnterPlacing(PlaceMode.Wound, command, command.getPlaceMessage);
	}

	internal void enterPlaceBadFate(PlaceBadFateOnActionCommand command)
	{
		EnterPlacing(PlaceMode.BadFate, command, command.getPlaceMessage);
	}

	internal void enterWoundToPoisoned(PlacePoisonWoundInternalCommand command)
	{
		EnterPlacing(PlaceMode.PoisonWound, command, command.getPlaceMessage);
	}

	private void EnterPlacing(PlaceMode mode, IPlaceable placeable, Func<int, NotificationSystem.Message> message)
	{
		placeMode = mode;
		placeMessage = message;
		placeLeft = placeable.getAmount();
		ShowPlaceTargets();
		ShowPlaceMessage();
	}

	private void ShowPlaceMessage()
	{
		if (currentCharacter.isInteractiveMode())
		{
			HUDController.Get.notificationSystem.PublishOrUpdate(placeMessage(placeLeft));
		}
	}

	/// <summary>
	/// A wound goes on an unwounded action (Yarpen's two extra slots too), bad fate on an action
	/// without bad fate, and a poisoned wound turns a plain wound severe. Rest takes no wound.
	/// </summary>
	private bool IsPlaceTarget(UIAction action)
	{
		bool extraSlot = action == firstWoundSlotActionSwitch || action == secondWoundSlotActionSwitch;
		ActionSlot slot = Slot(action);
		switch (placeMode)
		{
			case PlaceMode.Wound:
				return action != healActionSwitch && (slot & ActionSlot.WoundAndPoison) == ActionSlot.Active
					&& (!extraSlot || currentCharacter.characterActions.additionalWoundSlotsAvailable);
			case PlaceMode.BadFate:
				return !extraSlot && (slot & ActionSlot.BadFate) == ActionSlot.Unknown;
			default:
				return !extraSlot && action != healActionSwitch && (slot & ActionSlot.Wound) == ActionSlot.Wound;
		}
	}

	private void ShowPlaceTargets()
	{
		foreach (UIAction action in Actions())
		{
			if (IsPlaceTarget(action))
			{
				action.PlaceStart(Slot(action), placeMode == PlaceMode.BadFate ? ActionSlot.BadFate : placeMode == PlaceMode.Wound ? ActionSlot.WoundAndPoison : ActionSlot.Wound, placeMode == PlaceMode.PoisonWound);
			}
			else
			{
				action.UpdateView(Slot(action), false);
			}
		}
	}

	private void Place(UIAction action)
	{
		if (!IsPlaceTarget(action))
		{
			return;
		}
		CharacterActions actions = currentCharacter.characterActions;
		if (placeMode == PlaceMode.Wound)
		{
			actions.placeWound(placeWoundSlot, action.actionTag);
		}
		else if (placeMode == PlaceMode.BadFate)
		{
			actions.placeBadFate(action.actionTag);
		}
		else
		{
			actions.SetActionSlotByTag(action.actionTag, (Slot(action) & ~ActionSlot.Wound) | ActionSlot.Poison);
			RemoteController.Get.BroadcastMessage(new WoundPoisonExecuteRemoteMessage(action.actionTag));
		}
		placeLeft--;
		if (placeLeft > 0 && Array.Exists(Actions(), IsPlaceTarget))
		{
			ShowPlaceTargets();
			ShowPlaceMessage();
			return;
		}
		placeMode = PlaceMode.None;
		foreach (UIAction a in Actions())
		{
			a.Reset(Slot(a));
		}
		HUDController.Get.notificationSystem.ManualColapse(() =>
		{
			updateActionIcons();
			if (onPlacingActionFinished != null)
			{
				onPlacingActionFinished();
			}
		});
	}

	#endregion
}
