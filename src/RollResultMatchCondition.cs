/*
 * Checks that every dice side listed at construction can be found in the current roll: first in
 * the open roll panel, otherwise in the stored roll of an AI character that is not in auto mode.
 * Battle validation, on by default, also requires the roll's battle state to equal isBattle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SerializeAll]
public class RollResultMatchCondition : CurrentCharacterCondition {
    public RollResultMatchCondition() { }

    public RollResultMatchCondition(ArrayList conditions, bool onlyAvaiable = true, bool validateIsBattle = true, bool isBattle = true) {
        // Each entry must be a string or the foreach cast throws; DiceSidesSet.resolve turns it
        // into a dice side.
        foreach (string item in conditions) {
            this.conditions.Add(DiceSidesSet.resolve(item));
        }
        this.isBattle = isBattle;
        this.validateIsBattle = validateIsBattle;
        this.onlyAvaiable = onlyAvaiable;
    }

    public override bool evaluate() {
        // A panel open for the other kind of roll falls through to the AI check rather than
        // failing here.
        if (RollDiceController.Get.isOpen && (!this.validateIsBattle || RollDiceController.Get.isBattle == this.isBattle)) {
            UIRollResultPanel resultPanel = RollDiceController.Get.resultPanel;
            foreach (GenericDiceSide side in this.conditions) {
                if (resultPanel.Find(side, this.onlyAvaiable) == null) {
                    return false;
                }
            }
            return true;
        }

        if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode()) {
            CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
            if (!ai.hasRollResult || (validateIsBattle && ai.isBattleRoll != this.isBattle)) {
                return false;
            }
            foreach (GenericDiceSide side in this.conditions) {
                if (ai.Find(side, this.onlyAvaiable) == null) {
                    return false;
                }
            }
            // An empty side list passes in either branch once that branch is reached.
            return true;
        }

        return false;
    }

    private bool isBattle;
    private bool validateIsBattle;
    private bool onlyAvaiable;
    private List<GenericDiceSide> conditions = new List<GenericDiceSide>();
}
