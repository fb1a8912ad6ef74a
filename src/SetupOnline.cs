/*
 * Runs hero selection in player order. The next player is the first one in the online list who has
 * not confirmed yet, and Ready is enabled only for that player's client with a hero nobody has
 * taken. A local confirmation is broadcast and then applied through SetReady, which is public and
 * accepts any player's id. When every player is in the map, SetReady writes the settings, disables
 * all heroes, enables each picked hero as local or remote in list order and raises onStart. A
 * disconnection while the panel is enabled leads to onDisconected.
 */
using UnityEngine;
using static Utils;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Online game setup, after the order-of-play vote: in that order each player picks a free hero and
/// confirms with Ready, which is sent to the others (SetupPlayerSelectionRemoteMessage). The first
/// player's quest goal and time limit hold. When all are ready the heroes are handed out and the
/// game starts.
/// </summary>
public class SetupOnline : MonoBehaviour {

	public UIButtonDisabler readyButton;
	public UIButtonDisabler menuButton;

	public UISelectButton geralt;
	public UISelectButton triss;
	public UISelectButton yarpen;
	public UISelectButton dandelion;

	public UIQuestGoal questGoalSelector;
	public UITimeLimit timeLimitSelector;
	public UILabel playersLabel;

	public event VoidDelegate onMenu;
	public event VoidDelegate onStart;
	public event VoidDelegate onDisconected;

	private Dictionary<Character.Type, UISelectButton> heroes = new Dictionary<Character.Type, UISelectButton>();
	/// <summary>
	/// Maps a player id to the hero they confirmed; comparing its count with Players.Count shows
	/// when everyone is done.
	/// </summary>
	private Dictionary<string, Character.Type> ready = new Dictionary<string, Character.Type>();
	/// <summary>
	/// NONE until a hero button is clicked, which keeps Ready disabled.
	/// </summary>
	private Character.Type selected;
	/// <summary>
	/// Filled only from the first listed player's confirmation.
	/// </summary>
	private int questGoal;
	private float timeLimit;
	private UIAnimatedToogle toogle;

	private void Awake()
	{
		toogle = GetComponent<UIAnimatedToogle>();
		heroes.Add(Character.Type.GERALT, geralt);
		heroes.Add(Character.Type.TRISS, triss);
		heroes.Add(Character.Type.YARPEN, yarpen);
		heroes.Add(Character.Type.DANDELION, dandelion);
		foreach (var hero in heroes) {
			Character.Type type = hero.Key;
			// Each button reports the hero type captured in its own local.
			hero.Value.onClick += () => OnHero(type);
		}
		readyButton.GetComponent<UIEventListener>().onClick += OnReady;
		menuButton.GetComponent<UIEventListener>().onClick += go => Hide(onMenu);
	}

	public void Reset(bool clear)
	{
		// Passing false keeps confirmations already received.
		if (clear) ready.Clear();
		selected = Character.Type.NONE;
		foreach (var hero in heroes.Values) hero.Init();
		Render();
	}

	private void OnEnable()
	{
		// Subscribed only while the panel is enabled. Both events end in Hide(onDisconected), and
		// the string overload drops the member id.
		OnlineGameController.Get.disconnected += OnDisconnected;
		OnlineGameController.Get.onPlayerDisconnected += OnDisconnected;
	}

	private void OnDisable()
	{
		OnlineGameController.Get.disconnected -= OnDisconnected;
		OnlineGameController.Get.onPlayerDisconnected -= OnDisconnected;
	}

	private void OnDisconnected(string memberId)
	{
		OnDisconnected();
	}

	private void OnDisconnected()
	{
		Hide(onDisconected);
	}

	private void Hide(VoidDelegate next)
	{
		toogle.colapse(false);
		if (next != null) next();
	}

	private List<OnlinePlayer> Players {
		get { return OnlineGameController.Get.players; }
	}

	private bool IsMyTurn {
		get {
			// With players A, B and C and only A ready, next is B, so only B's client has the
			// turn. next is null once everyone is ready.
			OnlinePlayer next = Players.FirstOrDefault(p => !ready.ContainsKey(p.playerId));
			return next != null && next.playerId == OnlineGameController.Get.playerIdentifier();
		}
	}

	private void OnHero(Character.Type type)
	{
		foreach (var hero in heroes) if (hero.Key != type) hero.Value.DispatchIdle();
		selected = type;
		Render();
	}

	private void Render()
	{
		// ContainsValue stops a player from confirming a hero that someone has already confirmed.
		readyButton.isEnabled = IsMyTurn && selected != Character.Type.NONE && !ready.ContainsValue(selected);
		// One line per player: the name, followed by the hero's avatarName once that player has
		// confirmed.
		playersLabel.text = string.Join("\n", Players.Select(p => p.name + (ready.ContainsKey(p.playerId) ? ": " + GameStateController.Get.GetCharacterByType(ready[p.playerId]).avatarName : "")).ToArray());
	}

	private void OnReady(GameObject go)
	{
		// Rechecks Render's rule, so a click cannot confirm out of turn or with a hero that is
		// taken.
		if (!readyButton.isEnabled) return;
		string me = OnlineGameController.Get.playerIdentifier();
		// Broadcast first, then applied locally with the same values, so this client counts itself
		// as ready too.
		RemoteController.Get.BroadcastMessage(new SetupPlayerSelectionRemoteMessage(me, selected, questGoalSelector.current, timeLimitSelector.current), true);
		SetReady(me, selected, questGoalSelector.current, timeLimitSelector.current);
	}

	public void SetReady(string playerId, Character.Type characterType, int questGoal, float timeLimit)
	{
		ready[playerId] = characterType;
		// Quest goal and time limit from any other player are ignored.
		if (playerId == Players[0].playerId) {
			this.questGoal = questGoal;
			this.timeLimit = timeLimit;
		}
		// Until everyone is ready only the display updates; for example, with 2 of 3 players ready
		// the method returns here.
		if (ready.Count < Players.Count) {
			Render();
			return;
		}

		GameStateController game = GameStateController.Get;
		game.remoteGame = true;
		game.numberOfPlayers = Players.Count;
		game.questGoal = this.questGoal;
		game.timeLimit = this.timeLimit;
		game.orderedPlaingCharacters.Clear();
		// All four heroes are reset first, so any hero nobody picked stays Disabled with no remote
		// name.
		foreach (Character.Type type in heroes.Keys) {
			Character character = game.GetCharacterByType(type);
			character.playerMode = Character.PlayerMode.Disabled;
			character.remoteName = string.Empty;
		}
		// Iterating Players fills orderedPlaingCharacters in list order, and the hero whose player
		// id matches this client becomes Local.
		foreach (OnlinePlayer player in Players) {
			Character character = game.GetCharacterByType(ready[player.playerId]);
			character.playerMode = player.playerId == OnlineGameController.Get.playerIdentifier() ? Character.PlayerMode.Local : Character.PlayerMode.Remote;
			character.remoteName = player.name;
			game.orderedPlaingCharacters.Add(character.characterType);
		}
		Hide(onStart);
	}
}
