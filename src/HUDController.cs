using System;
using UnityEngine;

/// <summary>
/// The in-game HUD: the hint line telling the player what to do now (with its button when there is
/// something to click), the map hint of a selection on the board, the banner of the running action
/// and the notification system. Hints are HudMessage copies of messagePrefab; a new hint replaces
/// the shown one unless it is the same.
/// </summary>
public class HUDController : MonoBehaviour
{
	public static HUDController Get { get; private set; }

	public NotificationSystem notificationSystem;

	public GameObject messagePrefab;

	public UIWidget messageAnchor;
	public UIWidget mapInfoAnchor;

	public UILabel actionLabel;
	public UISprite actionIcon;

	public float defaultDelay = 1.5f;

	private HudMessage message;
	private HudMessage mapInfo;
	private HudMessage.Body messageBody;
	private HudMessage.Body mapInfoBody;

	private void Awake()
	{
		Get = this;
		showAction(null);
	}

	/// <summary>
	/// The activity feed comes with the first turn of a game (it goes in GameStateController.InitReset);
	/// an empty hint line asks for an action again once the hand is free (a drawn quest picked), and
	/// that hint goes while the hand is off (a notification over it).
	/// </summary>
	private void Start()
	{
		GameStateController.Get.onCharacterSwitch += OnCharacterSwitch;
		GameStateController.Get.onMenu += OnMenu;
		HandController.Get.onEnableChange += () => { if (message == null || messageBody.msgText == "MsgHudSelectAction") renderDefault(); };
	}

	private void OnCharacterSwitch(bool isNewTurn)
	{
		if (!ActivityController.Get.gameObject.activeSelf)
		{
			ActivityController.Get.Reset(true);
		}
	}

	private void OnMenu()
	{
		renderEmpty();
		hideMapInfo();
	}

	private static HudMessage.Body Body(string msgText, string buttonLabel = null, Action onClick = null, bool isAction = false, bool isSelector = false, params object[] args)
	{
		HudMessage.Body body = new HudMessage.Body();
		body.msgText = msgText;
		body.buttonLabel = buttonLabel;
		body.onClick = onClick;
		body.isAction = isAction;
		body.isSelector = isSelector;
		body.msgArgs = args;
		return body;
	}

	/// <summary>
	/// A hint equal to the shown one stays; one with a button is made anew, since its button
	/// disables itself once clicked.
	/// </summary>
	private HudMessage Show(HudMessage current, UIWidget anchor, HudMessage.Body body)
	{
		if (current != null && current.Equals(body) && string.IsNullOrEmpty(body.buttonLabel))
		{
			return current;
		}
		Hide(current);
		HudMessage shown = NGUITools.AddChild(anchor.gameObject, messagePrefab).GetComponent<HudMessage>();
		shown.SetMessage(body);
		shown.Show();
		return shown;
	}

	private static void Hide(HudMessage shown)
	{
		if (shown != null)
		{
			shown.Hide();
		}
	}

	private void Render(HudMessage.Body body)
	{
		CancelInvoke("renderDefault");
		messageBody = body;
		message = Show(message, messageAnchor, body);
	}

	private void ShowMapInfo(HudMessage.Body body)
	{
		mapInfoBody = body;
		mapInfo = Show(mapInfo, mapInfoAnchor, body);
	}

	/// <summary>
	/// The shown hints are written again in the new language.
	/// </summary>
	private void OnLocalize(DynamicLocalization localization)
	{
		if (message != null)
		{
			message.SetMessage(messageBody);
		}
		if (mapInfo != null)
		{
			mapInfo.SetMessage(mapInfoBody);
		}
	}

	#region hint line

	public void renderEmpty()
	{
		CancelInvoke("renderDefault");
		Hide(message);
		message = null;
	}

	/// <summary>
	/// During the playing hero's turn the hint asks for an action while actions are left and the hand
	/// is free; the obstacle phase and the end of the turn follow by themselves.
	/// </summary>
	public void renderDefault()
	{
		Character character = GameStateController.Get.currentCharacter;
		HandController hand = HandController.Get;
		if (character != null && character.isInteractiveMode() && hand.IsEnabled() && !hand.IsActionMode() && GameStateController.Get.actionsInThisTurn > 0)
		{
			Render(Body("MsgHudSelectAction", null, null, false, false, GameStateController.Get.actionsInThisTurn));
		}
		else
		{
			renderEmpty();
		}
	}

	public void renderDefaultDelayed()
	{
		CancelInvoke("renderDefault");
		Invoke("renderDefault", defaultDelay);
	}

	public void renderDrawCards()
	{
		Render(Body("MsgHudSelectCard", null, null, false, true));
	}

	public void renderCardPreview(Action onClose)
	{
		Render(Body("MsgHudCardPreview", "MsgHudContinue", onClose));
	}

	public void renderEnemyPreview(bool withButton, Action onClose)
	{
		Render(Body("MsgHudEnemyPreview", withButton ? "MsgHudContinue" : null, onClose));
	}

	public void renderFightEnemy()
	{
		Render(Body("MsgHudFightEnemy", null, null, true));
	}

	public void renderPlace(string msgKey)
	{
		Render(Body(msgKey, null, null, true));
	}

	public void renderPlaceBadFate(Region.PlaceMode mode)
	{
		Render(Body(mode == Region.PlaceMode.FATE_REMOVE ? "MsgHudRemoveBadFate" : "MsgHudPlaceBadFate", null, null, true));
	}

	public void renderPlaceEnemy(Region.PlaceMode mode)
	{
		Render(Body(mode == Region.PlaceMode.ENEMY_REMOVE ? "MsgHudRemoveEnemy" : "MsgHudPlaceEnemy", null, null, true));
	}

	/// <summary>
	/// count is the text of how many cards are still to pick; confirming is offered once enough
	/// are picked.
	/// </summary>
	public void renderSelectCards(string count, bool canConfirm, Action onConfirm)
	{
		Render(Body("MsgHudSelectCards", canConfirm ? "MsgHudConfirm" : null, onConfirm, false, true, count));
	}

	public void showSelectQuest()
	{
		Render(Body("MsgHudSelectQuest", null, null, false, true));
	}

	#endregion

	#region dice

	/// <summary>
	/// Before a throw (a roll or a reroll waits for it in DiceController.onRoll; the order roll has
	/// none) the player rolls, an automatic roll rolls by itself; with a person's results shown, also
	/// while their panel still opens, dice are placed on the slots and the roll can be ended as it
	/// is, but not while a pile's card view has put the results away.
	/// </summary>
	public void showRollDice()
	{
		DiceController dice = DiceController.Get;
		bool auto = (dice.mode & DiceController.Mode.AUTO) == DiceController.Mode.AUTO;
		if (dice.onRoll == null && !dice.IsRollDiceMode(DiceController.Mode.ORDER) && (RollDiceController.Get.isOpen || !auto))
		{
			Render(Body("MsgHudPlaceDice", CardViewController.Get.isVisible ? null : "MsgHudEndRoll", () => RollDiceController.Get.Hide()));
		}
		else if (auto)
		{
			Render(Body("MsgHudRolling"));
		}
		else
		{
			Render(Body("MsgHudRollDice", "MsgHudRoll", () => dice.AutoRoll()));
		}
	}

	/// <summary>
	/// canSkip: no die has to be rerolled and none is chosen, so the roll may go on unchanged.
	/// </summary>
	public void showReRollDice(string msgKey, bool canSkip)
	{
		Render(Body(msgKey, canSkip ? "MsgHudSkipReroll" : "MsgHudReroll", () => RollDiceController.Get.ExecuteReroll(canSkip)));
	}

	public void showRollDiceEnd(string msgKey)
	{
		Render(Body(msgKey, "MsgHudContinue", () => RollDiceController.Get.Hide()));
	}

	#endregion

	#region map hint and action banner

	public void showSelectMoveMapInfo()
	{
		ShowMapInfo(Body("MsgHudSelectMove", null, null, true));
	}

	public void showPlaceBadFateMapInfo(int amount, int current, Region.PlaceMode mode)
	{
		string key = mode == Region.PlaceMode.FATE_REMOVE ? "MsgHudMapRemoveBadFate" : "MsgHudMapPlaceBadFate";
		ShowMapInfo(Body(key, null, null, true, false, Mathf.Max(current, 1), amount));
	}

	public void showPlaceEnemyMapInfo(int amount, Card.Type type, bool separateRegions, int current, Region.PlaceMode mode)
	{
		string key = mode == Region.PlaceMode.ENEMY_REMOVE ? "MsgHudMapRemoveEnemy" : "MsgHudMapPlaceEnemy";
		string separate = separateRegions ? DynamicLocalization.Localize("MsgHudSeparateRegions") : string.Empty;
		ShowMapInfo(Body(key, null, null, true, false, Mathf.Max(current, 1), amount, string.Format("[{0}]", type), separate));
	}

	public void hideMapInfo()
	{
		Hide(mapInfo);
		mapInfo = null;
	}

	public void showAction(UIAction action)
	{
		NGUITools.SetActive(actionLabel.gameObject, action != null);
		NGUITools.SetActive(actionIcon.gameObject, action != null);
		if (action != null)
		{
			actionLabel.text = action.GetLabel();
			actionIcon.spriteName = action.GetActivityIcon();
		}
	}

	#endregion
}
