/*
 * Builds the in-game interface in code, after the board exists. Build makes sure the localization
 * and playlist singletons exist, creates the HUD root with its controller, message template and
 * notification system, then adds the card viewer, hand, carousel, dice and activity feed in that
 * order. Hand and Carousel read GameStateController.Get: they move themselves under the board
 * view's start transition and make a tile for each of the turn switcher's characters, so
 * BoardScene.Build must have run and its controller must be active. The helpers read many widget
 * fields of a component right after adding it, renaming and reparenting those widgets rather than
 * creating them.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Model;

/// <summary>
/// The in-game interface of the scene, joined as the scene joins it: the localization, the HUD with
/// its hint line and notifications, the hero's hand (actions and inventory piles), the player
/// carousel, the card viewer, the dice and their result panel, the activity feed, the tooltip and
/// the board camera. NGUI widgets of the scripts are filled by the engine stand-in; the game's own
/// objects are made here. Call after BoardScene.Build().
/// </summary>
public static class HudScene
{
	/// <summary>
	/// Inactive root for the HUD templates: the message, the roll result item and the activity
	/// item. Their copies are the only live ones. Build creates the root before any helper uses it.
	/// </summary>
	static GameObject prefabs;

	public static GameObject Build()
	{
		prefabs = new GameObject("HudPrefabs");
		prefabs.SetActive(false);
		// Each singleton is created only if none exists yet, so building again does not add a
		// second localization or playlist object.
		if (DynamicLocalization.instance == null)
			new GameObject("Localization").AddComponent<DynamicLocalization>();
		if (PlaylistSwitcher.Get == null)
			new GameObject("PlaylistSwitcher").AddComponent<PlaylistSwitcher>();

		GameObject hud = new GameObject("HUD");
		hud.AddComponent<UIRoot>();
		HUDController controller = hud.AddComponent<HUDController>();
		// The HUD controller gets the message template and the notification system before the
		// other parts are built.
		controller.messagePrefab = HudMessagePrefab();
		controller.notificationSystem = Notifications(hud);
		Child(hud, "Tooltip").AddComponent<UIFixedTooltip>();
		// The map selection info's confirm and cancel buttons get the distinct names MapConfirm
		// and MapCancel, and the panel starts hidden.
		MapSelectionInfoController mapInfo = Child(hud, "MapSelectionInfo").AddComponent<MapSelectionInfoController>();
		mapInfo.confirmButton.gameObject.name = "MapConfirm";
		mapInfo.cancelButton.gameObject.name = "MapCancel";
		mapInfo.Hide();
		Child(hud, "NotifyInteractable").AddComponent<NotifyInteractableController>();
		new GameObject("BoardCamera").AddComponent<BoardCameraController>();
		// All five parts start under the HUD. Hand and Carousel then move under the board view, so
		// this order also means the view must exist by then.
		CardView(hud);
		Hand(hud);
		Carousel(hud);
		Dice(hud);
		Activity(hud);
		return hud;
	}

	/// <summary>
	/// Template for HUD messages: the button listener's object gets a button and a disabler, and
	/// the button label moves under the button so it follows it.
	/// </summary>
	static GameObject HudMessagePrefab()
	{
		GameObject prefab = Child(prefabs, "HudMessage");
		prefab.AddComponent<Animation>();
		HudMessage message = prefab.AddComponent<HudMessage>();
		message.buttonListener.gameObject.name = "HudButton";
		message.buttonListener.gameObject.AddComponent<UIButton>();
		message.buttonListener.gameObject.AddComponent<UIButtonDisabler>();
		message.buttonLabel.transform.parent = message.buttonListener.transform;
		return prefab;
	}

	/// <summary>
	/// Builds the notification system. Its title, content and line widgets move under a hidden
	/// fading panel, which also holds the die, the turn message and the action panel with one
	/// answer set per kind of prompt.
	/// </summary>
	static NotificationSystem Notifications(GameObject hud)
	{
		GameObject root = Child(hud, "Notifications");
		NotificationSystem system = root.AddComponent<NotificationSystem>();
		system.view.gameObject.AddComponent<Animation>();
		system.panel = Tweened<UITweenable>(root, "NotificationPanel");
		GameObject panel = system.panel.gameObject;
		foreach (Component widget in new Component[] { system.title, system.content, system.line })
			widget.transform.parent = panel.transform;
		system.die = Child(panel, "Die").AddComponent<UIDie>();
		GameObject turn = Child(panel, "TurnMessage");
		system.turnMessage = turn.AddComponent<UITurnMessage>();
		// The turn message's title is a separate UIMessage child of the turn message.
		system.turnMessage.title = Child(turn, "TurnTitle").AddComponent<UIMessage>();

		GameObject actions = Child(panel, "Action");
		NotificationActionPanel action = system.action = actions.AddComponent<NotificationActionPanel>();
		action.submitPanel = Answers<NotificationAction>(actions, "SubmitPanel");
		action.confirmationPanel = Answers<NotificationAction>(actions, "ConfirmationPanel");
		// The last three arguments are the localization keys for submit, cancel and other. The
		// leads prompt shows LeadMagic, LeadDiplomacy and LeadCombat on its three buttons, and the
		// enemy, investigation and dice prompts do the same with their keys. The other panels pass
		// no keys.
		action.leadsPanel = Answers<NotificationAction>(actions, "LeadsPanel", "LeadMagic", "LeadDiplomacy", "LeadCombat");
		action.enemyPanel = Answers<NotificationAction>(actions, "EnemyPanel", "EnemySmall", "EnemyMedium", "EnemyBig");
		action.resultPanel = Answers<NotificationActionResult>(actions, "ResultPanel");
		action.charactersPanel = Answers<NotificationActionCharacters>(actions, "CharactersPanel");
		action.investigationPanel = Answers<NotificationAction>(actions, "InvestigationPanel", "DeckMagic", "DeckDiplomacy", "DeckCombat");
		action.drawPanel = Answers<NotificationActionDraw>(actions, "DrawPanel");
		action.dicePanel = Answers<NotificationAction>(actions, "DicePanel", "Die1", "Die2", "Die3");
		return system;
	}

	// Answer buttons are named after the panel ("LeadsPanelSubmit"), their labels sit on them.
	static T Answers<T>(GameObject parent, string name, string submitKey = null, string cancelKey = null, string otherKey = null) where T : NotificationAction
	{
		GameObject go = Child(parent, name);
		// The answer set stays inactive while its keys are set, so it wakes with them; keys not
		// passed stay null.
		go.SetActive(false);
		T answers = go.AddComponent<T>();
		answers.submitKey = submitKey;
		answers.cancelKey = cancelKey;
		answers.otherKey = otherKey;
		// All three buttons are named and get their labels, even when their key is null.
		Label(answers.submitButton, answers.submitLabel, name + "Submit");
		Label(answers.cancelButton, answers.cancelLabel, name + "Cancel");
		Label(answers.otherButton, answers.otherLabel, name + "Other");
		return answers;
	}

	/// <summary>
	/// Renames the button and puts its label under it, so the label moves and hides with the
	/// button.
	/// </summary>
	static void Label(Component button, UILabel label, string name)
	{
		button.gameObject.name = name;
		label.transform.parent = button.transform;
	}

	/// <summary>
	/// The viewer holds a scroll panel whose CardItems child takes the viewed cards, and a drag
	/// collider, inactive at start, that drags the scroll view. The view is switched on only after
	/// the controller has both.
	/// </summary>
	static void CardView(GameObject hud)
	{
		GameObject view = Child(hud, "CardView");
		view.SetActive(false);
		GameObject scroll = Child(view, "CardScroll");
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIScrollView>();
		CardViewController controller = view.AddComponent<CardViewController>();
		controller.viewItems = Child(scroll, "CardItems").transform;
		controller.dragCollider = Child(view, "DragCollider");
		controller.dragCollider.AddComponent<UIDragScrollView>();
		controller.dragCollider.SetActive(false);
		view.SetActive(true);
	}

	/// <summary>
	/// The hand is built inactive, and its panel is also inactive. The name and gold labels, the
	/// inventory, the delay info and one action switch per action tag are set before the hand
	/// object is switched on; the panel itself stays off.
	/// </summary>
	static void Hand(GameObject hud)
	{
		GameObject handObject = Child(hud, "Hand");
		handObject.SetActive(false);
		HandController hand = handObject.AddComponent<HandController>();
		GameObject panel = hand.handPanel.gameObject;
		panel.SetActive(false);
		foreach (Component label in new Component[] { hand.characterName, hand.goldLabel })
			label.transform.parent = panel.transform;
		hand.inventory = Inventory(panel);
		DelayInfoController delay = Child(panel, "DelayInfo").AddComponent<DelayInfoController>();
		// The delay label sits under its own fading child, so it fades with it.
		delay.tweener = Tweened<UITweenable>(delay.gameObject, "DelayTweener");
		delay.label.transform.parent = delay.tweener.transform;
		hand.delayedInfo = delay;
		// The special action and the two wound slots pass no label key, so their labels get no
		// UIDynamicLocalize.
		hand.moveActionSwitch = Action(panel, "MoveAction", UIAction.ActionTag.Move, "ActionButtonMove");
		hand.fastMoveActionSwitch = Action(panel, "FastMoveAction", UIAction.ActionTag.FastMove, "ActionButtonFastMove");
		hand.investigationActionSwitch = Action(panel, "InvestigationAction", UIAction.ActionTag.Investigation, "ActionButtonInvestigation");
		hand.developmentActionSwitch = Action(panel, "DevelopmentAction", UIAction.ActionTag.Development, "ActionButtonDevelopment");
		hand.specialActionSwitch = Action(panel, "SpecialAction", UIAction.ActionTag.Special, null);
		hand.healActionSwitch = Action(panel, "HealAction", UIAction.ActionTag.Heal, "ActionButtonHeal");
		hand.firstWoundSlotActionSwitch = Action(panel, "FirstWoundSlot", UIAction.ActionTag.FirstWound, null);
		hand.secondWoundSlotActionSwitch = Action(panel, "SecondWoundSlot", UIAction.ActionTag.SecondWound, null);
		handObject.SetActive(true);
		// The hand belongs to the board's view (an interface root of its own), which folds away on the
		// way back to the menu.
		GameObject view = GameStateController.Get.gameStartTransition.gameObject;
		view.AddComponent<UIRoot>();
		// The hand is moved after it has been switched on. The view starts inactive in BoardScene,
		// so the hand stays hidden in the hierarchy until the view is shown.
		handObject.transform.parent = view.transform;
	}

	/// <summary>
	/// Builds one action switch inactive. The collider and button are added before UIAction, so it
	/// wakes with them. The switch also gets covers for wound, poison and bad fate, plus the
	/// place-here and place-selected states.
	/// </summary>
	static UIAction Action(GameObject hand, string name, UIAction.ActionTag tag, string labelKey)
	{
		GameObject go = Child(hand, name);
		go.SetActive(false);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>();
		UIAction action = go.AddComponent<UIAction>();
		action.actionTag = tag;
		action.actionLabel.gameObject.name = name + "Label";
		if (labelKey != null)
			action.actionLabel.gameObject.AddComponent<UIDynamicLocalize>().key = labelKey;
		// The icon name comes from the tag's enum name: ActionTag.FastMove gives
		// "Action-Icon-FastMove".
		action.SetIcons("Action-Icon-" + tag);
		action.button = go.AddComponent<UIActionButton>();
		action.wound = Child(go, "WoundCover").AddComponent<UICoverState>();
		action.poison = Child(go, "PoisonCover").AddComponent<UICoverState>();
		action.badFate = Child(go, "BadFateCover").AddComponent<UICoverState>();
		action.placeState = Child(go, "PlaceHere").AddComponent<UIButtonState>();
		action.placeSelectedState = Child(go, "PlaceSelected").AddComponent<UIPlaceState>();
		// Placement confirm and cancel buttons are named after their action, for example
		// HealActionPlaceConfirm, so each action's pair has its own names.
		action.placeSelectedState.confirmButton.gameObject.name = name + "PlaceConfirm";
		action.placeSelectedState.cancelButton.gameObject.name = name + "PlaceCancel";
		go.SetActive(true);
		return action;
	}

	// The player carousel: a tile for each hero with its points, quests and support quest (shown
	// while the hero plays); a click on a tile shows that hero in the hand.
	static void Carousel(GameObject hud)
	{
		GameObject go = Child(hud, "PlayerCarusel");
		go.SetActive(false);
		List<PlayerCaruselElement> tiles = new List<PlayerCaruselElement>();
		// Tiles follow the turn switcher's characters, so the carousel order is the order of play
		// set in BoardScene. Each tile is named after the hero's object, for example GeraltTile.
		foreach (Character hero in GameStateController.Get.turnSwitcher.characters)
		{
			GameObject tileObject = Child(go, hero.name + "Tile");
			tileObject.AddComponent<Animation>();
			tileObject.AddComponent<UIButton>();
			// The tile is added as PlayerCaruselVerticalElement and kept as PlayerCaruselElement,
			// the type the controller's array holds.
			PlayerCaruselElement tile = tileObject.AddComponent<PlayerCaruselVerticalElement>();
			tile.character = hero;
			tile.fxDispatcher = tileObject.AddComponent<FXHudDispatcher>();
			tile.supportQuestLabelParent = tile.supportQuestLabel.gameObject;
			tiles.Add(tile);
		}
		// The elements are handed over while the carousel is still inactive, so the controller
		// wakes with the full array.
		go.AddComponent<PlayerCaruselController>().elements = tiles.ToArray();
		go.SetActive(true);
		// As the hand, it belongs to the board's view, which folds away on the way back to the menu.
		go.transform.parent = GameStateController.Get.gameStartTransition.transform;
	}

	/// <summary>
	/// Builds the inventory under the hand panel: three piles for fate, XP and trail cards, and a
	/// quest pile with three side quests, a support quest, a highlight, a hide button and the
	/// fading QuestDisabled child held as disableApla.
	/// </summary>
	static Inventory Inventory(GameObject hand)
	{
		GameObject go = Child(hand, "Inventory");
		Inventory inventory = go.AddComponent<Inventory>();
		inventory.Fate = Pile(go, "FatePile", Card.Type.Fate, "TooltipDeckFate");
		inventory.XP = Pile(go, "XPPile", Card.Type.XP, "TooltipDeckDevelop");
		// The investigation pile takes Trail cards; its tooltip key is TooltipDeckInvestigate.
		inventory.Investigation = Pile(go, "InvestigationPile", Card.Type.Trail, "TooltipDeckInvestigate");

		GameObject questObject = Child(go, "QuestPile");
		questObject.SetActive(false);
		questObject.AddComponent<Animation>();
		InventoryQuest quest = questObject.AddComponent<InventoryQuest>();
		quest.sideQuests = new List<InventorySubQuest>();
		for (int i = 1; i <= 3; i++)
			quest.sideQuests.Add(Child(questObject, "SideQuest" + i).AddComponent<InventorySubQuest>());
		quest.supportQuests = Child(questObject, "SupportQuest").AddComponent<InventorySubQuest>();
		quest.highlite = Child(questObject, "QuestHighlite").AddComponent<DeactivableParticleSystem>();
		quest.hideButtonListener.gameObject.name = "HideQuest";
		// The hide button is the listener's own object, made into a faded button by Tweened rather
		// than a new child.
		quest.hideButton = Tweened(quest.hideButtonListener.gameObject);
		quest.disableApla = Tweened<UITweenable>(questObject, "QuestDisabled");
		// The quest pile is switched on only after all its children and fields are set.
		questObject.SetActive(true);
		inventory.Quest = quest;
		return inventory;
	}

	/// <summary>
	/// Each pile's counter label moves under its own fading child named after the pile, for example
	/// FatePileCounter. Its hide button is renamed the same way, for example HideFatePile.
	/// </summary>
	static InventoryPile Pile(GameObject inventory, string name, Card.Type type, string tooltipTitle)
	{
		GameObject go = Child(inventory, name);
		InventoryPile pile = go.AddComponent<InventoryPile>();
		pile.type = type;
		pile.scale = Vector3.one;
		pile.tooltipTitle = tooltipTitle;
		pile.counterLabelTweener = Tweened<UITweenable>(go, name + "Counter");
		pile.counterLabel.transform.parent = pile.counterLabelTweener.transform;
		pile.hideButtonListener.gameObject.name = "Hide" + name;
		pile.hideButton = Tweened(pile.hideButtonListener.gameObject);
		return pile;
	}

	/// <summary>
	/// Builds the roll controller with its card slots and result panel, the template for result
	/// items, and the dice object with its tap, swipe and shake recognizers, its own camera and its
	/// stage.
	/// </summary>
	static void Dice(GameObject hud)
	{
		GameObject rollObject = Child(hud, "RollDice");
		RollDiceController roll = rollObject.AddComponent<RollDiceController>();
		roll.rollExecutionCardSlot = Child(rollObject, "RollExecutionCardSlot");
		roll.rollResultCardSlot = Child(rollObject, "RollResultCardSlot");
		roll.rollResultPanel = Tweened<UIAnimatedToogle>(rollObject, "RollResultPanel");
		roll.rollResultPanel.resetOnPlay = false; // plays on from where it is, so a later roll opens it after isOpen is set
		GameObject panel = roll.rollResultPanel.gameObject;

		roll.succesPanel = Child(panel, "SuccessPanel").AddComponent<UIRollSuccesPanel>();
		// Both success rows are made by SuccessRow under the success panel.
		roll.succesPanel.row1 = SuccessRow(roll.succesPanel.gameObject, "SuccessRow1");
		roll.succesPanel.row2 = SuccessRow(roll.succesPanel.gameObject, "SuccessRow2");

		GameObject results = Child(panel, "ResultPanel");
		results.AddComponent<UIPanel>();
		results.AddComponent<UIScrollView>();
		UIRollResultPanel resultPanel = roll.resultPanel = results.AddComponent<UIRollResultPanel>();
		// The selection info sits under the roll result panel, beside the scrolling results rather
		// than inside them, and starts hidden.
		resultPanel.resultSelectionInfo = Child(panel, "ResultSelectionInfo").AddComponent<UISelectionInfo>();
		resultPanel.resultSelectionInfo.confirmButton.gameObject.name = "ResultConfirm";
		resultPanel.resultSelectionInfo.cancelButton.gameObject.name = "ResultCancel";
		resultPanel.resultSelectionInfo.Hide();
		// The result item template lives under the inactive prefab root. Its highlight particle is
		// set up as it is for cards.
		GameObject item = Child(prefabs, "RollResultItem");
		item.AddComponent<BoxCollider>();
		item.AddComponent<UIRollResultDropItem>();
		GameObject highlite = Child(item, "ItemHighlite");
		highlite.AddComponent<ColorablePlaygroundPresetLaserC>();
		UIRollResultItem resultItem = item.AddComponent<UIRollResultItem>();
		resultItem.highlite = highlite.AddComponent<DeactivableParticleSystem>();
		resultPanel.rollResultItemPrefab = item;

		GameObject diceObject = Child(hud, "Dice");
		diceObject.SetActive(false);
		// global:: selects the Dice type rather than this class's Dice method, whose name would
		// otherwise be found first.
		diceObject.AddComponent<global::Dice>();
		diceObject.AddComponent<TapRecognizer>();
		diceObject.AddComponent<FastSwipeRecognizer>();
		diceObject.AddComponent<ShakeRecognizer>();
		DiceController dice = diceObject.AddComponent<DiceController>();
		dice.diceSpawnPoint = Child(diceObject, "DiceSpawnPoint");
		dice.diceCamera = Child(diceObject, "DiceCamera").AddComponent<Camera>();
		dice.stage = Child(diceObject, "Stage").AddComponent<UIRollStage>();
		// The stage starts with an empty renderer list.
		dice.stage.renderers = new List<MeshRenderer>();
		// The dice object is switched on only after the controller has its spawn point, camera and
		// stage.
		diceObject.SetActive(true);
	}

	/// <summary>
	/// A success row has two headers and eight slots named after the row, SuccessRow1Slot1 to
	/// SuccessRow1Slot8, kept in that order in slots.
	/// </summary>
	static UIRollSuccesRow SuccessRow(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		UIRollSuccesRow row = go.AddComponent<UIRollSuccesRow>();
		row.header1 = Child(go, name + "Header1").AddComponent<UIRollSuccesHeader>();
		row.header2 = Child(go, name + "Header2").AddComponent<UIRollSuccesHeader>();
		row.slots = new List<UIRollSuccesSlot>();
		for (int i = 1; i <= 8; i++)
			row.slots.Add(Child(go, name + "Slot" + i).AddComponent<UIRollSuccesSlot>());
		return row;
	}

	/// <summary>
	/// Builds the activity feed: a button with its own tween target, a fading alert, a card viewer,
	/// and a fading panel whose items come from a template and can be filtered per hero type.
	/// </summary>
	static void Activity(GameObject hud)
	{
		GameObject go = Child(hud, "Activity");
		go.SetActive(false);
		ActivityController activity = go.AddComponent<ActivityController>();
		activity.activityButton.gameObject.name = "ActivityButton";
		activity.activityButton.gameObject.AddComponent<UIButton>().tweenTarget = activity.activityButton.gameObject;
		activity.activityAlert = Tweened<UITweenable>(go, "ActivityAlert");
		activity.activityCardViewer = Child(go, "ActivityCardViewer").AddComponent<UIActivityCardViewer>();

		UIAnimatedToogle window = Tweened<UIAnimatedToogle>(go, "ActivityPanel");
		// The activity panel component goes on the same object as the window's toggle, so they
		// show and hide together.
		UIActivityPanel panel = activity.activityPanel = window.gameObject.AddComponent<UIActivityPanel>();
		GameObject item = Child(prefabs, "ActivityItem");
		UIActivityItem view = item.AddComponent<UIActivityItem>();
		view.likeButton.gameObject.name = "LikeButton";
		view.likeLabel.transform.parent = view.likeButton.transform;
		panel.itemPrefab = item;

		GameObject filterObject = Child(window.gameObject, "ActivityFilter");
		UIActivityFilter filter = panel.filter = filterObject.AddComponent<UIActivityFilter>();
		filter.container = filterObject.AddComponent<UICenterableContainer>();
		filter.items = new List<UIActivityFilterItem>();
		// One filter toggle per hero type, named "Filter" plus the enum name passed through
		// UppercaseFirst. Every toggle's change calls the filter's handleFilter.
		foreach (Character.Type type in new[] { Character.Type.GERALT, Character.Type.TRISS, Character.Type.YARPEN, Character.Type.DANDELION })
		{
			UIActivityFilterItem filterItem = Child(filterObject, "Filter" + type.ToString().UppercaseFirst()).AddComponent<UIActivityFilterItem>();
			filterItem.characterType = type;
			filterItem.toggle = filterItem.gameObject.AddComponent<UIToggle>();
			EventDelegate.Add(filterItem.toggle.onChange, filter.handleFilter);
			filter.items.Add(filterItem);
		}
		go.SetActive(true);
	}

	// A hide button: shown (faded in) while its pile or quest is open.
	static UITweenable Tweened(GameObject go)
	{
		// Unlike the other overload, this works on an existing object rather than making a child.
		// The object is hidden before the button, tween and tweenable are added.
		go.SetActive(false);
		go.AddComponent<UIButton>();
		go.AddComponent<TweenAlpha>().duration = 0.2f;
		return go.AddComponent<UITweenable>();
	}

	// A hidden object that fades in and out; the tween is there before the tweenable wakes.
	static T Tweened<T>(GameObject parent, string name) where T : UITweenable
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		go.AddComponent<TweenAlpha>().duration = 0.2f;
		// T can be UITweenable itself or a subtype such as UIAnimatedToogle, as used for the roll
		// result and activity panels.
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Setting transform.parent keeps the new object's world position, so it starts at the world
	/// origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
