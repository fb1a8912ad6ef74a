/// <summary>
/// Names of the amounts computed at run time by BattleResultCallbackCommand.GetVariableAmount.
/// </summary>
public enum VariableAmount
{
    ATTACK,
    ATTACK_ABOVE,
    ATTACK_SHORT,
    DEFENCE,
    DEFENCE_ABOVE,
    DEFENCE_SHORT,
    SPECIAL,
    SPECIAL_ABOVE,
    SPECIAL_SHORT,
    DISCARD,
    CHARGE_REMOVE_SHORT,
    CARD,
    QUEST,
    SIDE_QUEST_PENALTY,
    ENEMY
}
