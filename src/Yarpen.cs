/// <summary>
/// Defines the Yarpen character, allowed DIPLOMACY and COMBAT quests. GetDeck returns the team
/// deck, after sorting it by active, for card types that Card.isYarpenTeam accepts, and gives other
/// types to the base deck. Reset runs the base reset, resets the team deck only while the game has
/// not started, and then sets questType to UNKNOWN in every case. The special action is always
/// possible and builds YarpenSpecialCommand with next, 2 and true. The AI is the YarpenAI
/// component, and the success set holds two shield sides with the and flag cleared.
/// </summary>
public class Yarpen : Character {

	public UIDeck team;

	public Yarpen() {
	}

	public override QuestType[] getAllowedQuestTypes() {
		return new QuestType[ ] {
			QuestType.DIPLOMACY,
			QuestType.COMBAT
		};
	}

	public override Character.Type characterType {
		get {
			return Character.Type.YARPEN;
		}
	}

	public override void Reset() {
		base.Reset();
		if (!GameStateController.Get.gameStarted) {
			this.ResetDeck(this.team);
		}
		this.questType = QuestType.UNKNOWN;
	}

	public override UIDeck GetDeck(Card.Type type) {
		if (Card.isYarpenTeam(type)) {
			this.team.SortByActive();
			return this.team;
		}
		return base.GetDeck(type);
	}

	public override Command getSpecialCommand(Command next = null) {
		return new YarpenSpecialCommand(next, 2, true);
	}

	public override DiceController.Mode DiceMode {
		get {
			return DiceController.Mode.YARPEN;
		}
	}

	public override string SpecialActionLabelKey {
		get {
			return "ActionButtonYarpenSpecial";
		}
	}

	public override string SpecialActionIconName {
		get {
			return "Action-Icon-Special-Yarpen";
		}
	}

	public override bool isSpecialActionPossible {
		get {
			return true;
		}
	}

	public override string avatarNameKey {
		get {
			return "AvatarNameYarpen";
		}
	}

	public override string avatarIcon {
		get {
			return "[AvatarYarpen]";
		}
	}

	public override CharacterAI getAI() {
		return base.GetComponent<YarpenAI>();
	}

	public override DiceSidesSet getCharacterDiceSuccess() {
		DiceSidesSet diceSidesSet = new DiceSidesSet();
		diceSidesSet.diceSet.Add(new DoubleShieldDiceSide(DiceController.Mode.NONE));
		diceSidesSet.diceSet.Add(new DoubleShieldDodgeDiceSide(DiceController.Mode.NONE));
		diceSidesSet.and = false;
		diceSidesSet.matchElementar = false;
		return diceSidesSet;
	}
}
