/*
 * Configures the Geralt character through Character overrides. It allows combat quests only, uses
 * its own dice mode, battle dice block command and special command, returns its AI component, and
 * counts a single SignDiceSide as success, with matchElementar turned off.
 */
using System;
using UnityEngine;

public class Geralt : Character {

    public override QuestType[] getAllowedQuestTypes() {
        return new QuestType[] {QuestType.COMBAT};
    }

    public override Type characterType {
        get { return Type.GERALT; }
    }

    public override Command getSpecialCommand(Command next = null)
    {
        return new GeraltSpecialCommand(next);
    }
	
	public override DiceController.Mode DiceMode {
		get { return DiceController.Mode.GERALT; }
	}
	
	public override string SpecialActionLabelKey {
		get { return "ActionButtonGeraltSpecial"; }
	}
	
	public override string SpecialActionIconName {
		get { return "Action-Icon-Special-Geralt"; }
	}
	
	public override bool isSpecialActionPossible {
		get {
			// The null check returns false before FindAll would run on a missing model. Otherwise
			// the special action is possible only while the XP inventory holds at least one card
			// of type XPGeraltPotion.
			if(inventoryXP.GetModel()==null) {
				return false;	
			}
			return inventoryXP.GetModel().FindAll(item => item.type == Card.Type.XPGeraltPotion).Count>0;
		}
	}
	
	public override string avatarNameKey {
		get { return "AvatarNameGeralt"; }
	}
	
	public override string avatarIcon {
		get { return "[AvatarGeralt]"; }
	}

    public override CharacterAI getAI() {
        return gameObject.GetComponent<GeraltAI>();
    }

    public override Command getBattleDiceBlockCommand(Command next = null) {
        return new SelectGeraltDiceCommand(this, next);
    }

    public override DiceSidesSet getCharacterDiceSuccess() {
        DiceSidesSet ret = new DiceSidesSet();
        ret.diceSet.Add(new SignDiceSide(DiceController.Mode.NONE));
        ret.matchElementar = false;
        return ret;
    }
}
