/*
 * Checks whether any card is in the game state's discardedGoodFateCardsByNotDadnelion list and
 * compares that with a fixed flag, so with condition false it passes only while the list is empty.
 */
using UnityEngine;

// STATE
//AvaiableFateGoodCardDiscardedByNotDanelion-=IsAvaiableFateGoodCardDiscardedByNotDandelion

class AvaiableFateGoodCardDiscardedByNotDandelionCondition : CurrentCharacterCondition
{
    bool condition;

    public AvaiableFateGoodCardDiscardedByNotDandelionCondition()
    {
    }

    public AvaiableFateGoodCardDiscardedByNotDandelionCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return (GameStateController.Get.discardedGoodFateCardsByNotDadnelion.Count > 0) == condition;
    }
}
