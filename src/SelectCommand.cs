/*
 * Offers up to three follow-up commands under a message, asking the player only when there is a
 * real choice and leaving the decision to the character AI in passive mode.
 */
using UnityEngine;

class SelectCommand : ModedCommand
{
    protected Command first;
    protected Command secound;
    protected Command third;
    protected int count;
    protected NotificationSystem.Message message;

    public SelectCommand(NotificationSystem.Message message, Command first = null, Command secound = null, Command third = null)
    {
        this.first = first;
        this.secound = secound;
        this.third = third;

        this.message = message;

        // count is the number of non-null options and is fixed at construction.
        if (first != null)
        {
            ++count;
        }

        if (secound != null)
        {
            ++count;
        }

        if (third != null)
        {
            ++count;
        }
    }

    public override Command executeInteractive()
    {
        if (count > 1)
        {
            return new NotificationCommand(message, first, secound, third);
        }
        // With one option or none, the first non-null one follows, or null when all three are
        // null.
        return
              first != null ? first
            : secound != null ? secound : third;
    }

    public override Command executePassive()
    {
        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
        return ai.pick(first, secound, third);
    }
}
