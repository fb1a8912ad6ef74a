/*
 * Configures the Dandelion character as a fixed set of Character overrides. It allows diplomacy
 * quests only, builds a DandelionSpecialCommand that leads into the given next command, supplies
 * localisation and icon keys, and always allows the special action.
 */
using UnityEngine;

public class Dandelion : Character {
    public override QuestType[] getAllowedQuestTypes() {
        return new QuestType[] {QuestType.DIPLOMACY};
    }

    public override Type characterType {
        get { return Type.DANDELION; }
    }

    public override Command getSpecialCommand(Command next)
    {
        return new DandelionSpecialCommand(next);
    }
	
	public override DiceController.Mode DiceMode {
		get { return DiceController.Mode.DANDELION; }
	}
	
	public override string SpecialActionLabelKey {
		get { return "ActionButtonDandelionSpecial"; }
	}
	
	public override string SpecialActionIconName {
		get { return "Action-Icon-Special-Dandelion"; }
	}
	
	public override bool isSpecialActionPossible {
		get { return true; }
	}
	
	public override string avatarNameKey {
		get { return "AvatarNameDandelion"; }
	}
	
	public override string avatarIcon {
		get { return "[AvatarDandelion]"; }
	}

    /// <summary>
    /// GetComponent returns null when no DandelionAI is attached to the same GameObject.
    /// </summary>
    public override CharacterAI getAI() {
        return gameObject.GetComponent<DandelionAI>();
    }

    /// <summary>
    /// The success set is a single DodgeDiceSide with matchElementar turned off.
    /// </summary>
    public override DiceSidesSet getCharacterDiceSuccess() {
        DiceSidesSet ret = new DiceSidesSet();
        ret.diceSet.Add(new DodgeDiceSide(DiceController.Mode.NONE));
        ret.matchElementar = false;
        return ret;
    }
}
