/*
 * Spends one rolled side and adds produced sides to the roll result, on the roll panel for
 * interactive characters or in the AI's roll list otherwise. create reads the JSON params inside a
 * delegate. An optional foreach side sets how often the produce list repeats, and an optional
 * spend side is consumed. A select block builds up to three alternatives that are offered through
 * SelectResultCommand. Each execute path looks up and uses the spend side, stamps the produced
 * sides with its owner type, and wraps next in RollEnd triggers.
 */
using System.Collections;

internal class RollResultModifierCommand : ModedCommand
{
    private GenericDiceSide spend;
    private System.Collections.Generic.List<GenericDiceSide> produce;

    public RollResultModifierCommand(GenericDiceSide spend, System.Collections.Generic.List<GenericDiceSide> produce, Command next)
    {
        this.spend = spend;
        this.produce = produce;
        this.next = next;
    }

    public override Command executeInteractive()
    {
        Character.Type characterType = GameStateController.Get.currentCharacter.characterType;
        
        UIRollResultPanel panel = RollDiceController.Get.resultPanel;
        UIRollResultItem item = panel.Find(spend);

        if (item != null)
        {
            item.Use();
            // Produced sides take the owner type of the spent side, not that of the current
            // character.
            characterType = item.ds.characterType;
        }

        // Sides are produced only when spend is null or a matching item was found; a spend with no
        // match produces nothing but still fires RollEnd.
        if ((item != null) ||
            (spend == null)
        )
        {
            int producedCount = 0;
            foreach (GenericDiceSide ds in produce)
            {
                ds.characterType = characterType;
                panel.currentRollResult.diceSet.Add(ds);
                // The flag is true only for the last produced side; with three sides the calls get
                // false, false, true.
                panel.Add(ds, (++producedCount == produce.Count));
            }
        }

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollEnd, next);
        return next;
        
    }
    public override Command executePassive()
    {
        Character.Type characterType = GameStateController.Get.currentCharacter.characterType;
        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
        CharacterAI.RollItem item = ai.Find(spend);

        if (item != null)
        {
            ai.Use(item);
            characterType = item.ds.characterType;
        }

        if ((item != null) ||
            (spend == null)
        )
        {
            foreach (GenericDiceSide ds in produce)
            {
                ds.characterType = characterType;
                ai.AddRollResult(ds);
            }
        }
        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollEnd, next);
        return next;
    }

    /// <summary>
    /// Repeats the item list amount times and resolves each name anew, so items a,b with amount 2
    /// give a,b,a,b. Only the first side resolved in this call goes into resultButtons, so each
    /// select option adds one button, and an amount of zero adds none.
    /// </summary>
    private static System.Collections.Generic.List<GenericDiceSide> getProduce(ArrayList items, int amount, System.Collections.Generic.List<GenericDiceSide> resultButtons = null)
    {
        bool addToResultButtons = true;
        System.Collections.Generic.List<GenericDiceSide> produce = new System.Collections.Generic.List<GenericDiceSide>();
        for (int i = 0; i < amount; i++)
        {
            foreach (string item in items)
            {
                GenericDiceSide produceItem = DiceSidesSet.resolve(item);
                produce.Add(produceItem);

                if (resultButtons != null && addToResultButtons)
                {
                    addToResultButtons = false;
                    resultButtons.Add(produceItem);
                }
            }
        }
        return produce;
    }
    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        System.Collections.Hashtable parameters = (System.Collections.Hashtable)json["params"];

        // The foreach count and the spend side are resolved when the delegate runs, against the
        // roll as it stands at that point.
        return new CommandDelegateCommand(delegate(Command command)
        {
            GenericDiceSide spend = null;
            int amount = 1;

            if (parameters["foreach"] != null)
            {
                if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
                {
                    // A non-auto AI counts matching sides in its own roll list; all other
                    // characters count them on the roll panel.
                    amount = GameStateController.Get.currentCharacter.getAI().Count(DiceSidesSet.resolve((string)parameters["foreach"]));
                }
                else
                {
                    amount = RollDiceController.Get.resultPanel.Count(DiceSidesSet.resolve((string)parameters["foreach"]));
                }
            }

            if (parameters["spend"] != null)
            {
                spend = DiceSidesSet.resolve((string)parameters["spend"]);
            }

            if (parameters["select"] != null)
            {
                System.Collections.Hashtable select = (System.Collections.Hashtable) parameters["select"];
                System.Collections.Generic.List<GenericDiceSide> resultButtons = new System.Collections.Generic.List<GenericDiceSide>();

                Command first = select["first"] != null ? new RollResultModifierCommand(spend, getProduce((ArrayList)select["first"], amount, resultButtons), success) : null;
                Command secound = select["secound"] != null ? new RollResultModifierCommand(spend, getProduce((ArrayList)select["secound"], amount, resultButtons), success) : null;
                Command third = select["third"] != null ? new RollResultModifierCommand(spend, getProduce((ArrayList)select["third"], amount, resultButtons), success) : null;

                // Options missing from select are passed as null; resultButtons holds the buttons
                // in first, secound, third order.
                return new SelectResultCommand(resultButtons, first, secound, third);
            }
            else if (parameters["produce"] != null)
            {
                return new RollResultModifierCommand(spend, getProduce((ArrayList)parameters["produce"], amount), success);
            }

            // With neither select nor produce, the command still spends the side but produces
            // nothing.
            return new RollResultModifierCommand(spend, new System.Collections.Generic.List<GenericDiceSide>(), success);
        });
    }
}
