/// <summary>
/// Maps action tags to the hand's UI action switches, and reads or writes a character's action slot
/// through its CharacterActions. Reads can target any character but default to the current one.
/// Writes always go to the current character and, unless told otherwise, refresh its passive flag
/// afterwards.
/// </summary>
class ActionsTools {
	public static UIAction GetUIActionByTag(UIAction.ActionTag actionTag) {
		switch (actionTag) {
		case UIAction.ActionTag.Development: return HandController.Get.developmentActionSwitch;
		case UIAction.ActionTag.FastMove: return HandController.Get.fastMoveActionSwitch;
		case UIAction.ActionTag.FirstWound: return HandController.Get.firstWoundSlotActionSwitch;
		case UIAction.ActionTag.Heal: return HandController.Get.healActionSwitch;
		case UIAction.ActionTag.Investigation: return HandController.Get.investigationActionSwitch;
		case UIAction.ActionTag.Move: return HandController.Get.moveActionSwitch;
		case UIAction.ActionTag.SecondWound: return HandController.Get.secondWoundSlotActionSwitch;
		case UIAction.ActionTag.Special: return HandController.Get.specialActionSwitch;
		}
		// Any tag without a case yields null.
		return null;
	}

	public static ActionSlot GetActionSlotByTag(UIAction.ActionTag actionTag, Character character = null) {
        if (character == null) character = GameStateController.Get.currentCharacter;
		return character.characterActions.GetActionSlotByTag(actionTag);
	}

	public static void SetActionSlotByTag(UIAction.ActionTag actionTag, ActionSlot slot, bool setPassiveFlag = true) {
        // There is no character parameter here, so writes always land on the current character,
        // even when the matching read was for another one.
        CharacterActions actions = GameStateController.Get.currentCharacter.characterActions;
		actions.SetActionSlotByTag(actionTag, slot);
		if (setPassiveFlag) actions.setPassiveFlag();
	}
}
