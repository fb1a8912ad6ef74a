/*
 * Builds a command chain that hands a task to characters picked by mode and filter. create reads
 * the "params" table into mode, filter, task, description and name, and execute resolves the
 * targets: one named character, others or all narrowed to the victory point leaders, or a choice
 * among up to three. Each Dispatch call wraps the command it is given, so the result runs the
 * deliveries before continuing to the success command. Remote targets get a broadcast message, the
 * sender gets the task parsed straight into the chain, and other local characters get an
 * EventCommand queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LinqTools;

/// <summary>
/// Sends a task to characters chosen by mode and filter: remote ones get a message, the current one
/// runs it now, and local others receive a queued event.
/// </summary>
class DispatchCommand : Command
{
    private CharacterMode characterMode;
    private GameStateController.CharacterFilter characterFilter;
    private object task;
    private object description;
    private string characterName;

    public DispatchCommand(CharacterMode characterMode, GameStateController.CharacterFilter characterFilter, object task, object description, Command next = null, string characterName = null)
    {
        this.next = next;
        this.characterMode = characterMode;
        this.characterFilter = characterFilter;
        this.task = task;
        this.description = description;
        this.characterName = characterName;
    }

    Command Dispatch(Character ch, Command next = null)
    {
        // The event id comes from the card being played.
        string id = string.Format("{0}_EVENT", GameStateController.Get.currentlyPlayedTask.CurrentCard().id);
        // Captured now so the delayed delegates below report the character that was current when
        // the chain was built.
        Character sender = GameStateController.Get.currentCharacter;
        // Remote is checked first, so a remote target is broadcast to even when it is the sender.
        if (ch.isRemoteMode() == true)
        {
            next = new DelegateCommand(() =>
            {
                RemoteController.Get.BroadcastMessage(new DispatchRemoteMessage(ch, sender, id, task, description));
            }
            , next);
        }
        else if (sender == ch)
        {
            // The task's own commands are spliced in ahead of next, so the sender runs them inline
            // with no event card.
            next = CardFactory.Get.parseCommand(task, next);
        }
        else
        {
            next = new DelegateCommand(() =>
            {
                // This only queues the event on the target; it does not run in this chain.
                ch.enqueuedCommands.Add(new EventCommand(sender, id, task, description));
            }
            , next);
        }
        return next;
    }

    /// <summary>
    /// Each dispatch wraps the previous one, so characters run in reverse list order.
    /// </summary>
    Command Dispatch(List<Character> characters, Command next = null)
    {
        foreach (Character ch in characters)
        {
            next = Dispatch(ch, next);
        }
        return next;
    }

    public override Command execute()
    {
        if (characterMode == CharacterMode.NAME)
        {
            // NAME mode ignores the filter and the other mode bits and targets only the named
            // character.
            return Dispatch(GameStateController.Get.GetCharacter(characterName), next);
        }

        // CharacterMode is tested as bit flags; the OTHERS bit picks the other characters,
        // otherwise all are taken, and the filter applies either way.
        List<Character> characters = new List<Character>((characterMode & CharacterMode.OTHERS) == CharacterMode.OTHERS ? GameStateController.Get.GetOtherCharacters(characterFilter) : GameStateController.Get.GetAllCharacters(characterFilter));
        // _MOST_VP is checked before _SELECT, so when both are set no selection is offered and
        // every leader is dispatched to.
        if ((characterMode & CharacterMode._MOST_VP) == CharacterMode._MOST_VP)
        {
            // Keeps only characters tied for most victory points. Example: 5, 5, 3 keeps both with
            // 5.
            List<Character> chs = characters.OrderByDescending(character => character.victoryPoints).ToList();
            // With zero or one character there is nothing to compare, so the list is kept as is.
            if (chs.Count > 1)
            {
                int mostVP = chs[0].victoryPoints;
                for (int i = 1; i < chs.Count; ++i)
                {
                    Character ch = chs[i];
                    // Only strictly lower scores are removed, which is what keeps ties.
                    if (ch.victoryPoints < mostVP)
                    {
                        characters.Remove(ch);
                    }
                }
            }
        }
        else if ((characterMode & CharacterMode._SELECT) == CharacterMode._SELECT)
        {
            // Each branch dispatches to one of the first three characters; any beyond three cannot
            // be chosen.
            int count = characters.Count;
            // With no characters the first branch just continues.
            Command first = (count > 0 ? Dispatch(characters[0], next) : next);
            // Missing second and third choices are passed as null.
            Command secound = count > 1 ? Dispatch(characters[1], next) : null;
            Command third = count > 2 ? Dispatch(characters[2], next) : null;
            return new SelectCharacterCommand(characters, first, secound, third);
        }

        // Example: for [A, B], B wraps A, so B's delivery runs first, then A's, then the success
        // command.
        return Dispatch(characters, next);
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        Hashtable parameters = (Hashtable)json["params"];

        CharacterMode characterMode = CharacterMode.ALL;
        if (parameters["characterMode"] != null)
        {
            characterMode = EnumUtils.Parse<CharacterMode>((string)parameters["characterMode"]).Value;
        }
        GameStateController.CharacterFilter characterFilter = GameStateController.CharacterFilter.ALL;
        if (parameters["characterFilter"] != null)
        {
            characterFilter = EnumUtils.Parse<GameStateController.CharacterFilter>((string)parameters["characterFilter"]).Value;
        }

        object task = null;
        if (parameters["task"] != null)
        {
            task = parameters["task"];
        }

        object description = null;
        if (parameters["description"] != null)
        {
            description = parameters["description"];
        }

        string characterName = null;
        if (parameters["character"] != null)
        {
            characterName = (string)parameters["character"];
        }

        // The success command becomes the continuation after every delivery.
        return new DispatchCommand(characterMode, characterFilter, task, description, success, characterName);
    }
}
