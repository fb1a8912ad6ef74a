/*
 * Supplies the Geralt component to the CharacterAI base and ranks each action by its tag with a
 * number from 0 to 5.
 */
using LinqTools;
using UnityEngine;
using DigitalOpus.MB.Core;
using static Utils;

public class GeraltAI : CharacterAI
{

    public GeraltAI()
    {
    }


    protected override Character getCharacter()
    {
        // Looked up on this same GameObject, so it is null when no Geralt component is attached
        // there.
        return GetComponent<Geralt>();
    }


    /// <summary>
    /// Geralt ranks Investigation above Special, unlike Dandelion and Triss.
    /// </summary>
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
            case UIAction.ActionTag.Investigation:
                return 2;
            case UIAction.ActionTag.Special:
                return 1;
            default:
                // Any tag not listed, including one added to the enum later, ranks 0, below every
                // listed tag.
                return 0;
        }

    }

}
