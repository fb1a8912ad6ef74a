/*
 * Three conditions read the hand's actions: one matches the current action's tag, one checks only
 * whether any action is current, and one matches the last action's tag. The first two can also
 * require that the current action was or was not submitted.
 */
using UnityEngine;

// STATE
//OnActionCondition-=actionID
//OnAnyActionCondition-=Bottom
//ActionSubmitCondition-=Submited,NotSubmited

[SerializeAll]
class OnActionCondition : CurrentCharacterCondition
{
    UIAction.ActionTag condition;
    bool submited;
    bool notSubmited;

    public OnActionCondition()
    {
    }

    public OnActionCondition(string condition, bool submited = false, bool notSubmited = false)
    {
        this.condition = EnumUtils.Parse<UIAction.ActionTag>(condition).Value;
        this.submited = submited;
        this.notSubmited = notSubmited;
    }

    public override bool evaluate()
    {
        // No current action gives false before the submit flags are applied.
        bool result = HandController.Get.currentAction == null ? false : this.condition == HandController.Get.currentAction.actionTag;
        // submited is checked first, so when both flags are set notSubmited is ignored.
        if (this.submited)
            result = result && HandController.Get.isActionSubmit;
        else if (this.notSubmited)
            result = result && !HandController.Get.isActionSubmit;

        return result;
    }
}

[SerializeAll]
class OnAnyActionCondition : CurrentCharacterCondition
{
    bool condition;
    bool submited;
    bool notSubmited;

    public OnAnyActionCondition()
    {
    }

    public OnAnyActionCondition(bool condition, bool submited = false, bool notSubmited = false)
    {
        this.condition = condition;
        this.submited = submited;
        this.notSubmited = notSubmited;
    }

    public override bool evaluate()
    {
        // With condition true, a current action passes and no action fails; with false the reverse
        // holds.
        bool result = ((HandController.Get.currentAction == null) != this.condition);
        if (this.submited)
            result = result && HandController.Get.isActionSubmit;
        else if (this.notSubmited)
            result = result && !HandController.Get.isActionSubmit;

        return result;
    }
}

[SerializeAll]
class OnLastActionCondition : CurrentCharacterCondition
{
    UIAction.ActionTag condition;

    public OnLastActionCondition()
    {
    }

    public OnLastActionCondition(string condition)
    {
        this.condition = EnumUtils.Parse<UIAction.ActionTag>(condition).Value;
    }

    public OnLastActionCondition(UIAction.ActionTag condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        // No last action gives false, whatever tag was stored.
        return HandController.Get.lastAction == null ? false : this.condition == HandController.Get.lastAction.actionTag;
    }
}
