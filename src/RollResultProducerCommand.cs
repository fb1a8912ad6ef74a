/*
 * Adds produced sides to the roll through AddBeforeRollResult, using RollDiceController for
 * interactive characters and the AI otherwise, then wraps next in RollEnd triggers. create reads
 * the JSON params at once, when it is called. A foreach side multiplies the produce list, and a
 * select block builds up to three producer alternatives behind SelectResultCommand. The owner type
 * of each produced side is fixed at creation from the current character.
 */
using System.Collections;

internal class RollResultProducerCommand : ModedCommand
{
    private System.Collections.Generic.List<GenericDiceSide> produce;

    public RollResultProducerCommand(System.Collections.Generic.List<GenericDiceSide> produce, Command next)
    {
        this.produce = produce;
        this.next = next;
    }

    public override Command executeInteractive()
    {
        RollDiceController.Get.AddBeforeRollResult(produce);
        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollEnd, next);
        return next;
    }
    public override Command executePassive()
    {
        GameStateController.Get.currentCharacter.getAI().AddBeforeRollResult(produce);
        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollEnd, next);
        return next;
    }

    /// <summary>
    /// Items a,b with amount 2 yield a,b,a,b, each resolved and stamped anew; only the first side
    /// resolved in the call becomes a select button.
    /// </summary>
    private static System.Collections.Generic.List<GenericDiceSide> getProduce(ArrayList items, int amount, Character.Type characterType, System.Collections.Generic.List<GenericDiceSide> resultButtons = null)
    {
        bool addToResultButtons = true;
        System.Collections.Generic.List<GenericDiceSide> produce = new System.Collections.Generic.List<GenericDiceSide>();
        for (int i = 0; i < amount; i++)
        {
            foreach (string item in items)
            {
                GenericDiceSide produceItem = DiceSidesSet.resolve(item);
                produceItem.characterType = characterType;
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
        int amount = 1;
        // The owner type is read once, here, so a later change of the current character does not
        // affect the produced sides.
        Character.Type characterType = GameStateController.Get.currentCharacter.characterType;

        if (parameters["foreach"] != null)
        {
            if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
            {
                // The count comes from the roll as it is when create runs; a count of zero yields
                // empty produce lists.
                amount = GameStateController.Get.currentCharacter.getAI().Count(DiceSidesSet.resolve((string)parameters["foreach"]));
            }
            else
            {
                amount = RollDiceController.Get.resultPanel.Count(DiceSidesSet.resolve((string)parameters["foreach"]));
            }
        }

        if (parameters["select"] != null)
        {
            System.Collections.Hashtable select = (System.Collections.Hashtable)parameters["select"];
            System.Collections.Generic.List<GenericDiceSide> resultButtons = new System.Collections.Generic.List<GenericDiceSide>();

            Command first = select["first"] != null ? new RollResultProducerCommand(getProduce((ArrayList)select["first"], amount, characterType, resultButtons), success) : null;
            Command secound = select["secound"] != null ? new RollResultProducerCommand(getProduce((ArrayList)select["secound"], amount, characterType, resultButtons), success) : null;
            Command third = select["third"] != null ? new RollResultProducerCommand(getProduce((ArrayList)select["third"], amount, characterType, resultButtons), success) : null;

            // Options missing from select are passed as null.
            return new SelectResultCommand(resultButtons, first, secound, third);
        }

        else if (parameters["produce"] != null)
        {
            return new RollResultProducerCommand(getProduce((ArrayList)parameters["produce"], amount, characterType), success);
        }

        // With neither select nor produce, no command is built and control goes straight to
        // success.
        return success;
    }
}
