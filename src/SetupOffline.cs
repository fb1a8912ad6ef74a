/*
 * Local game setup: the player picks a mode for each of four characters and a quest goal.
 * characterPlayModeDictionary is refilled with Local for every character on each enable and then
 * updated by each UIPlayerMode change. validatePlayerMode keeps the start button enabled only
 * while the choice is playable. OnStart validates, sets the quest goal, writes the modes into
 * GameStateController, hides the panel and raises onStart, in that order.
 */
using UnityEngine;
using static Utils;
using LinqTools;
using System.Collections.Generic;

public class SetupOffline : MonoBehaviour
{
	public UIButtonDisabler startButton;
	public UIButtonDisabler menuButton;

	public UIPlayerMode geralt;
	public UIPlayerMode triss;
	public UIPlayerMode yarpen;
	public UIPlayerMode dandelion;

	public UIQuestGoal questGoalSelector;
	
	public List<DeactivableParticleSystem> deactivableFx;
	public List<DeactivableParticleSystem> selectFx;

	public event VoidDelegate onMenu;
	public event VoidDelegate onStart;

	private UIEventListener menuButtonListener;
	private UIEventListener startButtonListener;
	private UIAnimatedToogle toogle;

	/// <summary>
	/// Current mode per character, rebuilt by InitDictionary on every enable with the four
	/// characters as keys.
	/// </summary>
	Dictionary<Character.Type, Character.PlayerMode> characterPlayModeDictionary = new Dictionary<Character.Type, Character.PlayerMode>();


	//================================================================================
	// MonoBehaviour
	//================================================================================

	private void Awake()
	{
		startButtonListener = startButton.GetComponent<UIEventListener>();
		menuButtonListener = menuButton.GetComponent<UIEventListener>();
		toogle = GetComponent<UIAnimatedToogle>();
	}

	public void Reset()
	{
	}

	private void Hide()
	{
		// Re-enables the start button so a disabled state does not carry over to the next time the
		// panel is shown.
		startButton.isEnabled = true;
		foreach(var fx in deactivableFx) fx.Deactivate();
		foreach(var fx in selectFx) fx.Deactivate();
		toogle.colapse(false);
	}

	void InitDictionary()
	{
		characterPlayModeDictionary.Clear();
		characterPlayModeDictionary.Add(Character.Type.GERALT, Character.PlayerMode.Local);
		characterPlayModeDictionary.Add(Character.Type.TRISS, Character.PlayerMode.Local);
		characterPlayModeDictionary.Add(Character.Type.YARPEN, Character.PlayerMode.Local);
		characterPlayModeDictionary.Add(Character.Type.DANDELION, Character.PlayerMode.Local);
	}

	private void OnEnable()
	{
		InitDictionary();

		startButtonListener.onClick += OnStart;
		menuButtonListener.onClick += OnMenu;
		geralt.onChangePlayerMode += OnChangePlayerMode;
		triss.onChangePlayerMode += OnChangePlayerMode;
		yarpen.onChangePlayerMode += OnChangePlayerMode;
		dandelion.onChangePlayerMode += OnChangePlayerMode;
        OnlineGameController.Get.inviteReceived += OnMenu;

		foreach(var fx in deactivableFx) fx.Activate();
	}

	private void OnDisable()
	{
		startButtonListener.onClick -= OnStart;
		menuButtonListener.onClick -= OnMenu;
		geralt.onChangePlayerMode -= OnChangePlayerMode;
		triss.onChangePlayerMode -= OnChangePlayerMode;
		yarpen.onChangePlayerMode -= OnChangePlayerMode;
		dandelion.onChangePlayerMode -= OnChangePlayerMode;
        OnlineGameController.Get.inviteReceived -= OnMenu;
	}


	/// <summary>
	/// Writes the result to startButton.isEnabled and returns it. The result is false when every
	/// character is Disabled, or, outside debug mode, when each one is Disabled or AI; e.g. Geralt
	/// AI and the rest Disabled disables start unless debug is on.
	/// </summary>
	private bool validatePlayerMode()
	{
		return startButton.isEnabled = !characterPlayModeDictionary.All(
            heroMode => heroMode.Value == Character.PlayerMode.Disabled ||
                    (!UtilsSingleton.Get.debug && heroMode.Value == Character.PlayerMode.AI)
        );
	}

	private void OnChangePlayerMode(Character.Type characterType, Character.PlayerMode playerMode)
	{
		// The indexer assigns, so a type not yet in the dictionary is added rather than throwing.
		characterPlayModeDictionary[characterType] = playerMode;
		validatePlayerMode();
	}

	private void SetPlayerMode(Character.Type characterType)
	{
		// The indexer throws if characterType is missing, so InitDictionary must have filled the
		// dictionary first.
		var playerMode = characterPlayModeDictionary[characterType];
		if (playerMode != Character.PlayerMode.Disabled) {
			GameStateController.Get.numberOfPlayers += 1;
		}

		var character = GameStateController.Get.GetCharacterByType(characterType);
		// A missing character only logs a warning; the count and the ordered list are still
		// updated.
		if (character != null) {
			character.playerMode = playerMode;
			character.remoteName = string.Empty;
		} else {
			Debug.LogWarning("null character for type: " + characterType);
		}


		if (playerMode == Character.PlayerMode.Remote) {
			GameStateController.Get.remoteGame = true;
		}

		if (playerMode != Character.PlayerMode.Disabled) {
			// Characters are appended in SetPlayersMode's call order; e.g. Geralt Local, Triss
			// Disabled, Yarpen AI and Dandelion Remote give numberOfPlayers 3, remoteGame true and
			// GERALT, YARPEN, DANDELION added.
			GameStateController.Get.orderedPlaingCharacters.Add(characterType);
		}
	}

	private void SetPlayersMode()
	{
		// remoteGame and the count are reset first because SetPlayerMode only ever sets remoteGame
		// to true and only adds to the count.
		GameStateController.Get.remoteGame = false;
		GameStateController.Get.numberOfPlayers = 0;

		SetPlayerMode(Character.Type.GERALT);
		SetPlayerMode(Character.Type.TRISS);
		SetPlayerMode(Character.Type.YARPEN);
		SetPlayerMode(Character.Type.DANDELION);
	}

	private void SetQuestGoal()
	{
		GameStateController.Get.questGoal = questGoalSelector.current;
	}

	private void OnStart(GameObject go)
	{
		// Validation reruns here, and when it fails nothing is written to the game state.
		if (!validatePlayerMode()) {
			Debug.LogWarning("All players disabled");
			return;
		}
		
		SetQuestGoal();
		SetPlayersMode();
		Hide();
		if (onStart != null) onStart();
	}

	private void OnMenu(GameObject go)
	{
		OnMenu();
	}

	private void OnMenu()
	{
		Hide();
		if (onMenu != null) onMenu();
	}
}
