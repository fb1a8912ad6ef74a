/*
 * Records turnCounter when built and passes once the counter has moved past it, e.g. built at turn
 * 4, it fails at 4 and passes from 5.
 */
using UnityEngine;

//TARGETS Turn
//STATE
//NewTurnCondition-=IsNewTurn

[SerializeAll]
class NewTurnCondition : CurrentCharacterCondition
{
    int turnCnt;

    public NewTurnCondition()
    {
        turnCnt = GameStateController.Get.turnCounter;
    }

    public override bool evaluate()
    {
        return turnCnt < GameStateController.Get.turnCounter;
    }
}
