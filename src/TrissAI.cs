/*
 * Supplies the Triss component to the CharacterAI base and ranks each action by its tag with a
 * number from 0 to 5.
 */
using LinqTools;
using UnityEngine;
using DigitalOpus.MB.Core;
using static Utils;

public class TrissAI : CharacterAI
{

    public TrissAI()
    {
    }


    protected override Character getCharacter()
    {
        // Looked up on this same GameObject, so it is null when no Triss component is attached
        // there.
        return GetComponent<Triss>();
    }


    /// <summary>
    /// Same order as Dandelion: Move, FastMove, Development, Special, Investigation.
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
            case UIAction.ActionTag.Special:
                return 2;
            case UIAction.ActionTag.Investigation:
                // Investigation is the lowest listed rank here, so only untagged or unlisted
                // actions fall below it.
                return 1;
            default:
                // Unlisted tags all share 0, so they tie with one another.
                return 0;
        }

    }


}
