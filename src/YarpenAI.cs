/*
 * Supplies the Yarpen component to the CharacterAI base and ranks each action by its tag with a
 * number from 0 to 5.
 */
using LinqTools;
using UnityEngine;
using DigitalOpus.MB.Core;
using static Utils;

public class YarpenAI : CharacterAI
{

    public YarpenAI()
    {
    }


    protected override Character getCharacter()
    {
        // Looked up on this same GameObject, so it is null when no Yarpen component is attached
        // there.
        return GetComponent<Yarpen>();
    }


    /// <summary>
    /// Yarpen puts Investigation third and Development last, the reverse of the others for those
    /// two.
    /// </summary>
    protected override int getActionPrioryty(UIAction action)
    {
        switch (action.actionTag)
        {
            case UIAction.ActionTag.Move:
                return 5;
            case UIAction.ActionTag.FastMove:
                return 4;
            case UIAction.ActionTag.Investigation:
                return 3;
            case UIAction.ActionTag.Special:
                return 2;
            case UIAction.ActionTag.Development:
                // Development still ranks above 0, so it outranks any untagged or unlisted action.
                return 1;
            default:
                // Unlisted tags all share 0, so they tie with one another.
                return 0;
        }

    }


}
