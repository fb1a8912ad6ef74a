/*
 * Builds the end-of-game ranking each time Reset runs. It pairs each hero row with its character,
 * keeps only the rows whose Init returns true, sorts them, moves each row to the position of its
 * rank and names the winner. Both buttons collapse the panel before raising their event.
 */
using UnityEngine;
using static Utils;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Game end: each playing hero's row (UIPlayerPlace) moved to its place, most victory points first,
/// then completed first, more quests, more gold and leads; play again or back to the menu.
/// </summary>
public class SetupGameEnd : MonoBehaviour {

	public UIButtonDisabler menuButton;
	public UIButtonDisabler startButton;

	public UIPlayerPlace geralt;
	public UIPlayerPlace triss;
	public UIPlayerPlace yarpen;
	public UIPlayerPlace dandelion;
	public Transform[] placePositions;
	public UILabel winnerLabel;

	public event VoidDelegate onMenu;
	public event VoidDelegate onStart;

	private UIAnimatedToogle toogle;

	private void Awake()
	{
		toogle = GetComponent<UIAnimatedToogle>();
		menuButton.GetComponent<UIEventListener>().onClick += go => Hide(onMenu);
		startButton.GetComponent<UIEventListener>().onClick += go => Hide(onStart);
	}

	public void Reset()
	{
		var places = new Dictionary<UIPlayerPlace, Character>();
		places[geralt] = GameStateController.Get.GetCharacterByType(Character.Type.GERALT);
		places[triss] = GameStateController.Get.GetCharacterByType(Character.Type.TRISS);
		places[yarpen] = GameStateController.Get.GetCharacterByType(Character.Type.YARPEN);
		places[dandelion] = GameStateController.Get.GetCharacterByType(Character.Type.DANDELION);

		// Init fills the row and also filters it, so a row whose Init returns false gets no place.
		// Descending order puts true first: of two heroes on 5 points, the one with
		// gameCompletedAsFirst set ranks higher.
		List<UIPlayerPlace> ranking = places.Keys.Where(p => p.Init(places[p]))
			.OrderByDescending(p => p.victoryPoints).ThenByDescending(p => p.gameCompletedAsFirst)
			.ThenByDescending(p => p.completedQuests).ThenByDescending(p => p.resources).ToList();
		// placePositions needs at least as many entries as there are ranked rows; index i holds
		// rank i+1.
		for (int i = 0; i < ranking.Count; i++) ranking[i].setPlacePostion(placePositions[i]);
		// With no ranked rows the label is left empty.
		winnerLabel.text = ranking.Count > 0 ? string.Format(DynamicLocalization.Localize("GameEndWinnerLabel"), places[ranking[0]].avatarName) : string.Empty;
	}

	private void Hide(VoidDelegate next)
	{
		// The collapse starts before the event runs, so subscribers act after the panel begins to
		// close.
		toogle.colapse(false);
		if (next != null) next();
	}
}
