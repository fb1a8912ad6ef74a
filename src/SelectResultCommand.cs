/*
 * Offers up to three follow-up commands under a message that presents the given dice results,
 * titled by titleKey.
 */
using System.Collections.Generic;

class SelectResultCommand : SelectCommand
{
    public SelectResultCommand(List<GenericDiceSide> result, Command first = null, Command secound = null, Command third = null, string titleKey = null)
        : base(NotificationSystem.MessageFactory.createMsgChooseResult(result, titleKey), first, secound, third)
    {
    }
}
