/*
 * Lets a choice among characters pick one of up to three follow-up commands: interactive play
 * shows a choose-character notice when more than one character is offered, and passive play leaves
 * the pick to the character AI.
 */
using System.Collections.Generic;

class SelectCharacterCommand : ModedCommand
{
    private string titleKey;
    private List<Character> characters;
    private Command first;
    private Command secound;
    private Command third;

    public SelectCharacterCommand(List<Character> characters, Command first = null, Command secound = null, Command third = null, string titleKey = null)
    {
        this.characters = characters;
        this.first = first;
        this.secound = secound;
        this.third = third;
        this.titleKey = titleKey;
    }

    public override Command executeInteractive()
    {
        if (characters.Count > 1)
        {
            return new NotificationCommand(NotificationSystem.MessageFactory.createMsgChooseCharacter(characters, titleKey), first, secound, third);
        }
        else
        {
            // With one character or none, the first command follows without asking.
            return first;
        }
    }

    public override Command executePassive()
    {
        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
        return ai.pickCharacter(first, secound, third);
    }
}
