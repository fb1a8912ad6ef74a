/*
 * Builds and starts a battle roll from card data. create reads the "params" table and computes the
 * dice mode once, from the current character's state at that moment. It then collects attack,
 * defense and special condition sets, each with optional success and fail branches. It wraps the
 * resulting BattleRollCommand in a HideCardViewCommand. When executed, the command flags the
 * character as in battle and hands every condition and branch to a BattleRollCallbackCommand that
 * follows a DiceRollExecuteCommand.
 */
using System.Collections;

/// <summary>
/// Starts a battle roll and branches on the attack, defense and special conditions.
/// </summary>
internal class BattleRollCommand : Command
{
    /// <summary>
    /// Dice mode flags fixed by create and passed unchanged to the roll.
    /// </summary>
    private DiceController.Mode mode;
    private DiceRollCondition attackCondition;
    private DiceRollCondition defenseCondition;
    private DiceRollCondition specialCondition;
    /// <summary>
    /// Overall fail branch; together with next it is forwarded to the callback without being used
    /// here.
    /// </summary>
    private Command fail;
    private Command attackSuccess;
    private Command defenseSuccess;
    private Command specialSuccess;
    private Command attackFail;
    private Command defenseFail;
    private Command specialFail;
    /// <summary>
    /// Read from the card data and passed through to the callback, where its effect is decided.
    /// </summary>
    private bool successInAttackOnly;

    
    /// <summary>
    /// Only stores its arguments; next is the overall success branch, which create fills from its
    /// success argument.
    /// </summary>
    public BattleRollCommand(DiceController.Mode mode, DiceRollCondition attackCondition, DiceRollCondition defenseCondition, DiceRollCondition specialCondition, bool successInAttackOnly, Command next, Command fail, Command attackSuccess, Command defenseSuccess, Command specialSuccess, Command attackFail, Command defenseFail, Command specialFail)
    {
        this.next = next;
        this.fail = fail;
        this.mode = mode;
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

    /// <summary>
    /// The roll does not run here: the returned DiceRollExecuteCommand carries mode and a callback
    /// that holds all three conditions and all eight branches.
    /// </summary>
    public override Command execute()
    {
        // Marks the character as in battle before the roll starts.
        GameStateController.Get.currentCharacter.isInBattle = true;
        return new DiceRollExecuteCommand(mode, new BattleRollCallbackCommand(attackCondition, defenseCondition, specialCondition, successInAttackOnly, next, fail, attackSuccess, defenseSuccess, specialSuccess, attackFail, defenseFail, specialFail));
    }
    /// <summary>
    /// A missing flag defaults to false; a flag that is present must be a boolean, or the (bool)
    /// cast throws.
    /// </summary>
    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        System.Collections.Hashtable parameters = (System.Collections.Hashtable)json["params"];
        bool characterOnly = false;

        if (parameters["characterOnly"] != null)
        {
            characterOnly = (bool)parameters["characterOnly"];
        }
        bool battleOnly = false;
        if (parameters["battleOnly"] != null)
        {
            battleOnly = (bool)parameters["battleOnly"];
        }

        // battleOnly replaces the character's dice with a fixed mode value; the other flags are
        // still ORed on after it.
        DiceController.Mode mode = battleOnly ? DiceController.Mode.UNIVERSAL : GameStateController.Get.currentCharacter.DiceMode;
        // Worked cases: for a character with mode C and both flags false, the mode is C|UNIVERSAL.
        // With battleOnly true, the mode is UNIVERSAL whatever characterOnly says, since ORing
        // UNIVERSAL again changes nothing. With characterOnly true alone, the mode stays C.
        if (!characterOnly)
        {
            mode |= DiceController.Mode.UNIVERSAL;
        }
        
        // A character not in interactive mode gets AUTO, so the roll runs without input.
        if (!GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            mode |= DiceController.Mode.AUTO;
        }

        // A section left out keeps an empty condition set and null branches.
        DiceSidesSet attackDice = new DiceSidesSet();
        DiceSidesSet defenseDice = new DiceSidesSet();
        DiceSidesSet specialDice = new DiceSidesSet();

        Command attackSuccess = null;
        Command defenseSuccess = null;
        Command specialSuccess = null;
        Command attackFail = null;
        Command defenseFail = null;
        Command specialFail = null;


        // Defaults to false when the key is absent.
        bool successInAttackOnly = false;
        if (parameters["successInAttackOnly"] != null)
        {
            successInAttackOnly = (bool)parameters["successInAttackOnly"];
        }

        if (parameters["attack"] != null)
        {
            System.Collections.Hashtable attack = (System.Collections.Hashtable)parameters["attack"];

            // A section that is present must have a "condition" list, or the cast and loop fail.
            foreach (string item in (ArrayList)attack["condition"])
            {
                // Each condition string is turned into a dice side by DiceSidesSet.resolve and
                // added in list order.
                attackDice.diceSet.Add(DiceSidesSet.resolve(item));
            }
            if (attack["anyMatchSuccess"] != null)
            {
                // When the key is absent, anyMatchSucces keeps whatever default DiceSidesSet gives
                // it.
                attackDice.anyMatchSucces = (bool)attack["anyMatchSuccess"];
            }
            if (attack["success"] != null)
            {
                // The raw branch value is parsed by CardFactory into a command; a missing key
                // leaves the branch null.
                attackSuccess = CardFactory.Get.parseCommand(attack["success"]);
            }
            if (attack["fail"] != null)
            {
                attackFail = CardFactory.Get.parseCommand(attack["fail"]);
            }

        }
        

        // The defense section follows the same rules as attack: a required condition list, an
        // optional anyMatchSuccess, and optional success and fail branches.
        if (parameters["defense"] != null)
        {
            System.Collections.Hashtable defense = (System.Collections.Hashtable)parameters["defense"];

            foreach (string item in (ArrayList)defense["condition"])
            {
                defenseDice.diceSet.Add(DiceSidesSet.resolve(item));
            }
            if (defense["anyMatchSuccess"] != null)
            {
                defenseDice.anyMatchSucces = (bool)defense["anyMatchSuccess"];
            }
            if (defense["success"] != null)
            {
                defenseSuccess = CardFactory.Get.parseCommand(defense["success"]);
            }
            if (defense["fail"] != null)
            {
                defenseFail = CardFactory.Get.parseCommand(defense["fail"]);
            }
        }
        // The special section follows the same rules as attack and defense.
        if (parameters["special"] != null)
        {
            System.Collections.Hashtable special = (System.Collections.Hashtable)parameters["special"];

            foreach (string item in (ArrayList)special["condition"])
            {
                specialDice.diceSet.Add(DiceSidesSet.resolve(item));
            }
            if (special["anyMatchSuccess"] != null)
            {
                specialDice.anyMatchSucces = (bool)special["anyMatchSuccess"];
            }
            if (special["success"] != null)
            {
                specialSuccess = CardFactory.Get.parseCommand(special["success"]);
            }
            if (special["fail"] != null)
            {
                specialFail = CardFactory.Get.parseCommand(special["fail"]);
            }
        }

        // Each condition set is wrapped in its own DiceRollCondition. The success argument becomes
        // the new command's next, and the card view is hidden before the battle roll runs.
        return new HideCardViewCommand(new BattleRollCommand(mode, new DiceRollCondition(attackDice), new DiceRollCondition(defenseDice), new DiceRollCondition(specialDice), successInAttackOnly,
            success, fail, attackSuccess, defenseSuccess, specialSuccess, attackFail, defenseFail, specialFail));
    }


}
