/*
 * Positions a character avatar in a vertical carousel. The slots at both ends animate, the others
 * move straight to their height, and effects are shown only for the avatar at index 0.
 */
using UnityEngine;

public class PlayerCaruselVerticalElement : PlayerCaruselElement {
    private const float delta = 140;

    private Transform cachedTransform;
    private int cnt; 
 
    void Awake() {
        cachedTransform = transform;
    } 

    public override void UpdatePositon(bool animate = true) {
        NGUITools.SetActive(gameObject, character.orderIndex >= 0);
        if (character.orderIndex < 0) return;

        if (animate &&
            (character.orderIndex == 0 || 
            character.orderIndex == (GameStateController.Get.numberOfPlayers - 1))) {
            animation.Play(character.orderIndex == 0 ? "V-Mini-Avatar-Close" : "V-Mini-Avatar-Open");
        } else {
            // Middle slots and non-animated updates go straight to y = 140 × orderIndex, for
            // example 280 for index 2.
            cachedTransform.localPosition = Vector3.up * delta * character.orderIndex;
        }
    }
        
    protected override bool isFX() {
        return base.isFX() && character.orderIndex == 0;
    }

    private void OnTooltip(bool show) {
        OnTooltip(show, this.tooltipPosition);
    }
}
