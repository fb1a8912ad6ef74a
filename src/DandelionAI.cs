/*
 * Implements the AI for the Dandelion character: it returns the Dandelion component as its
 * character and ranks actions by tag, from Move at 5 through FastMove, Development and Special
 * down to Investigation at 1, with every other tag at 0. It also defines a command that shows an
 * action in the HUD, uses it in passive mode and then ends its chain.
 */
using LinqTools;
using UnityEngine;
using DigitalOpus.MB.Core;
using static Utils;

class AIExecuteActionCommand : Command
{
    UIAction actionSwitch;
    public AIExecuteActionCommand(UIAction actionSwitch)
    {
        this.actionSwitch = actionSwitch;
    }
    public override Command execute()
    {
        HUDController.Get.showAction(actionSwitch);
        actionSwitch.makeUse(UIAction.InUseMode.Passive, true);
        // Returning null ends the chain after this single step.
        return null;
    }
}

public class DandelionAI : CharacterAI
{

    public DandelionAI()
    {
    }


    protected override Character getCharacter()
    {
        return GetComponent<Dandelion>();
    }

    protected override int getActionPrioryty(UIAction action)
    {
        switch (action.actionTag)
        {
            case UIAction.ActionTag.Move:
                return 5;
            case UIAction.ActionTag.FastMove:
                return 4;
            case UIAction.ActionTag.Development:
                return 3;
            case UIAction.ActionTag.Special:
                return 2;
            case UIAction.ActionTag.Investigation:
                return 1;
            default:
                return 0;
        }

    }
}
