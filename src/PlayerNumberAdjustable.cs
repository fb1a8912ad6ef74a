/*
 * Shows each of three placeholder objects only while the player count is below its threshold: two
 * players show slots 1 and 2 and hide slot 3.
 */
using UnityEngine;

public class PlayerNumberAdjustable : MonoBehaviour {
	public GameObject avatareNoneSlot1;
	public GameObject avatareNoneSlot2;
	public GameObject avatareNoneSlot3;

	public void Adjust(){
		int numberPlayers = GameStateController.Get.numberOfPlayers;

		NGUITools.SetActive(avatareNoneSlot1,numberPlayers < 4);
		NGUITools.SetActive(avatareNoneSlot2,numberPlayers < 3);
		NGUITools.SetActive(avatareNoneSlot3,numberPlayers < 2);
	}
}
