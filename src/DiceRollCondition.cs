/*
 * Matches a stored DiceSidesSet against a roll through DiceSidesSet.matchDiceSides and keeps the
 * short, above and match counts from that call on the instance.
 */
using System;
using UnityEngine;

[SerializeAll]
public class DiceRollCondition : Condition {
    public DiceRollCondition() { }

    public DiceRollCondition(DiceSidesSet condition) {
        this.condition = condition;
    }

    public bool evaluate(DiceSidesSet rollResult) {
        bool result = DiceSidesSet.matchDiceSides(this.condition, rollResult);
        // The static values are copied into instance fields right after the match, so each
        // condition keeps its own values.
        this.resultAbove = DiceSidesSet.resultAbove;
        this.resultShort = DiceSidesSet.resultShort;
        this.resultMatch = DiceSidesSet.resultMatch;
        // onEvaluate runs only when it is set, and receives the same result that is returned.
        if (this.onEvaluate != null) {
            this.onEvaluate(result);
        }
        return result;
    }

    public DiceSidesSet getCondition() {
        return this.condition;
    }

    private DiceSidesSet condition;

    public int resultShort;
    public int resultAbove;
    public int resultMatch;
    public Action<bool> onEvaluate;
}
