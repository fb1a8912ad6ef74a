/*
 * Lays out up to three dice conditions over two rows and raises onSucces once each of them has
 * evaluated true. Conditions with no dice are skipped; the first one kept goes into row1 and any
 * later ones into row2, which is shown only then. Each condition is bound so that its first true
 * result unbinds it and decrements cntConditions. Clear restores the counter and rebinds for
 * another attempt.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRollSuccesPanel :  MonoBehaviour {
    public UIRollSuccesRow row1;
    public UIRollSuccesRow row2;

    public System.Action onSucces;

    private bool seccondRow;
    private int cntConditions;
    private int maxConditions;

    List<DiceRollCondition> conditions = new List<DiceRollCondition>();

    public void Init(DiceRollCondition attack, DiceRollCondition defense, DiceRollCondition magic) {
        Reset();

        AddCondition(UIRollSuccesHeader.Type.ATTACK, attack);
        AddCondition(UIRollSuccesHeader.Type.DEFENSE, defense);
        AddCondition(UIRollSuccesHeader.Type.SPECIAL, magic);
    }

    private void Bind(DiceRollCondition condition)
    {
        // False results are ignored, so a condition counts once, on its first success. Example:
        // with two conditions, the first success leaves 1 and the second reaches 0 and fires
        // onSucces.
        condition.onEvaluate = (result) =>
        {
            if (result)
            {
                condition.onEvaluate = null;
                onEvaluateSuccess();
            }
        };
    }

    public void Init(DiceRollCondition condition) {
        Reset();
        AddCondition(UIRollSuccesHeader.Type.SUCCESS, condition);
    }

    private void AddCondition(UIRollSuccesHeader.Type type, DiceRollCondition condition)
    {
        if (condition.getCondition().diceSet.Count > 0)
        {
            cntConditions++;
            maxConditions++;
            getRow().Add(type, condition);
            conditions.Add(condition);
            Bind(condition);
        }
    }

    /// <summary>
    /// The first call returns row1 and flips the flag; later calls activate and return row2.
    /// </summary>
    private UIRollSuccesRow getRow()
    {
        if (seccondRow)
        {
            NGUITools.SetActive(row2.gameObject, true);
            return row2;
        }
        seccondRow = true;
        return row1;
    }

    private void onEvaluateSuccess()
    {
        if ((cntConditions -= 1) <= 0 && onSucces != null)
        {
            onSucces();
        }
    }

    /// <summary>
    /// Row Reset also clears the conditions' onEvaluate, so Reset must come before new conditions
    /// are bound.
    /// </summary>
    private void Reset()
    {
        conditions.Clear();
        cntConditions = 0;
        maxConditions = 0;
        seccondRow = false;
        row1.Reset();
        row2.Reset();
        NGUITools.SetActive(row2.gameObject, false);
    }
    

    public void Clear()
    {
        cntConditions = maxConditions;
        row1.Clear();
        row2.Clear();
        foreach (DiceRollCondition condition in conditions)
        {
            Bind(condition);
        }
    }

    public List<UIRollSuccesSlot> AvailableSlots() {
        List<UIRollSuccesSlot> slots = new List<UIRollSuccesSlot>();
        slots.AddRange(row1.AvailableSlots());
        slots.AddRange(row2.AvailableSlots());
        return slots;
    }
}
