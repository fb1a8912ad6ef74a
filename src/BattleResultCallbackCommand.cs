/*
 * Turns a finished battle dice roll into follow-up commands. OnDone checks the attack, defence and
 * special conditions against the same roll and stores each condition's above, short and match
 * counts in static fields, which GetVariableAmount serves to other commands. It queues the success
 * or fail branch of each condition, then next on an overall win or fail on a loss. The whole list
 * is wrapped in a result notification for non-interactive characters and then in a
 * DiceRollEndCommand. The static counts are shared by all instances and cleared whenever a new
 * instance is constructed.
 */
using System;
using UnityEngine;

internal class BattleResultCallbackCommand : DiceRollCallbackCommand
{
    DiceRollCondition attackCondition;
    DiceRollCondition defenseCondition;
    DiceRollCondition specialCondition;

    /// <summary>
    /// fail is the overall-loss branch and is separate from the per-condition fail branches.
    /// </summary>
    Command fail;

    Command attackSuccess;
    Command defenseSuccess;
    Command specialSuccess;

    Command attackFail;
    Command defenseFail;
    Command specialFail;

    /// <summary>
    /// When true, the attack condition alone decides the win. Otherwise attack, defence and special
    /// must all hold.
    /// </summary>
    bool successInAttackOnly;

    /// <summary>
    /// Counts from the latest battle roll, copied from DiceSidesSet after each condition is
    /// evaluated. They are static so GetVariableAmount can read them without an instance.
    /// </summary>
    public static int attackAbove;
    public static int attackShort;
    public static int attack;
    public static int specialAbove;
    public static int specialShort;
    public static int special;
    public static int defenceAbove;
    public static int defenceShort;
    public static int defence;

    public BattleResultCallbackCommand(DiceRollCondition attackCondition, DiceRollCondition defenseCondition, DiceRollCondition specialCondition, bool successInAttackOnly, Command next, Command fail, Command attackSuccess, Command defenseSuccess, Command specialSuccess, Command attackFail, Command defenseFail, Command specialFail)
    {
        // Reset runs in the constructor, so counts from an earlier battle are cleared as soon as a
        // new callback is built, before its roll ends.
        Reset();
        this.next = next;
        this.fail = fail;

        this.attackCondition = attackCondition;
        this.defenseCondition = defenseCondition;
        this.specialCondition = specialCondition;

        this.attackSuccess = attackSuccess;
        this.defenseSuccess = defenseSuccess;
        this.specialSuccess = specialSuccess;

        this.attackFail = attackFail;
        this.defenseFail = defenseFail;
        this.specialFail = specialFail;
        this.successInAttackOnly = successInAttackOnly;
    }

    public void Reset()
    {
        attackAbove = 0;
        attackShort = 0;
        attack = 0;
        specialAbove = 0;
        specialShort = 0;
        special = 0;
        defenceAbove = 0;
        defenceShort = 0;
        defence = 0;
    }

    /// <summary>
    /// Maps a mode to a number. Battle modes read the static counts, discard and charge modes read
    /// SelectInventoryCardCallbackCommand, and the rest query the current character or game state.
    /// param is the card or quest string or the enemy argument for the modes that use it, and any
    /// other mode yields 0.
    /// </summary>
    public static int GetVariableAmount(VariableAmount mode, object param = null) {
        switch(mode) {
            case VariableAmount.ATTACK_ABOVE:
                return attackAbove;
            case VariableAmount.ATTACK_SHORT:
                return attackShort;
            case VariableAmount.ATTACK:
                return attack;
            case VariableAmount.SPECIAL_ABOVE:
                return specialAbove;
            case VariableAmount.SPECIAL_SHORT:
                return specialShort;
            case VariableAmount.SPECIAL:
                return special;
            case VariableAmount.DEFENCE_ABOVE:
                return defenceAbove;
            case VariableAmount.DEFENCE_SHORT:
                return defenceShort;
            case VariableAmount.DEFENCE:
                return defence;
            case VariableAmount.DISCARD:
                return SelectInventoryCardCallbackCommand.discardAmount;
            case VariableAmount.CHARGE_REMOVE_SHORT:
                return SelectInventoryCardCallbackCommand.removeChargeShortAmount;
            case VariableAmount.CARD:
                return GameStateController.Get.currentCharacter.GetCardCount((String)param);
            case VariableAmount.QUEST:
                return GameStateController.Get.currentCharacter.GetQuestCount((String)param);
            case VariableAmount.SIDE_QUEST_PENALTY:
                // The penalty depends on how many side quests are complete: one gives -3, two give
                // -2, and none or three or more give 0.
                switch (GameStateController.Get.currentCharacter.GetQuestCount("COMPLETE_SIDEQUEST"))
                {
                    case 1:
                        return -3;
                    case 2:
                        return -2;
                    default:
                        return 0;
                }
            case VariableAmount.ENEMY:
                return GameStateController.Get.GetEnemyCount(param);
            default:
                return 0;
        }
    }

    public override void OnDone(DiceSidesSet rollResult)
    {
        Debug.Log("BattleResultCallbackCommand: OnDone result: "+ rollResult);


        // Marks are cleared before each evaluation so every condition is checked against the whole
        // roll and not against what an earlier evaluation marked.
        rollResult.ResetMark();
        // Unsubscribing first makes this callback fire only once per roll.
        RollDiceController.Get.onDone -= OnDone;

        // For var
        bool attack = attackCondition.evaluate(rollResult);
        // The local bools shadow the static fields of the same names, hence the class-qualified
        // assignments. The DiceSidesSet counters hold only the evaluation just made, so they are
        // copied before the next one.
        attackAbove = DiceSidesSet.resultAbove;
        attackShort = DiceSidesSet.resultShort;
        BattleResultCallbackCommand.attack = DiceSidesSet.resultMatch;
        rollResult.ResetMark();
        bool defence = defenseCondition.evaluate(rollResult);
        defenceAbove = DiceSidesSet.resultAbove;
        defenceShort = DiceSidesSet.resultShort;
        BattleResultCallbackCommand.defence = DiceSidesSet.resultMatch;
        rollResult.ResetMark();
        bool special = specialCondition.evaluate(rollResult);
        specialAbove = DiceSidesSet.resultAbove;
        specialShort = DiceSidesSet.resultShort;
        BattleResultCallbackCommand.special = DiceSidesSet.resultMatch;

        // Example: attack true, defence false and special true gives a loss unless
        // successInAttackOnly is set. A failed attack always loses.
        bool won = attack && (defence && special || successInAttackOnly);

        // Branch commands are added in this order: special, attack, defence, then next on a win or
        // fail on a loss.
        CommandsList subcommands = new CommandsList();

        if (special)
            subcommands.Add(specialSuccess);
        else subcommands.Add(specialFail);

        if (attack)
            subcommands.Add(attackSuccess);
        else subcommands.Add(attackFail);

        if (defence)
            subcommands.Add(defenseSuccess);
        else subcommands.Add(defenseFail);

        // A condition with no dice in its set gets no activity entry.
        if (attackCondition.getCondition().diceSet.Count > 0)
            ActivityController.Get.SubmitAndBrodcast("Activity-Action-DiceRoll", attack ? "ActivityWonIn" : "ActivityFailedIn", attack, new object[] { "MsgRollHeaderAttack" });
        if (defenseCondition.getCondition().diceSet.Count > 0)
            ActivityController.Get.SubmitAndBrodcast("Activity-Action-DiceRoll", defence ? "ActivityWonIn" : "ActivityFailedIn", defence, new String[] { "MsgRollHeaderDefense" });
        if (specialCondition.getCondition().diceSet.Count > 0)
            ActivityController.Get.SubmitAndBrodcast("Activity-Action-DiceRoll", special ? "ActivityWonIn" : "ActivityFailedIn", special, new String[] { "MsgRollHeaderSpecial" });

        if (won)
        {
            subcommands.Add(next);
            MasterAudio.PlaySound("Dice-Roll-Win");
            new BattleWonResource(1).applay();
        }
        else
        {
            subcommands.Add(fail);
            MasterAudio.PlaySound("Dice-Roll-Fail");
        }

        // next is replaced by the list, so the dispatcher continues with the branches. The
        // original next now sits inside the list, and only on a win.
        next = subcommands;

        isDone = true;

        // This counts as an engaged battle whatever the outcome. A win also added a won battle
        // above.
        new BattleEngadedResource(1).applay();

        if (GameStateController.Get.currentCharacter != null)
        {
            GameStateController.Get.currentCharacter.isInBattle = false;
        }

        // The current card of the played task is taken as the opponent. It is recorded as last
        // slain only if it is an enemy and the battle was won.
        Card enemyBattled = GameStateController.Get.currentlyPlayedTask.CurrentCard();
        if (enemyBattled.isEnemy() && won)
        {
            GameStateController.Get.currentCharacter.lastEnemySlained = enemyBattled.type;
        }

        // The result notification is added only for a character that is not in interactive mode.
        if (!GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgBattleResult(attack, defence, special, rollResult, attackCondition, defenseCondition, specialCondition), next);
        }

        // DiceRollEndCommand is outermost, so roll cleanup runs before the notification and the
        // branch commands.
        next = new DiceRollEndCommand(next);
    }
}
