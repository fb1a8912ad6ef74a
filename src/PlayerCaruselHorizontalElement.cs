/*
 * Positions one character avatar in a horizontal carousel by its order index and sizes the parent
 * clip region to fit all players. It shows a highlight when the character's support becomes
 * active, driven by both the character's support-change callback and hand-switch events. The
 * highlight is suppressed for the current and hand characters.
 */
using UnityEngine;

/// <summary>
/// Identify character element in horizontal carusel
/// </summary>
public class PlayerCaruselHorizontalElement : PlayerCaruselElement {
    private const float delta = 140;
    private const float baseWidth = 14f;

    public DeactivableParticleSystem highlite;

    private Transform cachedTransform;

    void Awake() {
        cachedTransform = transform;
        character.onSupportActiveChange = RenderHiglite;
    }

    protected override void OnEnable() {
        base.OnEnable();
        HandController.Get.onHandCharacterSwitch += OnHandCharacterSwitch;
    }

    protected override void OnDisable() {
        base.OnDisable();
        HandController.Get.onHandCharacterSwitch -= OnHandCharacterSwitch;
    }

    protected override bool isFX() {
        return base.isFX() && this.character.orderIndex > 0;
    }

    private void OnHandCharacterSwitch() {
        RenderHiglite(this.character.isSupportActive());
    }

    public override void UpdatePositon(bool animate = true) {
        RenderHiglite(false);
        NGUITools.SetActive(gameObject, character.orderIndex >= 0);

        if (character.orderIndex < 0) return;

        if (animate) {
            // For example, orderIndex 1 plays the clip "02-H-Mini-Avatar".
            animation.Play(string.Format("0{0}-H-Mini-Avatar", character.orderIndex + 1));
        } else {
            // Without animation the slot moves straight to its place: orderIndex 1 sits at x = 0,
            // 2 at 140, and 0 at -140.
            cachedTransform.localPosition = Vector3.right * delta * (character.orderIndex - 1);
        }
    }

    public override Vector4 CalculateParentClipRegion(Vector4 clipRegion) {
        // Four players give a width of 14 + 3 × 140 = 434, so x, the centre, becomes 217 and z,
        // the width, becomes 434.
        float width = baseWidth + (GameStateController.Get.numberOfPlayers - 1) * delta;
        clipRegion.x = width / 2.0f;
        clipRegion.z = width;

        return clipRegion;
    }

    private void OnTooltip(bool show) {
        // The tooltip offset follows the element's current local position, because the avatar
        // moves along the row.
        OnTooltip(show, this.tooltipPosition + this.cachedTransform.localPosition);
    }

    private void RenderHiglite(bool isEnabled = true) {
        if (isEnabled && !isCurrentCharacter() && !isHandCharacter()) {
            NGUITools.SetActive(highlite.gameObject, true);
        } else {
            highlite.Deactivate();
        }
    }
}
