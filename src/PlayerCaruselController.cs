/*
 * Repositions every carousel element whenever the game state reports a character switch. On enable
 * it can also adjust the player count and copy the clip region from the first element onto this
 * panel.
 */
using UnityEngine;

public class PlayerCaruselController : MonoBehaviour {
	public bool updateClip = false;
	public PlayerCaruselElement[] elements;

	private UIPanel clipPanel;


	void Awake() {
		clipPanel = GetComponent<UIPanel>();
	}

	private bool initOnStart = false;
	void Start() {
		if (initOnStart) {
			OnEnable();
		}
	}

	void OnEnable() {
		// If the game state is not ready yet, subscription is deferred to Start, which calls
		// OnEnable again.
		initOnStart = GameStateController.Get == null;
		if (initOnStart) return;

		GameStateController.Get.onCharacterSwitch += onCharacterSwitch;
		if (updateClip) {
			updateClipRegion();
		}
	}

	void OnDisable() {
		GameStateController.Get.onCharacterSwitch -= onCharacterSwitch;
	}

	private void onCharacterSwitch(bool isNewTurn){
		foreach (PlayerCaruselElement el in elements){
			el.UpdatePositon();
		}
	}

	private void updateClipRegion() {
		PlayerNumberAdjustable playerNumAdj = GetComponent<PlayerNumberAdjustable>();
		if (playerNumAdj) {
			playerNumAdj.Adjust();
		}

		if (elements.Length > 0) {
			clipPanel.baseClipRegion = elements[0].CalculateParentClipRegion(clipPanel.baseClipRegion);
		}
	}
}
