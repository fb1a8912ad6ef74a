/*
 * Drives one action button in the hand. It binds the button and the two place states to the
 * onAction and onCancel callbacks, marks the action's slot as used through ActionsTools, and
 * redraws the button and its wound, poison and bad-fate covers from ActionSlot flags. Callers set
 * the callbacks, then call Reset or UpdateView with a slot. In a placement flow, PlaceStart enters
 * placeState, and a click on the collider moves it into placeSelectedState. That state either
 * fires onAction or cancels and has HandController refresh the icons.
 */
using UnityEngine;
using Assets.Model;

public class UIAction : MonoBehaviour
{
	public enum InUseMode
	{
		Interactive,
		Passive,
		Remote
	}
	
	/// <summary>
	/// Members are spaced by ten, and ToString of the tag builds the icon, activity and tooltip
	/// keys, so renaming a member changes those keys.
	/// </summary>
	public enum ActionTag : int
	{
		Unknown = 0,
		Development = 10,
		FastMove = 20,
		FirstWound = 30,
		Heal = 40,
		Investigation = 50,
		Move = 60,
		SecondWound = 70,
		Special = 80
	}

	public static readonly bool DISABLED = false;

	public static readonly bool ENABLED = true;

	public UILabel actionLabel;

	public UISprite iconIdle;

	public UISprite iconDisabled;

	public UISprite iconInUse;

	public UIActionButton button;

	/// <summary>
	/// Read in Awake from the label's UIDynamicLocalize key and replaced by SetLabel; it stays null
	/// when the label or that component is missing.
	/// </summary>
	private string labelKey;

	public ActionTag actionTag;

	public System.Action onAction;

	public System.Action onCancel;

	public UICoverState badFate;

	public UICoverState wound;

	public UICoverState poison;

	public UIButtonState placeState;

	public UIPlaceState placeSelectedState;

	public Vector3 tooltipOffset;

	private void Awake()
	{
		if (actionLabel != null)
		{
			UIDynamicLocalize localize = actionLabel.GetComponent<UIDynamicLocalize>();
			if (localize != null)
			{
				labelKey = localize.key;
			}
		}
	}

	private void Start()
	{
		if (null != button)
		{
			// Bind takes a confirm handler and a cancel handler; each first calls TempUpdate on
			// the bad-fate cover, with false and true respectively, then fires the matching
			// callback if one is set.
			button.Bind(
				() => {
					if (badFate != null)
					{
						badFate.TempUpdate(false);
					}
					if (onAction != null)
					{
						onAction();
					}
				},
			    () => {
					if (badFate != null)
					{
						badFate.TempUpdate(true);
					}
					if (onCancel != null)
					{
						onCancel();
					}
				}
			);
		}

		if (null != placeState)
		{
			// Clicking the place state swaps it for the selected state, then disables every action
			// through HandController.
			placeState.Init(
				() => {
					placeState.Exit();
					placeSelectedState.Enter();
					HandController.Get.disableAllActions();
				}
			);
		}

		if (null != placeSelectedState)
		{
			// Confirming exits the selected state and fires onAction; cancelling exits it and has
			// HandController redraw the action icons.
			placeSelectedState.Init(
				() => {
					placeSelectedState.Exit();
					if (onAction != null)
					{
						onAction();
					}
				},
				() => {
					placeSelectedState.Exit();
					HandController.Get.updateActionIcons();
				}
			);
		}
	}

	/// <summary>
	/// ORs Used into the stored slot for actionTag and writes it back, passing true as the third
	/// argument for Passive and Remote modes; only Passive mode fires onAction here, e.g.
	/// makeUse(InUseMode.Remote) marks the slot used but calls nothing.
	/// </summary>
	public void makeUse(InUseMode inUseMode = InUseMode.Interactive, bool doActionSlot = true)
	{
		if (doActionSlot)
		{
			ActionSlot actionSlot = ActionsTools.GetActionSlotByTag(actionTag, null);
			actionSlot |= ActionSlot.Used;
			ActionsTools.SetActionSlotByTag(actionTag, actionSlot, inUseMode != InUseMode.Interactive);
			button.DispatchInUse();
		}

		if (inUseMode == InUseMode.Passive)
		{
			if (onAction != null)
			{
				onAction();
			}
		}
	}

	/// <summary>
	/// The button and covers are set through Init rather than transitions, and both place states
	/// are exited so a pending placement does not outlive the reset.
	/// </summary>
	public void Reset(ActionSlot slot)
	{
		if (null != button)
		{
			button.Init(slot);
		}
		UpdateCovers(slot);

		if (null != placeState)
		{
			placeState.Exit();
		}
		if (null != placeSelectedState)
		{
			placeSelectedState.Exit();
		}
	}

	public void completedInUse()
	{
		button.DispatchUsed(false);
	}

	public void SetLabel(string key)
	{
		labelKey = key;
		actionLabel.text = DynamicLocalization.instance.Get(key);
	}

	public void SetIcons(string key)
	{
		setSprite(iconIdle, key);
		setSprite(iconDisabled, string.Format("{0}-Disabled", key));
		setSprite(iconInUse, string.Format("{0}-InUse", key));
	}

	protected void setSprite(UISprite sprite, string spriteName)
	{
		if (sprite == null)
		{
			return;
		}

		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
	}

	public string GetLabelKey()
	{
		return labelKey;
	}

	/// <summary>
	/// For Special the current character's name is appended, e.g. Special with name X gives
	/// [ActionSpecialX]; Move gives [ActionMove].
	/// </summary>
	public string GetIconKey()
	{
		return string.Format("[Action{0}{1}]", actionTag.ToString(), actionTag == ActionTag.Special ? HandController.Get.currentCharacter.name : string.Empty);
	}

	public string GetActivityIcon()
	{
		return string.Format("Activity-Action-{0}{1}", actionTag.ToString(), actionTag == ActionTag.Special ? HandController.Get.currentCharacter.name : string.Empty);
	}

	public string GetLabel()
	{
		return actionLabel.text;
	}

	public void UpdateView(ActionSlot slot, bool enabled)
	{
		SetEnabled(slot, enabled);
		UpdateCovers(slot, false);
	}

	/// <summary>
	/// show is true when the slot has none of placeFlag's bits, and reverse inverts it; e.g. slot
	/// Used with placeFlag Used and reverse false gives show false, so only the covers update. When
	/// shown, the collider is enabled so OnClick can reach placeState.
	/// </summary>
	public void PlaceStart(ActionSlot slot, ActionSlot placeFlag, bool reverse)
	{
		bool show = (slot & placeFlag) == ActionSlot.Unknown;
		if (reverse)
		{
			show = !show;
		}

		UpdateCovers(slot, false);
		if (show)
		{
			button.DispatchDisabled();
			placeState.Enter();

			collider.enabled = true;
		}
	}

	/// <summary>
	/// Clicks are passed on only while a placement is in progress; otherwise they are ignored.
	/// </summary>
	private void OnClick()
	{
		if (placeState != null && placeState.inProgress)
		{
			placeState.Click();
		}
	}

	/// <summary>
	/// With asInit the cover snaps to isActive through Init; otherwise it transitions through Enter
	/// or Exit. A null cover is skipped.
	/// </summary>
	private void UpdateCover(UICoverState cover, bool isActive, bool asInit = true)
	{
		if (cover != null)
		{
			if (asInit)
			{
				cover.Init(isActive);
			}
			else
			{
				if (isActive)
				{
					cover.Enter();
				}
				else
				{
					cover.Exit();
				}
			}
		}
	}

	private void UpdateCovers(ActionSlot slot, bool asInit = true)
	{
		bool showWound = (slot & ActionSlot.Wound) == ActionSlot.Wound;
		bool showPoison = (slot & ActionSlot.Poison) == ActionSlot.Poison;
		// Even outside init the wound cover goes through Init when it is off and poison is on,
		// e.g. a slot with Poison but not Wound snaps wound off while poison enters.
		UpdateCover(wound, showWound, asInit || (!showWound && showPoison));
		UpdateCover(poison, showPoison, asInit);
		// The bad-fate cover is left unchanged when there is no button or the button is in its
		// cancel state.
		if(null != button && false == button.isCancel())
			UpdateCover(badFate, (slot & ActionSlot.BadFate) == ActionSlot.BadFate, asInit);

		// PassiveMode forces the used or disabled look whatever enabled was passed to UpdateView.
		if ((slot & ActionSlot.PassiveMode) == ActionSlot.PassiveMode)
		{
			SetEnabled(slot, false);
		}
	}

	/// <summary>
	/// Idle only when enabled and no WoundItem bit is set; otherwise Used shows the used look,
	/// anything else the disabled look, and placement is exited. Example: enabled with slot Used
	/// and no WoundItem bits still shows idle, since Used is checked only in the else branch.
	/// </summary>
	private void SetEnabled(ActionSlot slot, bool enabled)
	{
		if (null == button)
		{
			return;
		}

		if ((slot & ActionSlot.WoundItem) == ActionSlot.Unknown && enabled)
		{
			button.DispatchIdle();
		}
		else
		{
			if ((slot & ActionSlot.Used) == ActionSlot.Used)
			{
				button.DispatchUsed(true);
			}
			else
			{
				button.DispatchDisabled();
			}

			if (placeState != null)
			{
				placeState.Exit();
			}
		}
	}

	/// <summary>
	/// Wound tags use a fixed key with ActionSlot.Active; other tags read the slot for the current
	/// character and build TooltipAction plus the tag, plus the character name for Special. Title
	/// and Body are appended, e.g. TooltipActionMoveTitle.
	/// </summary>
	private void OnTooltip(bool show)
	{
		if (show)
		{
			ActionSlot slot = ActionSlot.Active;
			string tooltip = "TooltipYarpenWoundSlots";
			if (actionTag != ActionTag.FirstWound && actionTag != ActionTag.SecondWound)
			{
				slot = ActionsTools.GetActionSlotByTag(actionTag, HandController.Get.currentCharacter);
				tooltip = string.Format("TooltipAction{0}", actionTag);
				if (actionTag == ActionTag.Special)
				{
					tooltip += HandController.Get.currentCharacter.name;
				}
			}
			UIFixedTooltip.ShowAction(string.Format("{0}Title", tooltip), string.Format("{0}Body", tooltip), transform.localPosition + tooltipOffset, slot);
		}
		else
		{
			UIFixedTooltip.Hide();
		}
	}
}
