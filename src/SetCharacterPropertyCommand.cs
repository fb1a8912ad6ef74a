/*
 * Applies property overrides from a params table to a character found by name, then fires delayed
 * Resource triggers before next.
 */
using System.Collections;
using UnityEngine;

class SetCharacterPropertyCommand : Command {
	private Hashtable properties;
	private string characterName;

	public SetCharacterPropertyCommand(string characterName, Hashtable properties, Command next) {

		this.characterName = characterName;
		this.properties = properties;
		this.next = next;
	}
	
	public override Command execute() {

		// Only keys present in the table are touched. Booleans overwrite the character's value,
		// while the int keys add to it, so drawAdditionalQuest 1 applied twice raises the count by
		// 2.
		Character character = GameStateController.Get.GetCharacter(characterName);
		// Values are unboxed directly, so each must already be a boxed bool or int; otherwise the
		// cast throws InvalidCastException.
		if (properties["SupportMatchByRegion"] != null) {
			character.isSupportMatchByRegion = (bool)properties["SupportMatchByRegion"];
		}
		
		if (properties["drawAdditionalQuest"] != null) {
			character.drawAdditionalQuest += (int)properties["drawAdditionalQuest"];
		}
		if (properties["drawAdditionalInvestigation"] != null) {
			character.drawAdditionalInvestigation += (int)properties["drawAdditionalInvestigation"];
		}
			
		if (properties["additionalCharge"] != null) {
			character.additionalCharge += (int)properties["additionalCharge"];
		}

		if (properties["ignoreBeforeRoll"] != null) {
			character.ignoreBeforeRoll = (bool)properties["ignoreBeforeRoll"];
		}
		
		if (properties["resolveAllDrawn"] != null) {
			character.resolveAllDrawn = (bool)properties["resolveAllDrawn"];
		}

		if (properties["discardAllSetbaks"] != null) {
			character.discardAllSetbaks = (bool)properties["discardAllSetbaks"];
		}

		if (properties["drawInvestigationForEachDiscardedSetback"] != null) {
			character.drawInvestigationForEachDiscardedSetback = (bool)properties["drawInvestigationForEachDiscardedSetback"];
		}

		if (properties["monitorSetbaks"] != null) {
			character.monitorSetbaks = (bool)properties["monitorSetbaks"];
		}
		
		if (properties["BreakSpecialAction"] != null) {
			character.isBreakSpecialAction = (bool)properties["BreakSpecialAction"];
		}

		return new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.Resource, next);
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		// params must be present, since its character key is read at once; the same table then
		// serves as the property set, and execute ignores the character key.
		Hashtable properties = (Hashtable)json["params"];
		string characterName = null;
		if(properties["character"] != null) {
			characterName = (string)properties["character"];
		}
		return new SetCharacterPropertyCommand(characterName, properties, success);
	}
}
