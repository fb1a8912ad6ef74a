/*
 * Keeps a character's eight action slots as ActionSlot flag values and applies the rules for
 * wounds, severe wounds (the Poison flag), bad fate, the used flag and the passive flag to them.
 * Wounds are counted and healed on the move, fast move, investigation, development and special
 * slots, plus the two extra wound slots when additionalWoundSlotsAvailable is set; the heal slot
 * is counted only for bad fate. Static helpers change one slot value and return it or update it by
 * ref. Instance methods spend a budget over the slots in a fixed order, handing the remaining
 * count by ref from the main slots on to the extra slots. Placing methods broadcast a remote
 * message through RemoteController for each change, and the activity checks read the current
 * character from GameStateController.
 */
using System;
using UnityEngine;

[Serializable, SerializeAll]
public class CharacterActions {
	/// <summary>
	/// Six matches the six slots that getBadFateNumber counts, so getBadFateFreeSlotsNumber ranges
	/// from 0 to 6.
	/// </summary>
	public static readonly int BADFATE_SLOTS_NUMBER = 6;
	
	/// <summary>
	/// Five wound-bearing main slots; canAddWound and getWoundsFreeSlotsNumber use this when the
	/// extra wound slots are disabled.
	/// </summary>
	public static readonly int WOUNDS_SLOTS_NUMBER = 5;
	/// <summary>
	/// Five main slots plus the two extra wound slots, used instead of WOUNDS_SLOTS_NUMBER while
	/// additionalWoundSlotsAvailable is true.
	/// </summary>
	public static readonly int WOUNDS_SLOTS_WITH_ADDITIONAL_NUMBER = 7;

	/// <summary>
	/// The slot fields are read and written directly by the static helpers through ref, and by the
	/// tag lookups below; a helper's returned value must be assigned back, or the change is lost.
	/// </summary>
	public ActionSlot actionMove;
	public ActionSlot actionFastMove;
	public ActionSlot actionInvestigation;
	public ActionSlot actionDevelopment;
	public ActionSlot actionSpecial;
	public ActionSlot actionHeal;

	public ActionSlot actionFirstWoundSlot;
	public ActionSlot actionSecondWoundSlot;
	/// <summary>
	/// Gates whether actionFirstWoundSlot and actionSecondWoundSlot take part in the counts, the
	/// capacity checks and the ...OnSpots methods.
	/// </summary>
	public bool additionalWoundSlotsAvailable;

	/// <summary>
	/// Leaves additionalWoundSlotsAvailable false, so the extra wound slots are ignored by the
	/// counts until the flag is set.
	/// </summary>
	public CharacterActions() {}

	public CharacterActions(bool additionalWoundSlotsAvailable) {
		this.additionalWoundSlotsAvailable = additionalWoundSlotsAvailable;
	}

	/// <summary>
	/// Includes the extra slots when they are available, because getRegularAndSevereWoundNumber
	/// defaults its argument to true.
	/// </summary>
	public bool anyActionToHeal() {
		return getRegularAndSevereWoundNumber() > 0;
	}
	public bool anyActionToHealRegular() {
		return getRegularWoundNumber() > 0;
	}
	public bool anyActionToHealSevere() {
		return getSevereWoundNumber() > 0;
	}
	public bool anyBadFateActionToRemove() {
		return getBadFateNumber() > 0;
	}
	
	/// <summary>
	/// True only when the extra slots are enabled and at least one of them carries neither Wound
	/// nor Poison, meaning a wound can still be placed there.
	/// </summary>
	public bool isAdditionaWoundsSlotAvailable() {
		return additionalWoundSlotsAvailable ? (	((actionFirstWoundSlot & ActionSlot.WoundAndPoison) == ActionSlot.Active) ||
												 	((actionSecondWoundSlot & ActionSlot.WoundAndPoison) == ActionSlot.Active)) : false;
	}
	
	/// <summary>
	/// A severe wound weighs twice a regular one. For example, two Wound slots and one Poison slot
	/// need 2 + 2*1 = 4 healing points, which matches what autoDeceraseWound charges for each kind.
	/// </summary>
	public int getWoundNumberToHeal(bool additionalWoundSlots = true) {
		return getRegularWoundNumber(additionalWoundSlots) + 2*getSevereWoundNumber(additionalWoundSlots);
	}
	
	/// <summary>
	/// Counts each slot whose Wound bit survives the mask; actionHeal is never counted. The extra
	/// slots are added only when the character has them and the caller did not pass false.
	/// </summary>
	public int getRegularWoundNumber(bool additionalWoundSlots = true) {
		int count = (((actionMove & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0) + 
					(((actionFastMove & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0) +
					(((actionInvestigation & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0) +
					(((actionDevelopment & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0) +
					(((actionSpecial & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0);
		if(additionalWoundSlotsAvailable && additionalWoundSlots) {
			count += (((actionFirstWoundSlot & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0) +
					 (((actionSecondWoundSlot & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0);
		}
		
		return count;
	}

	/// <summary>
	/// Counts only the two extra slots, whatever the caller wants for the main ones, and gives 0
	/// when they are disabled.
	/// </summary>
	public int getAdditionalRegularWoundSlotNumber() {
		int count = 0;
		
		if(additionalWoundSlotsAvailable) {
			count += (((actionFirstWoundSlot & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0) +
					 (((actionSecondWoundSlot & ActionSlot.Wound) != ActionSlot.Active) ? 1 : 0);
		}
		
		return count;
	}

	/// <summary>
	/// Counts the same two extra slots as the method above, but for the Poison flag.
	/// </summary>
	public int getAdditionalSevereWoundSlotNumber() {
		int count = 0;
		
		if(additionalWoundSlotsAvailable) {
			count += (((actionFirstWoundSlot & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0) +
					 (((actionSecondWoundSlot & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0);
		}
		
		return count;
	}
	
	/// <summary>
	/// Mirrors getRegularWoundNumber, testing the Poison flag instead of Wound.
	/// </summary>
	public int getSevereWoundNumber(bool additionalWoundSlots = true) {
		int count = (((actionMove & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0) + 
					(((actionFastMove & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0) +
					(((actionInvestigation & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0) +
					(((actionDevelopment & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0) +
					(((actionSpecial & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0);
		if(additionalWoundSlotsAvailable && additionalWoundSlots) {
			count += (((actionFirstWoundSlot & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0) +
					 (((actionSecondWoundSlot & ActionSlot.Poison) != ActionSlot.Active) ? 1 : 0);
		}
		
		return count;
	}
	
	/// <summary>
	/// A slot holding either flag counts once. For example, Move with Wound and Special with Poison
	/// give 2, while a slot holding both flags still gives 1.
	/// </summary>
	public int getRegularAndSevereWoundNumber(bool additionalWoundSlots = true) {
		int count = (((actionMove & ActionSlot.WoundAndPoison) != ActionSlot.Active) ? 1 : 0) + 
					(((actionFastMove & ActionSlot.WoundAndPoison) != ActionSlot.Active) ? 1 : 0) +
					(((actionInvestigation & ActionSlot.WoundAndPoison) != ActionSlot.Active) ? 1 : 0) +
					(((actionDevelopment & ActionSlot.WoundAndPoison) != ActionSlot.Active) ? 1 : 0) +
					(((actionSpecial & ActionSlot.WoundAndPoison) != ActionSlot.Active) ? 1 : 0);
		if(additionalWoundSlotsAvailable && additionalWoundSlots) {
			count += (((actionFirstWoundSlot & ActionSlot.WoundAndPoison) != ActionSlot.Active) ? 1 : 0) +
					 (((actionSecondWoundSlot & ActionSlot.WoundAndPoison) != ActionSlot.Active) ? 1 : 0);
		}
		
		return count;
	}
	
	/// <summary>
	/// Covers the six main slots, the heal slot included; the extra wound slots are never counted
	/// for bad fate.
	/// </summary>
	public int getBadFateNumber() {
		return (((actionMove & ActionSlot.BadFate) != ActionSlot.Active) ? 1 : 0) + 
					(((actionFastMove & ActionSlot.BadFate) != ActionSlot.Active) ? 1 : 0) +
					(((actionInvestigation & ActionSlot.BadFate) != ActionSlot.Active) ? 1 : 0) +
					(((actionDevelopment & ActionSlot.BadFate) != ActionSlot.Active) ? 1 : 0) +
					(((actionSpecial & ActionSlot.BadFate) != ActionSlot.Active) ? 1 : 0) +
					(((actionHeal & ActionSlot.BadFate) != ActionSlot.Active) ? 1 : 0);
	}
	
	/// <summary>
	/// Compares occupied slots with capacity. With the extra slots enabled, 6 wounded slots leave
	/// room (6 &lt; 7) and 7 do not; without them the limit is 5.
	/// </summary>
	public bool canAddWound {
		get {
			int count =	getRegularAndSevereWoundNumber();
			if(additionalWoundSlotsAvailable) {
				return count < WOUNDS_SLOTS_WITH_ADDITIONAL_NUMBER;
			} else {
				return count < WOUNDS_SLOTS_NUMBER;
			}
		}
	}
	
	/// <summary>
	/// Cannot go negative, because the count covers at most as many slots as the constant it is
	/// subtracted from.
	/// </summary>
	public int getWoundsFreeSlotsNumber() {
		int count =	getRegularAndSevereWoundNumber();
		if(additionalWoundSlotsAvailable) {
			return WOUNDS_SLOTS_WITH_ADDITIONAL_NUMBER - count;
		} else {
			return WOUNDS_SLOTS_NUMBER - count;
		}		
	}
	
	public int getBadFateFreeSlotsNumber() {
		return BADFATE_SLOTS_NUMBER - getBadFateNumber();
	}
	
	/// <summary>
	/// Heals one step. Poison becomes Wound, so a severe wound takes two calls to clear; a plain
	/// Wound is cleared; any other slot is returned unchanged.
	/// </summary>
	public static ActionSlot deceraseWound(ActionSlot slot) {
		if((slot & ActionSlot.Poison) == ActionSlot.Poison) {
			slot &= ~ActionSlot.Poison;
			slot |= ActionSlot.Wound;
		} else if((slot & ActionSlot.Wound) == ActionSlot.Wound) {
			slot &= ~ActionSlot.Wound;
		}
		return slot;
	}
	
	/// <summary>
	/// Spends woundCounter on one slot. Without allowFlip, a slot with Poison costs 2 and is
	/// cleared at once through removeAllWound; a plain Wound costs 1. With allowFlip each step
	/// costs 1 and steps down through deceraseWound.
	/// </summary>
	public static void autoDeceraseWound(ref ActionSlot slot, ref int woundCounter, bool allowFlip = false) {
		// The factor is fixed before the loop. For example, a Poison slot with a counter of 3 and
		// no flip leaves a counter of 1 and a cleared slot, while a counter of 1 leaves the slot
		// untouched.
		int decreaseFactor = (((slot & ActionSlot.Poison) != ActionSlot.Poison) || allowFlip) ? 1 : 2;
		while((woundCounter >= decreaseFactor) && (slot & ActionSlot.WoundAndPoison) != ActionSlot.Active) {
			woundCounter -= decreaseFactor;
			slot = allowFlip ? CharacterActions.deceraseWound(slot) : removeAllWound(slot);
		}
	}

	/// <summary>
	/// Charges 1 per iteration while the Wound bit is set. With allowFlip, deceraseWound acts on
	/// Poison first if that flag is also present.
	/// </summary>
	public static void autoRemoveRegularWound(ref ActionSlot slot, ref int woundCounter, bool allowFlip = false) {
		while(woundCounter > 0 && (slot & ActionSlot.Wound) == ActionSlot.Wound) {
			woundCounter -=  1;
			slot = allowFlip ? CharacterActions.deceraseWound(slot) : removeRegularWound(slot);
		}
	}

	/// <summary>
	/// With allowFlip the Poison becomes a Wound for 1 point, so the slot still carries a regular
	/// wound afterwards; without it only the Poison flag is cleared.
	/// </summary>
	public static void autoRemoveSevereWound(ref ActionSlot slot, ref int woundCounter, bool allowFlip = false) {
		while(woundCounter > 0 && (slot & ActionSlot.Poison) == ActionSlot.Poison) {
			woundCounter -= 1;
			slot = allowFlip ? CharacterActions.deceraseWound(slot) : removeSevereWound(slot);
		}
	}

	/// <summary>
	/// Removes at most the one BadFate flag and charges 1 for it; the counter is left as it is when
	/// the flag is absent.
	/// </summary>
	public static void autoRemoveBadFate(ref ActionSlot slot, ref int badFateCounter) {
		while(badFateCounter > 0 && (slot & ActionSlot.BadFate) == ActionSlot.BadFate) {
			badFateCounter -= 1;
			slot = removeBadFate(slot);
		}
	}
	
	/// <summary>
	/// Clears both flags whatever their combination, which is why autoDeceraseWound charges the
	/// full cost before calling it.
	/// </summary>
	public static ActionSlot removeAllWound(ActionSlot slot) {
		slot = CharacterActions.removeSevereWound(slot);
		slot = CharacterActions.removeRegularWound(slot);
		return slot;
	}	
	public static ActionSlot removeBadFate(ActionSlot slot) {
		if((slot & ActionSlot.BadFate) == ActionSlot.BadFate) {
			slot &= ~ActionSlot.BadFate;
		}
		return slot;
	}
	
	public static ActionSlot removeRegularWound(ActionSlot slot) {
		if((slot & ActionSlot.Wound) == ActionSlot.Wound) {
			slot &= ~ActionSlot.Wound;
		}
		return slot;
	}
	
	public static ActionSlot removeSevereWound(ActionSlot slot) {
		if((slot & ActionSlot.Poison) == ActionSlot.Poison) {
			slot &= ~ActionSlot.Poison;
		}
		return slot;
	}
	
	/// <summary>
	/// Heals the main slots first and passes whatever is left of amount on to the extra slots, so a
	/// small amount never reaches the extra slots while the main ones still have wounds.
	/// </summary>
	public void healAutoWounds(int amount, bool additionalWoundSlots = true, bool allowFlip=false) {
		autoHealWounds(ref amount, allowFlip);
		if(additionalWoundSlots) {
			autoHealWoundsOnSpots(ref amount, allowFlip);
		}
	}
	public void removeAutoRegularWounds(int amount, bool additionalWoundSlots = true, bool allowFlip=false) {
		autoRemoveRegularWounds(ref amount, allowFlip);
		if(additionalWoundSlots) {
			autoRemoveRegularWoundsOnSpots(ref amount, allowFlip);
		}
	}
	public void removeAutoSevereWounds(int amount,  bool additionalWoundSlots = true, bool allowFlip=false) {
		autoRemoveSevereWounds(ref amount, allowFlip);
		if(additionalWoundSlots) {
			autoRemoveSevereWoundsOnSpots(ref amount, allowFlip);
		}
	}
	
	/// <summary>
	/// Does nothing when the extra slots are disabled, leaving wounds unchanged for the caller.
	/// </summary>
	public void autoHealWoundsOnSpots(ref int wounds, bool allowFlip=false) {
		if(additionalWoundSlotsAvailable) {
			CharacterActions.autoDeceraseWound(ref actionFirstWoundSlot, ref wounds, allowFlip);
			CharacterActions.autoDeceraseWound(ref actionSecondWoundSlot, ref wounds, allowFlip);
		}
	}
	
	public void autoRemoveRegularWoundsOnSpots(ref int wounds, bool allowFlip=false) {
		if(additionalWoundSlotsAvailable) {
			CharacterActions.autoRemoveRegularWound(ref actionFirstWoundSlot, ref wounds, allowFlip);
			CharacterActions.autoRemoveRegularWound(ref actionSecondWoundSlot, ref wounds, allowFlip);
		}		
	}
	
	public void autoRemoveSevereWoundsOnSpots(ref int wounds, bool allowFlip=false) {
		if(additionalWoundSlotsAvailable) {
			CharacterActions.autoRemoveSevereWound(ref actionFirstWoundSlot, ref wounds, allowFlip);
			CharacterActions.autoRemoveSevereWound(ref actionSecondWoundSlot, ref wounds, allowFlip);
		}		
	}
	
	/// <summary>
	/// The fixed order decides which wounds are healed when the budget runs short. For example,
	/// with wounds = 1 and both Move and Special wounded, only Move is healed.
	/// </summary>
	public void autoHealWounds(ref int wounds, bool allowFlip=false) {
		CharacterActions.autoDeceraseWound(ref actionMove, ref wounds, allowFlip);
		CharacterActions.autoDeceraseWound(ref actionFastMove, ref wounds, allowFlip);
		CharacterActions.autoDeceraseWound(ref actionInvestigation, ref wounds, allowFlip);
		CharacterActions.autoDeceraseWound(ref actionDevelopment, ref wounds, allowFlip);
		CharacterActions.autoDeceraseWound(ref actionSpecial, ref wounds, allowFlip);
	}
	
	public void autoRemoveRegularWounds(ref int wounds, bool allowFlip=false) {
		CharacterActions.autoRemoveRegularWound(ref actionMove, ref wounds, allowFlip);
		CharacterActions.autoRemoveRegularWound(ref actionFastMove, ref wounds, allowFlip);
		CharacterActions.autoRemoveRegularWound(ref actionInvestigation, ref wounds, allowFlip);
		CharacterActions.autoRemoveRegularWound(ref actionDevelopment, ref wounds, allowFlip);
		CharacterActions.autoRemoveRegularWound(ref actionSpecial, ref wounds, allowFlip);
	}
	
	public void autoRemoveSevereWounds(ref int wounds, bool allowFlip=false) {
		CharacterActions.autoRemoveSevereWound(ref actionMove, ref wounds, allowFlip);
		CharacterActions.autoRemoveSevereWound(ref actionFastMove, ref wounds, allowFlip);
		CharacterActions.autoRemoveSevereWound(ref actionInvestigation, ref wounds, allowFlip);
		CharacterActions.autoRemoveSevereWound(ref actionDevelopment, ref wounds, allowFlip);
		CharacterActions.autoRemoveSevereWound(ref actionSpecial, ref wounds, allowFlip);	
	}
	
	/// <summary>
	/// Uses the same order as the bad fate count, with the heal slot last, so it gets whatever
	/// budget the other five slots leave over.
	/// </summary>
	public void removeAutoBadFate(int amount) {
		CharacterActions.autoRemoveBadFate(ref actionMove, ref amount);	
		CharacterActions.autoRemoveBadFate(ref actionFastMove, ref amount);	
		CharacterActions.autoRemoveBadFate(ref actionInvestigation, ref amount);
		CharacterActions.autoRemoveBadFate(ref actionDevelopment, ref amount);
		CharacterActions.autoRemoveBadFate(ref actionSpecial, ref amount);
		CharacterActions.autoRemoveBadFate(ref actionHeal, ref amount);
	}
	
	/// <summary>
	/// Clears the extra slots whenever the argument is true, without checking
	/// additionalWoundSlotsAvailable.
	/// </summary>
	public void removeAllWounds(bool additionalWoundSlots = true) {
		actionMove = CharacterActions.removeAllWound(actionMove);
		actionFastMove = CharacterActions.removeAllWound(actionFastMove);
		actionInvestigation = CharacterActions.removeAllWound(actionInvestigation);
		actionDevelopment = CharacterActions.removeAllWound(actionDevelopment);
		actionSpecial = CharacterActions.removeAllWound(actionSpecial);
		if(additionalWoundSlots) {
			actionFirstWoundSlot = CharacterActions.removeAllWound(actionFirstWoundSlot);
			actionSecondWoundSlot = CharacterActions.removeAllWound(actionSecondWoundSlot);
		}
	}
	public void removeAllRegularWounds(bool additionalWoundSlots = true) {
		actionMove = CharacterActions.removeRegularWound(actionMove);
		actionFastMove = CharacterActions.removeRegularWound(actionFastMove);
		actionInvestigation = CharacterActions.removeRegularWound(actionInvestigation);
		actionDevelopment = CharacterActions.removeRegularWound(actionDevelopment);
		actionSpecial = CharacterActions.removeRegularWound(actionSpecial);
		if(additionalWoundSlots) {
			actionFirstWoundSlot = CharacterActions.removeRegularWound(actionFirstWoundSlot);
			actionSecondWoundSlot = CharacterActions.removeRegularWound(actionSecondWoundSlot);
		}
	}
	public void removeAllSevereWounds(bool additionalWoundSlots = true) {
		actionMove = CharacterActions.removeSevereWound(actionMove);
		actionFastMove = CharacterActions.removeSevereWound(actionFastMove);
		actionInvestigation = CharacterActions.removeSevereWound(actionInvestigation);
		actionDevelopment = CharacterActions.removeSevereWound(actionDevelopment);
		actionSpecial = CharacterActions.removeSevereWound(actionSpecial);
		if(additionalWoundSlots) {
			actionFirstWoundSlot = CharacterActions.removeSevereWound(actionFirstWoundSlot);
			actionSecondWoundSlot = CharacterActions.removeSevereWound(actionSecondWoundSlot);
		}
	}
	public void removeAllBadFate() {
		actionMove = CharacterActions.removeBadFate(actionMove);
		actionFastMove = CharacterActions.removeBadFate(actionFastMove);
		actionInvestigation = CharacterActions.removeBadFate(actionInvestigation);
		actionDevelopment = CharacterActions.removeBadFate(actionDevelopment);
		actionSpecial = CharacterActions.removeBadFate(actionSpecial);
		actionHeal = CharacterActions.removeBadFate(actionHeal);
	}
	
	/// <summary>
	/// Fills only an empty slot, one wound per call, and broadcasts the updated slot value together
	/// with the UI action's tag.
	/// </summary>
	private void autoPlaceWound(ref ActionSlot woundPlace, ActionSlot woundState, ref int woundCounter, UIAction action) {
		if(woundCounter > 0 && (woundPlace & ActionSlot.WoundAndPoison) == ActionSlot.Active) {
			woundPlace |= woundState;
			woundCounter -= 1;
			RemoteController.Get.BroadcastMessage(new WoundExecuteRemoteMessage(woundPlace, action.actionTag));
		}
	}
	
	/// <summary>
	/// The first extra slot is filled before the second, and each may take one wound from the
	/// counter.
	/// </summary>
	public void autoPlaceWoundsOnSpots(ref int wounds, ActionSlot woundState) {
		autoPlaceWound(ref actionFirstWoundSlot, woundState, ref wounds, HandController.Get.firstWoundSlotActionSwitch);
		autoPlaceWound(ref actionSecondWoundSlot, woundState, ref wounds, HandController.Get.secondWoundSlotActionSwitch);
	}	
	/// <summary>
	/// Places at most one wound per main slot, in move, fast move, investigation, development,
	/// special order; the caller gets the leftover count back through wounds.
	/// </summary>
	public void autoPlaceWoundsOnActions(ref int wounds, ActionSlot woundState) {
		autoPlaceWound(ref actionMove, woundState, ref wounds, HandController.Get.moveActionSwitch);
		autoPlaceWound(ref actionFastMove, woundState, ref wounds, HandController.Get.fastMoveActionSwitch);
		autoPlaceWound(ref actionInvestigation, woundState, ref wounds, HandController.Get.investigationActionSwitch);
		autoPlaceWound(ref actionDevelopment, woundState, ref wounds, HandController.Get.developmentActionSwitch);
		autoPlaceWound(ref actionSpecial, woundState, ref wounds, HandController.Get.specialActionSwitch);				
	}
	
	/// <summary>
	/// Upgrades an existing regular wound to a severe one by swapping Wound for Poison; slots that
	/// are empty or hold only Poison are skipped.
	/// </summary>
	private void autoPoisonWound(ref ActionSlot woundPlace, ref int woundCounter, UIAction action) {
		if(woundCounter > 0 && (woundPlace & ActionSlot.Wound) == ActionSlot.Wound) {
			woundPlace &= ~ActionSlot.Wound;
			woundPlace |= ActionSlot.Poison;
			woundCounter -= 1;
			RemoteController.Get.BroadcastMessage(new WoundPoisonExecuteRemoteMessage(action.actionTag));
		}
	}
	
	public void autoPoisonWoundsOnSpots(ref int wounds) {
		if(additionalWoundSlotsAvailable) {
			autoPoisonWound(ref actionFirstWoundSlot, ref wounds, HandController.Get.firstWoundSlotActionSwitch);
			autoPoisonWound(ref actionSecondWoundSlot, ref wounds, HandController.Get.secondWoundSlotActionSwitch);
		}		
	}
	/// <summary>
	/// wounds is passed by value here, so the caller does not learn how many upgrades were left
	/// unused.
	/// </summary>
	public void autoPoisonWounds(int wounds) {
		autoPoisonWound(ref actionMove, ref wounds, HandController.Get.moveActionSwitch);
		autoPoisonWound(ref actionFastMove, ref wounds, HandController.Get.fastMoveActionSwitch);
		autoPoisonWound(ref actionInvestigation, ref wounds, HandController.Get.investigationActionSwitch);
		autoPoisonWound(ref actionDevelopment, ref wounds, HandController.Get.developmentActionSwitch);
		autoPoisonWound(ref actionSpecial, ref wounds, HandController.Get.specialActionSwitch);				
	}

	/// <summary>
	/// Adds bad fate to at most one slot per call, and only when the slot lacks it.
	/// </summary>
	private void _autoAssignBadFate(ref ActionSlot slot, ref int count, UIAction action) {
		if((slot & ActionSlot.BadFate) != ActionSlot.BadFate && count > 0) {
			slot |= ActionSlot.BadFate;
			count -= 1;
			RemoteController.Get.BroadcastMessage(new BadFateExecuteRemoteMessage(true, action.actionTag));
		}
	}
	
	/// <summary>
	/// A flag counts as present when masking with it gives anything other than ActionSlot.Active,
	/// the same test the counting methods use.
	/// </summary>
	private bool _isValue(ActionSlot slot, ActionSlot value) {
		return (slot & value) != ActionSlot.Active;
	}
	
	private bool _isBadFate(ActionSlot slot) {
		return _isValue(slot, ActionSlot.BadFate);
	}
	
	private bool _isWounded(ActionSlot slot) {
		return _isValue(slot, ActionSlot.WoundAndPoison);
	}
	
	public void autoAssignBadFate(ref int count) {
		_autoAssignBadFate(ref actionMove, ref count, HandController.Get.moveActionSwitch);	
		_autoAssignBadFate(ref actionFastMove, ref count, HandController.Get.fastMoveActionSwitch);	
		_autoAssignBadFate(ref actionInvestigation, ref count, HandController.Get.investigationActionSwitch);
		_autoAssignBadFate(ref actionDevelopment, ref count, HandController.Get.developmentActionSwitch);
		_autoAssignBadFate(ref actionSpecial, ref count, HandController.Get.specialActionSwitch);
		_autoAssignBadFate(ref actionHeal, ref count, HandController.Get.healActionSwitch);
	}
	
	/// <summary>
	/// Reads the slot by its tag, then adds BadFate and writes it back; nothing is broadcast if the
	/// slot already had the flag.
	/// </summary>
	public void placeBadFate(UIAction.ActionTag actionTag) {
		ActionSlot slot = GetActionSlotByTag(actionTag);
		if(!_isBadFate(slot)) {
			slot |= ActionSlot.BadFate;
			SetActionSlotByTag(actionTag, slot);
			RemoteController.Get.BroadcastMessage(new BadFateExecuteRemoteMessage(true, actionTag));
		}
	}
	
	/// <summary>
	/// Skips a slot that already has either kind of wound. The given woundType is ORed in as is and
	/// broadcast as the message payload.
	/// </summary>
	public void placeWound(ActionSlot woundType, UIAction.ActionTag actionTag) {
		ActionSlot slot = GetActionSlotByTag(actionTag);
		if(!_isWounded(slot)) {
			slot |= woundType;
			SetActionSlotByTag(actionTag, slot);
			RemoteController.Get.BroadcastMessage(new WoundExecuteRemoteMessage(woundType, actionTag));
		}
	}
	
	public bool isBadFate(UIAction.ActionTag actionTag) {
		ActionSlot slot = GetActionSlotByTag(actionTag);
		return _isBadFate(slot);
	}
	
	public bool isWounded(UIAction.ActionTag actionTag) {
		ActionSlot slot = GetActionSlotByTag(actionTag);
		return _isWounded(slot);
	}

	/// <summary>
	/// An Unknown or unlisted tag yields ActionSlot.Active, so the checks above see such a tag as
	/// unwounded and free of bad fate.
	/// </summary>
	public ActionSlot GetActionSlotByTag(UIAction.ActionTag actionTag) {
		switch(actionTag) {
		case UIAction.ActionTag.Development:
			return actionDevelopment;
		case UIAction.ActionTag.FastMove:
			return actionFastMove;
		case UIAction.ActionTag.FirstWound:
			return actionFirstWoundSlot;
		case UIAction.ActionTag.Heal:
			return actionHeal;
		case UIAction.ActionTag.Investigation:
			return actionInvestigation;
		case UIAction.ActionTag.Move:
			return actionMove;
		case UIAction.ActionTag.SecondWound:
			return actionSecondWoundSlot;
		case UIAction.ActionTag.Special:
			return actionSpecial;
			
		case UIAction.ActionTag.Unknown:
		default:
			return ActionSlot.Active;
		}
	}
	
	/// <summary>
	/// Has no default branch, so writing to an unlisted tag, Unknown included, changes nothing.
	/// </summary>
	public void SetActionSlotByTag(UIAction.ActionTag actionTag, ActionSlot slot) {
		switch(actionTag) {
		case UIAction.ActionTag.Development:
			actionDevelopment = slot;
			break;
		case UIAction.ActionTag.FastMove:
			actionFastMove = slot;
			break;
		case UIAction.ActionTag.FirstWound:
			actionFirstWoundSlot = slot;
			break;
		case UIAction.ActionTag.Heal:
			actionHeal = slot;
			break;
		case UIAction.ActionTag.Investigation:
			actionInvestigation = slot;
			break;
		case UIAction.ActionTag.Move:
			actionMove = slot;
			break;
		case UIAction.ActionTag.SecondWound:
			actionSecondWoundSlot = slot;
			break;
		case UIAction.ActionTag.Special:
			actionSpecial = slot;
			break;
		}		
	}
	
	/// <summary>
	/// Clears JustUsed on all eight slots, the extra wound slots and the heal slot included.
	/// </summary>
	public void resetUseFlag() {
		actionMove &= ~ActionSlot.JustUsed;
		actionFastMove &= ~ActionSlot.JustUsed;
		actionInvestigation &= ~ActionSlot.JustUsed;
		actionDevelopment &= ~ActionSlot.JustUsed;
		actionSpecial &= ~ActionSlot.JustUsed;
		actionHeal &= ~ActionSlot.JustUsed;
		actionFirstWoundSlot &= ~ActionSlot.JustUsed;
		actionSecondWoundSlot &= ~ActionSlot.JustUsed;
	}
	
	/// <summary>
	/// Sets PassiveMode on all eight slots; resetPassiveFlag clears the same set.
	/// </summary>
	public void setPassiveFlag() {
		actionMove |= ActionSlot.PassiveMode;
		actionFastMove |= ActionSlot.PassiveMode;
		actionInvestigation |= ActionSlot.PassiveMode;
		actionDevelopment |= ActionSlot.PassiveMode;
		actionSpecial |= ActionSlot.PassiveMode;
		actionHeal |= ActionSlot.PassiveMode;
		actionFirstWoundSlot |= ActionSlot.PassiveMode;
		actionSecondWoundSlot |= ActionSlot.PassiveMode;
	}
	public void resetPassiveFlag() {
		actionMove &= ~ActionSlot.PassiveMode;
		actionFastMove &= ~ActionSlot.PassiveMode;
		actionInvestigation &= ~ActionSlot.PassiveMode;
		actionDevelopment &= ~ActionSlot.PassiveMode;
		actionSpecial &= ~ActionSlot.PassiveMode;
		actionHeal &= ~ActionSlot.PassiveMode;
		actionFirstWoundSlot &= ~ActionSlot.PassiveMode;
		actionSecondWoundSlot &= ~ActionSlot.PassiveMode;		
	}
	
	/// <summary>
	/// A slot is usable when it carries neither wound kind and has not been used yet; BadFate and
	/// PassiveMode are not considered here.
	/// </summary>
	public bool isActive(ActionSlot slot) {
		return (slot & (ActionSlot.WoundAndPoison | ActionSlot.JustUsed)) == ActionSlot.Active;
	}
	
	/// <summary>
	/// Move and fast move share one use: a wound or the used flag on either slot marks moving as
	/// used.
	/// </summary>
	public bool isMoveUsed() {
		return !isActive(actionMove) || !isActive(actionFastMove);
	}
	
	public bool isAnyActionActive() {
		Character ch = GameStateController.Get.currentCharacter;
		// && binds tighter than ||, so the move group counts only when !isMoveUsed() holds,
		// meaning both move slots must be active. Fast move also needs destinations from
		// CountMoveDestinations(2), development a non-empty XP deck and special the character's
		// own check. The character read is GameStateController's current one.
		return	(isActive(actionMove) || (isActive(actionFastMove) && ch.location.CountMoveDestinations(2) > 0)) && !isMoveUsed() ||
				isActive(actionInvestigation) ||
				(isActive(actionDevelopment) && ch.XPDeck.GetCount() > 0) ||
				(isActive(actionSpecial) && ch.isSpecialActionPossible) ||
				isActive(actionHeal);
	}
	public bool isOnlyHealActive() {
		Character ch = GameStateController.Get.currentCharacter;
		// Repeats the conditions of isAnyActionActive without the heal term and negates them, so
		// it is true only when heal is the sole usable action.
		return	isActive(actionHeal) &&!(
				(isActive(actionMove) || (isActive(actionFastMove) && ch.location.CountMoveDestinations(2) > 0)) && !isMoveUsed() ||
				isActive(actionInvestigation) ||
				(isActive(actionDevelopment) && ch.XPDeck.GetCount() > 0) ||
				(isActive(actionSpecial) && ch.isSpecialActionPossible));
	}

}
