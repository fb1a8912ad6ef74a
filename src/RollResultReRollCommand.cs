/*
 * Rerolls dice from the current roll result: either dice picked by the player or the AI, or every
 * die of a mode at once. When a match side is set, the mode is narrowed to the dice types of the
 * matching sides, and control skips to next if none match. The all case hands over to
 * ReRollCommand, which also removes the current card. Otherwise the panel or the AI is set up with
 * mode, amount and orMore. Both paths then wrap next in RollEnd triggers.
 */
using System.Collections;

internal class RollResultReRollCommand : ModedCommand
{
    private int amount;
    private DiceController.Mode mode;
    private bool all;
    private GenericDiceSide matchSide;
    private bool orMore;
    
    public RollResultReRollCommand(DiceController.Mode mode = DiceController.Mode.NONE, int amount = 1, bool orMore = false, bool all = false, GenericDiceSide matchSide = null, Command next = null)
    {
        this.next = next;
        this.mode = mode;
        this.amount = amount;
        this.orMore = orMore;
        this.all = all;
        this.matchSide = matchSide;
    }


    public override Command executeInteractive()
    {
        if (matchSide != null)
        {
            DiceController.Mode matchedModes = DiceController.Mode.NONE;

            UIRollResultPanel panel = RollDiceController.Get.resultPanel;

            System.Collections.Generic.List<UIRollResultItem> matchedItems = panel.FindAll(matchSide);
            if (matchedItems != null && matchedItems.Count > 0)
            {
                foreach (UIRollResultItem item in matchedItems)
                {
                    matchedModes |= item.ds.diceType;
                }

                // Only types that are both in mode and among the matches remain; mode X|Y with
                // matches of type X leaves X. These assignments change the fields, so a second
                // execute starts from the narrowed mode and from all.
                mode &= matchedModes;
                // A single matching side is rerolled as a whole rather than offered for choice.
                if (matchedItems.Count == 1)
                {
                    all = true;
                }
            }
            else
            {
                return next;
            }
        }
        if (all)
        {
            // The object initializer reads this.next before the outer assignment replaces it, so
            // ReRollCommand leads to the original next.
            next = new ReRollCommand(mode, true) { next = this.next };
        }
        else
        {
            RollDiceController.Get.SetReRoll(mode, amount, orMore);
        }

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollEnd, next);
        return next;
    }
    public override Command executePassive()
    {
        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();

        if (matchSide != null)
        {
            DiceController.Mode matchedModes = DiceController.Mode.NONE;

            System.Collections.Generic.List<CharacterAI.RollItem> matchedItems = ai.FindAll(matchSide);
            if (matchedItems != null && matchedItems.Count > 0)
            {
                foreach (CharacterAI.RollItem item in matchedItems)
                {
                    matchedModes |= item.ds.diceType;
                }

                mode &= matchedModes;
                if (matchedItems.Count == 1)
                {
                    all = true;
                }
            }
            else
            {
                // With no match, the AI path also skips straight to next without RollEnd triggers.
                return next;
            }
        }
        if (all)
        {
            next = new ReRollCommand(mode, true) { next = this.next };
        }
        else
        {
            ai.onReRoll(mode, amount, orMore);
        }

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollEnd, next);
        return next;
    }

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        System.Collections.Hashtable parameters = (System.Collections.Hashtable)json["params"];

        DiceController.Mode mode = DiceController.Mode.NONE;
        int amount = 1;
        bool orMore = false;
        bool all = false;
        GenericDiceSide match = null;

        bool characterOnly = false;

        if (parameters["characterOnly"] != null)
        {
            characterOnly = (bool)parameters["characterOnly"];
        }

        if (parameters["all"] != null)
        {
            all = (bool)parameters["all"];
        }
        
        if (parameters["orMore"] != null)
        {
            orMore = (bool)parameters["orMore"];
        }
        if (parameters["mode"] != null)
        {
            mode = EnumUtils.Parse<DiceController.Mode>((string)parameters["mode"]).Value;

            // ANY expands to the dice mode of the character that is current when create runs, plus
            // UNIVERSAL unless characterOnly is set.
            if (mode == DiceController.Mode.ANY)
            {
                mode = GameStateController.Get.currentCharacter.DiceMode;
                if (!characterOnly)
                {
                    mode |= DiceController.Mode.UNIVERSAL;
                }
            }
        }
        if (parameters["match"] != null)
        {
            match = DiceSidesSet.resolve((string)parameters["match"]);
        }
        // amount is ignored when all is set, since the whole mode is rerolled.
        if (!all && parameters["amount"] != null)
        {
            amount = (int)parameters["amount"];
        }

        return new RollResultReRollCommand(mode, amount, orMore, all, match, success);
    }

}
