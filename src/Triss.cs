/// <summary>
/// Defines the Triss character. Only MAGIC quests are allowed, and the special command is a
/// TrissSpecialCommand wrapping the given next command; dice mode, label, icon and avatar keys are
/// fixed values. The special action is possible only when inventoryXP has a model holding at least
/// one XPTrissSpell card, found through a shared static predicate; a null model gives false. The AI
/// is the TrissAI component, and the success set holds one SpecialDiceSide with matchElementar off.
/// </summary>
public class Triss : Character {

	private static System.Predicate<Card> isXPTrissSpell = new System.Predicate<Card>(
		(item) => {
			return item.type == Card.Type.XPTrissSpell;
		}
	);

	public Triss() {
	}

	public override QuestType[] getAllowedQuestTypes() {
		return new QuestType[ ] {
			QuestType.MAGIC
		};
	}

	public override Character.Type characterType {
		get {
			return Character.Type.TRISS;
		}
	}

	public override Command getSpecialCommand(Command next = null) {
		return new TrissSpecialCommand(next);
	}

	public override DiceController.Mode DiceMode {
		get {
			return DiceController.Mode.TRIS;
		}
	}

	public override string SpecialActionLabelKey {
		get {
			return "ActionButtonTrissSpecial";
		}
	}

	public override string SpecialActionIconName {
		get {
			return "Action-Icon-Special-Triss";
		}
	}

	public override bool isSpecialActionPossible {
		get {
			if (this.inventoryXP.GetModel() == null) {
				return false;
			}
			return this.inventoryXP.GetModel().FindAll(Triss.isXPTrissSpell).Count > 0;
		}
	}

	public override string avatarNameKey {
		get {
			return "AvatarNameTriss";
		}
	}

	public override string avatarIcon {
		get {
			return "[AvatarTriss]";
		}
	}

	public override CharacterAI getAI() {
		return base.GetComponent<TrissAI>();
	}

	public override DiceSidesSet getCharacterDiceSuccess() {
		DiceSidesSet diceSidesSet = new DiceSidesSet();
		diceSidesSet.diceSet.Add(new SpecialDiceSide(DiceController.Mode.NONE));
		diceSidesSet.matchElementar = false;
		return diceSidesSet;
	}
}
