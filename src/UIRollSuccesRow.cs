/*
 * Fills a row of slots for one or two dice conditions and shows whether each is met as dice are
 * placed. Slots are consumed in order from index: a header slot per condition, then one slot per
 * die, with DiceResultOr dividers between the dice of a condition that is not an and. The
 * secondCondtions flag, set after the first condition, is passed to each dice slot so OnPlace can
 * evaluate the right condition and update the right header. Reset empties the layout; Clear keeps
 * it and only drops placed dice.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRollSuccesRow : MonoBehaviour {
    public List<UIRollSuccesSlot> slots;
	
    public UIRollSuccesHeader header1;
    public UIRollSuccesHeader header2;

    private bool secondCondtions;
    private int index;

    private DiceRollCondition condition1;
    private DiceRollCondition condition2;

    private DiceSidesSet rollResult = new DiceSidesSet();
    
    private static UIRollSuccesSlot.Type GetHeaderType(UIRollSuccesHeader.Type type)
    {
        // Header slots use Header plus the header type name, or the current character's type name
        // for SUCCESS.
        string typeName = string.Format("Header{0}", (type == UIRollSuccesHeader.Type.SUCCESS ? GameStateController.Get.currentCharacter.characterType.ToString() : type.ToString()).UppercaseFirst());
        return EnumUtils.Parse<UIRollSuccesSlot.Type>(typeName).Value;
    }

    private static UIRollSuccesSlot.Type GetSlotType(UIRollSuccesHeader.Type type, string dice)
    {
        // SUCCESS dice slots use SlotSuccess plus the character type, with the dice name also
        // appended for YARPEN; other slots use Slot plus the dice name. The result must name a
        // UIRollSuccesSlot.Type value.
        string typeName = string.Format("Slot{0}", type == UIRollSuccesHeader.Type.SUCCESS ? "Success" + GameStateController.Get.currentCharacter.characterType.ToString().UppercaseFirst() : dice);

        if ((type == UIRollSuccesHeader.Type.SUCCESS) && (GameStateController.Get.currentCharacter.characterType == Character.Type.YARPEN))
        {
           typeName += dice;
        }

        return EnumUtils.Parse<UIRollSuccesSlot.Type>(typeName).Value;
    }

    private void InitSlot(UIRollSuccesHeader.Type type, GenericDiceSide ds)
    {
        UIRollSuccesSlot slot = slots[index++];
        slot.Init(
            GetSlotType(type, ds.ToString()),
            secondCondtions,
            ds
        );
        slot.onPlace = OnPlace;
    }

    public void Add(UIRollSuccesHeader.Type type, DiceRollCondition condition)
    {
        getHeader(secondCondtions).Init(type, "MsgSuccess", "MsgFail");
        // The header slot gets no side, so AvailableSlots never offers it.
        slots[index++].Init(
            GetHeaderType(type),
            false,
            null
        );
        bool useOrDivider = !condition.getCondition().and;
        int firstDice = index;

        foreach (GenericDiceSide ds in condition.getCondition().diceSet)
        {
            // Dividers go between this condition's dice, none before its first die.
            if (useOrDivider && index > firstDice)
            {
                slots[index++].Init(UIRollSuccesSlot.Type.DiceResultOr, false, null);
            }
            InitSlot(type, ds);
        }
        SetCondition(condition);
    }

    private void SetCondition(DiceRollCondition condition) {
        if (secondCondtions)
        {
            condition2 = condition;
        }
        else
        {
            secondCondtions = true;
            condition1 = condition;
        }
    }
    
    private DiceRollCondition GetCondition(bool secondCondtions)
    {
        return secondCondtions ? condition2 : condition1;
    }

    private void OnPlace(GenericDiceSide ds, bool secondCondtions)
    {
        // Both conditions of the row share this set, so a die placed under either one counts when
        // either is evaluated.
        rollResult.diceSet.Add(ds);
        rollResult.ResetMark();

        bool result = GetCondition(secondCondtions).evaluate(rollResult);
        getHeader(secondCondtions).UpdateState(result);

        rollResult.ResetMark();
    }

    private UIRollSuccesHeader getHeader(bool secondCondtions)
    {
        if (secondCondtions)
        {
            NGUITools.SetActive(header2.gameObject, true);
            return header2;
        }
        return header1;
    }

    public void Reset()
    {
        rollResult = new DiceSidesSet();
        // header2 may be unassigned, here and in Clear.
        if (header2 != null)
        {
            NGUITools.SetActive(header2.gameObject, false);
        }
        if (condition1 != null)
        {
            // Clearing onEvaluate detaches the panel's binding; the condition fields keep their
            // values.
            condition1.onEvaluate = null;
        }
        if (condition2 != null)
        {
            condition2.onEvaluate = null;
        }
        secondCondtions = false;
        index = 0;
        foreach (UIRollSuccesSlot slot in slots)
        {
            slot.Init(UIRollSuccesSlot.Type.SlotEmpty, false, null);
            slot.onPlace = null;
        }
    }

    public void Clear()
    {
        header1.UpdateState(false);
        if (header2 != null)
        {
            header2.UpdateState(false);
        }
        rollResult = new DiceSidesSet();
        foreach(UIRollSuccesSlot slot in slots)
        {
            slot.Clear();
        }
    }

    public List<UIRollSuccesSlot> AvailableSlots()
    {
        List<UIRollSuccesSlot> output = new List<UIRollSuccesSlot>();
        foreach (UIRollSuccesSlot slot in slots)
        {
            // Only slots that hold a side and are still available count; headers and dividers have
            // no side.
            if (slot.available && slot.ds != null)
            {
                output.Add(slot);
            }
        }
        return output;
    }

}
