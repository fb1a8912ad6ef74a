/*
 * Commands for the quest phase and a few character choices. DrawQuestCommand draws quests from the
 * deck for the current character's quest type, and ChooseQuestTypeCommand sets that type, asking
 * the player or AI only when more than one type is allowed. SelectGeraltDiceCommand has a person
 * or the AI pick one of three dice modes to block. InvestigationTrapCommand offers another
 * investigation draw whenever a trap draw has raised HandController's shared flag.
 */
using System.Collections;
class DrawQuestCommand : ModedCommand
{


    /// <summary>
    /// Victory point value a quest must have to be offered when questGoal is 1.
    /// </summary>
    private readonly int VictoryPointValueMatchingQuestForsSingleQuestGame = 8;

    public DrawQuestCommand(Command next = null)
    {
        this.next = next;
    }

    public override Command executeInteractive()
    {
        return createCommand(false);
    }

    public override Command executePassive()
    {
        return createCommand(true);
    }
    /// <summary>
    /// Both modes build the same draw; how the quest is picked is left to DrawCardStartCommand's
    /// own mode.
    /// </summary>
    private Command createCommand(bool isPassive)
    {
        HUDController.Get.showSelectQuest();
        UIDeck deck = GameStateController.Get.GetQuestDeck(GameStateController.Get.currentCharacter.questType);

        // Two quests by default plus any bonus, which is used up here. Example:
        // drawAdditionalQuest of 1 draws 3 quests and resets it to 0.
        int amount = 2;
        if (GameStateController.Get.currentCharacter.drawAdditionalQuest > 0)
        {
            amount += GameStateController.Get.currentCharacter.drawAdditionalQuest;
            GameStateController.Get.currentCharacter.drawAdditionalQuest = 0;
        }
        var drawQuest = new DrawCardStartCommand(deck,amount, next);
        if(GameStateController.Get.questGoal == 1)
        {
            // The filter casts each card to Quest; with questGoal 1, only quests worth exactly
            // that value are drawn.
            drawQuest.setFilter(card => (card as Quest).victoryPoints == VictoryPointValueMatchingQuestForsSingleQuestGame);
        }
        return drawQuest;
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        return new DrawQuestCommand(success);
    }
}


class SetCharacterQuestTypeCommand : Command
{
    QuestType questType;
    public SetCharacterQuestTypeCommand(QuestType questType, Command next = null)
    {
        this.next = next;
        this.questType = questType;
    }

    public override Command execute()
    {
        GameStateController.Get.currentCharacter.questType = questType;
        return this.next;
    }
}


class ChooseQuestTypeCommand : ModedCommand
{
    Command magic;
    Command diplomacy;
    Command combat;

    public ChooseQuestTypeCommand(Command next= null)
    {
        this.next = next;
    }

    /// <summary>
    /// Builds one setter per allowed type and counts the types. Zero types continue to next
    /// unchanged, one type is applied without asking, and null signals that a choice is needed. A
    /// repeated type counts once because it only sets a flag.
    /// </summary>
    Command getNextCommand()
    {
        QuestType[] questTypes = GameStateController.Get.currentCharacter.getAllowedQuestTypes();
        bool hasMagic = false;
        bool hasDiplomacy = false;
        bool hasCombat = false;
        foreach (QuestType type in questTypes)
        {
            if (type == QuestType.MAGIC)
            {
                hasMagic = true;
                magic = new SetCharacterQuestTypeCommand(QuestType.MAGIC, next);
            }
            else if (type == QuestType.DIPLOMACY)
            {
                hasDiplomacy = true;
                diplomacy = new SetCharacterQuestTypeCommand(QuestType.DIPLOMACY, next);
            }
            else if (type == QuestType.COMBAT)
            {
                hasCombat = true;
                combat = new SetCharacterQuestTypeCommand(QuestType.COMBAT, next);
            }
        }

        int amountOfTypes = 0;
        if (hasMagic) amountOfTypes++;
        if (hasDiplomacy) amountOfTypes++;
        if (hasCombat) amountOfTypes++;

        if (amountOfTypes == 0) return next;
        if (amountOfTypes == 1)
        {
            if (hasMagic) return magic;
            if (hasDiplomacy) return diplomacy;
            return combat;
        }

        return null;
    }

    public override Command executeInteractive()
    {
        var command = getNextCommand();
        if (command != null)
        {
            return command;
        }
        //Show the quest deck when the player has to choose the quest deck
        HUDController.Get.showSelectQuest();
        // Options are given as diplomacy, magic, combat; a type that is not allowed leaves its
        // option null.
        return new NotificationCommand(NotificationSystem.MessageFactory.createMsgChooseQuestDeck(), diplomacy, magic, combat);
    }

    public override Command executePassive()
    {
        var command = getNextCommand();
        if (command != null)
        {
            return command;
        }

        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
        // The AI receives the options in the order magic, diplomacy, combat, unlike the
        // notification.
        return ai.pickQuestDeck(magic, diplomacy, combat);
    }
}
class SelectGeraltDiceCommand : ModedCommand
{
    Command die_1;
    Command die_2;
    Command die_3;
    Geralt geratCharacter;
    public SelectGeraltDiceCommand(Geralt geratCharacter ,Command  next = null)
    {
        this.next = next;
        this.geratCharacter = geratCharacter;
    }

    Command createDieCommand(DiceController.Mode mode)
    {
        // Choosing a die stores its mode on the character, then shows which die is blocked.
        return new DelegateCommand(() => geratCharacter.blockedDice = mode,
        new NotificationCommand(NotificationSystem.MessageFactory.createMsgDiceBlocked(mode), next));
    }

    void initDieCommands()
    {
        die_1 = createDieCommand (DiceController.Mode.GERALT_1);
        die_2 = createDieCommand (DiceController.Mode.GERALT_2);
        die_3 = createDieCommand (DiceController.Mode.GERALT_3);
    }
    public override Command executeInteractive()
    {
        // The three options are rebuilt on every run so they capture the current next.
        initDieCommands();
        return new NotificationCommand(NotificationSystem.MessageFactory.createMsgSelectGeraltDiceBlocked(), die_1,die_2,die_3);
    }

    public override Command executePassive()
    {
        initDieCommands();
        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
        return ai.pickDie(die_1,die_2,die_3);
    }
	
}
class InvestigationTrapCommand : Command
{
    UIDeck deck;
    public InvestigationTrapCommand(UIDeck deck, Command next = null)
    {
        this.next = next;
        this.deck = deck;
    }

    public override Command execute()
    {
		// Consumes the shared flag. Confirming draws one card and is followed by another
		// InvestigationTrapCommand, so each new trap repeats the offer; declining continues to
		// next.
		if (HandController.Get.isTrapDrawn) {
			HandController.Get.isTrapDrawn = false;
			this.next = new ConfirmationDialogCommand (new DrawCardStartCommand (deck, 1, new InvestigationTrapCommand(deck, next)), next, NotificationSystem.MessageFactory.createMsgBodyActionInvestigationTrapConfirm ());
		}
        return this.next;
    }
}
