/*
 * Snapshots one character's gold, leads, quest and victory counts, delay state and actions, and
 * replays them onto the matching character on a peer. Unlike the slot messages, it finds its
 * target by character type, so it can update any character, not only the current one. The copy
 * runs inside a queued DelegateCommand and ends by refreshing labels and action icons.
 */
using UnityEngine;

using System;


[SerializeAll]
public class CharacterStateSyncRemoteMessage : BasicRemoteMessage {
	private int gold;
	private int magicLead;
	private int diplomacyLead;
	private int combatLead;
	private int completedQuests;
	private int victoryPoints;

	private bool isDelayed;
	private CharacterActions characterActions;

    private Character.Type characterType;

	public CharacterStateSyncRemoteMessage() { }

	public CharacterStateSyncRemoteMessage(Character character) {
        this.characterType = character.characterType;
        this.gold = character.gold;


        this.magicLead = character.lead.magicLead;
        this.diplomacyLead = character.lead.diplomacyLead;
        this.combatLead = character.lead.combatLead;

        this.completedQuests = character.completedQuests;
        this.victoryPoints = character.victoryPoints;

        this.isDelayed = character.isDelayed;

        this.characterActions = character.characterActions;
	}

	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log ("CharacterStateSyncRemoteMessage");
            Character character = GameStateController.Get.GetCharacterByType(this.characterType);
            // Every state sync also clears this flag on the receiving side.
            GameStateController.Get.disableActivitesForAutoPlace = false;
            character.gold = this.gold;

            character.lead.magicLead = this.magicLead;
            character.lead.diplomacyLead = this.diplomacyLead;
            character.lead.combatLead = this.combatLead;

            character.completedQuests = this.completedQuests;
            character.victoryPoints = this.victoryPoints;

            character.isDelayed = this.isDelayed;

            character.characterActions = this.characterActions;
            // The passive flag is recomputed because the whole actions object was just swapped.
            character.characterActions.setPassiveFlag();

			HandController.Get.updateUILabels();
			HandController.Get.updateActionIcons();
		}, null));
	}
}
