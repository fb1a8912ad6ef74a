/*
 * Fills one player's result panel from a Character. It copies victory points, completed quests, a
 * resources total and the first-finisher flag into public fields, writes the labels, and hides the
 * panel for disabled players. setPlacePostion aligns only the panel's x with a given transform.
 */
using UnityEngine;
using Assets.Model;

public class UIPlayerPlace : MonoBehaviour {

    public UILabel victoryPointsLabels;
    public UILabel completedQuestsLabels;
    public UILabel goldLabel;
    public UILabel combatLeadLabel;
    public UILabel magicLeadLabel;
    public UILabel diplomacyLeadLabel;
    public GameObject completAsFirstFlag;

    public int victoryPoints = 0;
    public int completedQuests = 0;
    public int resources = 0;
    public bool gameCompletedAsFirst = false;

	public bool Init(Character character)
	{
		victoryPoints = character.victoryPoints;
		completedQuests = character.completedQuests;
		// resources adds character.lead.leadSum() to gold, e.g. a lead sum of 6 and 4 gold give
		// 10.
		resources = character.lead.leadSum() + character.gold;
		gameCompletedAsFirst = character.gameCompletedAsFirst;

		// The localized strings serve as format patterns, with the count as argument {0}.
		victoryPointsLabels.text = string.Format(DynamicLocalization.instance.Get("VictoryPointsLabel"), character.victoryPoints);
		completedQuestsLabels.text = string.Format(DynamicLocalization.instance.Get("QuestsCompletedLabel"), character.completedQuests);
		goldLabel.text = string.Format("{0}", character.gold);
		combatLeadLabel.text = string.Format("{0}", character.lead.combatLead);
		magicLeadLabel.text = string.Format("{0}", character.lead.magicLead);
		diplomacyLeadLabel.text = string.Format("{0}", character.lead.diplomacyLead);

		NGUITools.SetActive(completAsFirstFlag, character.gameCompletedAsFirst);

		// The return value matches the panel's active state: true for any mode other than
		// Disabled.
		bool isPlaying = character.playerMode != Character.PlayerMode.Disabled;
		NGUITools.SetActive(gameObject, isPlaying);
		return isPlaying;
	}

    public void setPlacePostion(Transform placePos)
    {
        // Only x is taken from placePos; y and z keep the panel's own world position.
        Vector3 placeNewPosition = this.transform.position;
        placeNewPosition.x = placePos.position.x;
        this.transform.position = placeNewPosition;
    }

}
