// Online play through the native Galaxy stand-in: this process is one copy of the game; a second copy,
// where one is needed, is the example program driven through its standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Serialization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit makes a new instance for each test and calls Dispose after it, so every test gets its own
/// run folder and its own other copy.
/// </summary>
public class OnlineTests : IDisposable
{
    /// <summary>
    /// setenv from libc sets the variable for native code, next to the managed Environment call in
    /// Set.
    /// </summary>
    [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// Under this folder are the shared galaxy folder and the data folders of this copy (alice) and
    /// of the other copy (peer). Dispose deletes it.
    /// </summary>
    readonly string run = Path.Combine(Path.GetTempPath(), "online-tests", Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Lines are added from the process's reader threads, so every read and write of this list
    /// takes its lock.
    /// </summary>
    readonly List<string> peerOut = new List<string>();
    Process peer;

    // Read natively (the plugin) and by the engine stand-in alike.
    static void Set(string name, string value) { setenv(name, value, 1); Environment.SetEnvironmentVariable(name, value); }

    void Start(string galaxyDir = null)
    {
        Engine.Reset();
        // The Galaxy API is shut down before the variables are set, so the next sign-in reads
        // GALAXY_DIR, the user Alice and the data folder anew.
        Galaxy.Api.Shutdown();
        Set("GALAXY_DIR", galaxyDir ?? Path.Combine(run, "galaxy"));
        Set("GALAXY_USER", "Alice");
        Set("GAME_DATA_DIR", Path.Combine(run, "alice"));
        Program.BuildScene();
        Engine.RunSeconds(0.5f);
        // The intro's Skip is clicked only when it is shown, and the method returns once the
        // Online button is up, within 30 s.
        if (Active("Skip")) Click("Skip");
        Until(() => Active("Online"));
    }

    public void Dispose()
    {
        // Kills the other copy if it still runs, shuts down Galaxy and deletes the run folder with
        // everything in it.
        if (peer != null && !peer.HasExited) peer.Kill();
        Galaxy.Api.Shutdown();
        if (Directory.Exists(run)) Directory.Delete(run, true);
    }

    static bool Active(string name) { return GameObject.Find(name) != null; }
    /// <summary>
    /// Each click or typed text goes through Program.Command and then one engine step.
    /// </summary>
    static void Click(string name) { Program.Command("click " + name); Engine.Step(); }
    static void Type(string name, string text) { Program.Command("type " + name + " " + text); Engine.Step(); }
    static IEnumerable<string> Labels() { return Object.FindObjectsOfType<UILabel>().Select(l => l.text); }
    static string Chat() { return ChatController.Get.chat.textList.text; }

    // Steps this copy (and lets the other one run) until done.
    static void Until(Func<bool> done, float seconds = 30)
    {
        // The deadline is in wall-clock time. Each round steps this copy once and sleeps 2 ms so
        // the other process gets to run, and the test fails with "timed out" at the deadline.
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done()) { Assert.True(DateTime.Now < end, "timed out"); Engine.Step(); Thread.Sleep(2); }
    }

    // Signs in and waits, as a person would, until the sign-in panel has faded out.
    void SignIn()
    {
        Click("Online");
        Until(() => Active("Public") && !Active("MatchmakingScreen"));
    }

    // A message as the other copy sends it: serialized, compressed, handed over by the transport.
    static void Receive(BasicRemoteMessage message)
    {
        // The message is serialized with UnitySerializer and compressed with CLZF2 before being
        // handed to ReceivedMessage, as the transport does, and one step then lets this copy
        // handle it.
        RemoteController.Get.ReceivedMessage(CLZF2.Compress(UnitySerializer.Serialize(message)));
        Engine.Step();
    }

    void StartPeer()
    {
        // The example program is run from the test output folder. Its environment starts as a copy
        // of this process's, so it shares GALAXY_DIR and gets its own user, Peer, and its own data
        // folder.
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        start.Environment["GALAXY_USER"] = "Peer";
        start.Environment["GAME_DATA_DIR"] = Path.Combine(run, "peer");
        peer = Process.Start(start);
        // A null line, which the reader gives at the end of a stream, is stored as an empty
        // string.
        DataReceivedEventHandler read = (s, e) => { lock (peerOut) peerOut.Add(e.Data ?? ""); };
        peer.OutputDataReceived += read;
        peer.ErrorDataReceived += read;
        peer.BeginOutputReadLine();
        peer.BeginErrorReadLine();
    }

    // Sends a line to the other copy, again while its object is not shown yet (or, with repeat, every
    // second), stepping this copy meanwhile, until the other copy's output has the text.
    void Peer(string line, string expect, bool repeat = false)
    {
        DateTime end = DateTime.Now.AddSeconds(40);
        // from is the count of output lines at the last send, so only the lines printed after it
        // are searched.
        int from = 0;
        while (true)
        {
            // The line is sent the first time, every second when repeat is set, or again when the
            // other copy has printed "no active object" since the last send.
            lock (peerOut) if (from == 0 || repeat || peerOut.Skip(from).Any(l => l.StartsWith("no active object"))) { from = peerOut.Count; peer.StandardInput.WriteLine(line); }
            // For up to one second this copy is stepped every 5 ms, and the method returns as soon
            // as a new output line contains expect.
            for (DateTime next = DateTime.Now.AddSeconds(1); DateTime.Now < next; Thread.Sleep(5))
            {
                Engine.Step();
                lock (peerOut) if (peerOut.Skip(from).Any(l => l.Contains(expect))) return;
            }
            // After 40 s without the expected output the test fails, naming the text it waited
            // for.
            Assert.True(DateTime.Now < end, "the other copy never showed: " + expect);
        }
    }

    // This copy opens a public game, the other copy signs in and joins it.
    void Match()
    {
        Start();
        SignIn();
        Click("Public");
        // This copy waits for its public game to exist with itself as the only player before the
        // other copy is started.
        Until(() => Galaxy.RemoteController.Get.GetNumberOfPlayers() == 1);
        StartPeer();
        Peer("click Skip", "Galaxy.RemoteController.Reset");
        Peer("click Online", "SignIn : onSucces");
        Peer("click MatchmakingScreen", "no active object MatchmakingScreen", repeat: true); // the sign-in panel has faded out
        Peer("click Public", "LobbyEntered : onSucces");
        // Both copies are in the same lobby once this copy counts two players.
        Until(() => Galaxy.RemoteController.Get.GetNumberOfPlayers() == 2);
    }

    [Fact]
    public void SignIn_FailedClientShowsItsMessage_ThenNameAndPasswordPanel()
    {
        // GALAXY_DIR points inside a path whose parent is then written as a file, so the Galaxy
        // client cannot use its folder and sign-in fails.
        string notAFolder = Path.Combine(run, "file");
        Start(Path.Combine(notAFolder, "galaxy"));
        File.WriteAllText(notAFolder, "");
        Click("Online");
        Until(() => Active("LoginScreen"));
        Assert.Contains("Could not sign in.", Labels());

        Type("UserNameInput", "Bob");
        Type("PasswordInput", "secret");
        Click("SignIn");
        Until(() => Active("LoginFailed"));

        // Pointing GALAXY_DIR at a usable folder lets the next sign-in succeed under the name
        // typed, Bob.
        Set("GALAXY_DIR", Path.Combine(run, "galaxy"));
        Type("PasswordInput", "secret2");
        Click("SignIn");
        Until(() => Active("Public"));
        Assert.Equal("Bob", OnlineGameController.Get.playerName());
        Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(run, "alice", "playerprefs.json"))); // the password is not stored
    }

    [Fact]
    public void OnlineMenu_PrivateNeedsAName_CustomisedPublicGame()
    {
        Start();
        SignIn();
        // Without a game name Private does nothing, and the online menu stays. Once a name is
        // typed the private button is enabled.
        Click("Private");
        Assert.True(Active("Public"));
        Type("GameNameInput", "Tavern");
        Assert.True(SetupMain.Get.menuOnlinePanel.privateButton.isEnabled);
        Click("Private");
        Until(() => Labels().Contains("Tavern"));
        Assert.Contains("Private game", Labels());

        // Back in the menu a public game is customised: 2 players, a goal of 5 quests and no time
        // limit, which "[infinity]" stores as -1.
        Click("Menu");
        SignIn();
        Click("CustomizePublic");
        Click("playersPublicList");
        Click("2");
        Click("questGoalPublicList");
        Click("5");
        Click("timeLimitPublicList");
        Click("[infinity]");
        Click("Public");
        Until(() => Galaxy.RemoteController.Get.IsConnected());
        Galaxy.RemoteController.GameParams chosen = Galaxy.RemoteController.Get.gameParams;
        Assert.Equal((2, 5, -1f), (chosen.numberOfPlayers, chosen.questGoal, chosen.timeLimit));
    }

    [Fact]
    public void Matchmaking_StartVote_OrderRoll_HeroSelection_TimedOutTurnSendsDecks_ALeavingPlayerIsDropped()
    {
        Match();
        Until(() => Active("Vote"));
        Click("Vote");
        Until(() => Active("HudButton"));
        Assert.True(Active("menuButton"));
        Assert.Equal(new[] { "Alice", "Peer" }, OnlineGameController.Get.players.Select(p => p.name));
        Click("HudButton");
        Engine.RunSeconds(1.5f);
        Click("Dice");
        Until(() => Active("ChooseGeralt"), 90); // the other copy's roll comes by itself after 10 s

        Click("ChooseGeralt");
        Click("Limit1");
        // The other copy's panel must list ChooseTriss before both clicks are written to it.
        Peer("show", "[ChooseTriss]", repeat: true);
        peer.StandardInput.WriteLine("click ChooseTriss");
        peer.StandardInput.WriteLine("click Limit1");
        DateTime next = DateTime.Now;
        Until(() =>
        {
            // Once a second both copies click Ready, until this copy reports the game started.
            if (DateTime.Now > next) { next = DateTime.Now.AddSeconds(1); peer.StandardInput.WriteLine("click Ready"); Click("Ready"); }
            return GameStateController.Get.gameStarted;
        }, 60);
        Character triss = GameStateController.Get.GetCharacterByType(Character.Type.TRISS);
        Assert.Equal((Character.PlayerMode.Remote, "Peer"), (triss.playerMode, triss.remoteName));
        Assert.True(GameStateController.Get.GetCharacterByType(Character.Type.GERALT).isInteractiveMode());

        // An idle turn ends at the time limit, and its copy sends its decks along: a deck reordered here
        // (reversed) is back in the other copy's order once its hero's turn has ended.
        Character geralt = GameStateController.Get.GetCharacterByType(Character.Type.GERALT);
        // Each wait allows up to 150 s, since the turns here end only when their time limit runs
        // out.
        Until(() => GameStateController.Get.currentCharacter == triss, 150);
        UIDeck deck = GameStateController.Get.FateGoodDeck;
        List<string> order = deck.DumpOrder();
        deck.LoadOrder(Enumerable.Reverse(order).ToList());
        Until(() => GameStateController.Get.currentCharacter == geralt, 150);
        Assert.Equal(order, deck.DumpOrder());

        // Once the other copy is killed, this copy drops its player and goes on as a started
        // one-player game.
        peer.Kill();
        Until(() => GameStateController.Get.numberOfPlayers == 1 && GameStateController.Get.gameStarted, 60);
    }

    [Fact]
    public void Chat_BetweenTheCopies_AndAPlayerLeavingTheLobby()
    {
        Match();
        Peer("show", "[ChatButton]", repeat: true);
        peer.StandardInput.WriteLine("click ChatButton");
        // The expected line is the other copy's own log when it sends the typed text.
        Peer("type ChatInput Hello Alice", "Galaxy.RemoteController.playerName");
        Until(() => Chat().Contains("Peer:") && Chat().Contains("Hello Alice"));

        Click("ChatButton");
        Type("ChatInput", "Hi Peer");
        Peer("show", "Hi Peer", repeat: true);

        // When the other copy goes back to its menu it disconnects, and this copy shows "Bye!" in
        // the chat with one player left in the lobby.
        Peer("click Menu", "Galaxy.RemoteController.Disconnect");
        Until(() => Chat().Contains("Bye!") && SetupMain.Get.matchmakingPanel.playersCnt.text == "1");
    }

    // The roll-order vote as both copies run it, the other copy's messages arriving by the transport.
    class Reached : Command
    {
        public override Command execute() { return null; }
    }

    [Fact]
    public void OrderVote_TieRollsAgain_HighestIsMaster_DeckOfTheMaster()
    {
        Start();
        SignIn();
        string me = OnlineGameController.Get.playerIdentifier();
        // Two players are set by hand: the other copy under the identifier "7", and this copy
        // under its own identifier.
        OnlineGameController.Get.players = new List<OnlinePlayer> { new OnlinePlayer("7", "Peer"), new OnlinePlayer(me, "Alice") };
        GameStateController.Get.numberOfPlayers = 2;
        Reached done = new Reached(), again = new Reached();

        // Both copies roll 4.5, and after the failed message execute returns again, the command
        // that rolls once more.
        SyncGameStateCommand tie = new SyncGameStateCommand(done, null, again);
        SyncGameStateCommand.myVoteNumber = 4.5f;
        tie.OnStart(me);
        Receive(new SyncGameVoteRemoteMessage("7", 4.5f));
        Receive(new SyncGameFailedRemoteMessage(true));
        Assert.Same(again, tie.execute());

        SyncGameStateCommand master = new SyncGameStateCommand(done, null, again);
        SyncGameStateCommand.myVoteNumber = 5.2f;
        master.OnStart(me);
        Receive(new SyncGameVoteRemoteMessage("7", 3.1f));
        // With 5.2 against 3.1 this copy becomes master. execute returns the command itself while
        // it waits, and the higher roll moves Alice to the front of the players.
        Assert.Same(master, master.execute());
        Assert.True(RemoteController.Get.isMaster);
        Assert.Equal(new[] { "Alice", "Peer" }, OnlineGameController.Get.players.Select(p => p.name));
        // Only after the other copy's ack does a further execute return done.
        Receive(new SyncGameAckRemoteMessage());
        master.execute();
        Assert.Same(done, master.execute());

        SyncGameStateCommand slave = new SyncGameStateCommand(done, null, again);
        SyncGameStateCommand.myVoteNumber = 2.0f;
        slave.OnStart(me);
        Receive(new SyncGameVoteRemoteMessage("7", 6.0f));
        slave.execute();
        Assert.False(RemoteController.Get.isMaster);
        UIDeck deck = GameStateController.Get.FateGoodDeck;
        List<string> masterOrder = deck.DumpOrder();
        // The deck message is made before the shuffle, so it holds the master's order, and
        // receiving it must restore that order.
        SyncGameSendDeckRemoteMessage sent = new SyncGameSendDeckRemoteMessage();
        deck.Shuffle();
        Receive(sent);
        Assert.Equal(masterOrder, deck.DumpOrder());
        Assert.Same(done, slave.execute());
    }

    [Fact]
    public void MovesDispatchedTasksAndCardsOfTheOtherCopy_AreReplayedHere()
    {
        Start();
        // A one-hero offline game is started, and its hero is then marked Remote so that messages
        // from the other copy apply to it.
        foreach (string choice in new[] { "Offline", "Skip", "TrissOff", "YarpenOff", "DandelionOff", "Start" }) { Click(choice); Engine.RunSeconds(0.5f); }
        Until(() => GameStateController.Get.currentCharacter != null);
        Character hero = GameStateController.Get.currentCharacter;
        hero.playerMode = Character.PlayerMode.Remote;

        Receive(new TeleportRemoteMessage("Capital"));
        Until(() => hero.location.name == "Capital");
        Receive(new MoveAnimationRemoteMessage(Location.GetLocationByName("Tower")));
        Until(() => hero.location.name == "Tower");

        // A card's task dispatched by the other copy (whole numbers inside) runs here.
        int gold = hero.gold;
        var task = new ArrayList { new Hashtable { { "type", "ResourceCommand" }, { "params", new Hashtable { { "Gold", 1 } } } } };
        Receive(new DispatchRemoteMessage(hero, hero, "FBX_EVENT", task, new Hashtable { { "title", "Found Coins" } }));
        // The dispatched task arrives as commands enqueued on the hero, which the test submits
        // itself, and it adds 1 gold.
        Until(() => !hero.enqueuedCommands.Empty);
        CommandDispatcher.Get.SubmitCommand(hero.enqueuedCommands);
        Until(() => hero.gold == gold + 1);

        // Its turn ends with its cards where it left them: the card its hero drew is in that hero's hand here.
        Card purse = GameStateController.Get.FindCardById("FGC01");
        purse.Bind(hero.inventoryFate.GetModel(), false);
        // The message is made while the purse is in the hero's hand and before KillCard removes
        // it, so receiving it must put the purse back into that hand.
        BasicRemoteMessage cards = new SyncGameSendDeckRemoteMessage();
        GameStateController.Get.FateGoodDeck.KillCard(purse);
        Receive(cards);
        Assert.Same(hero.inventoryFate.GetModel(), purse.parentDeck);
    }

    [Fact]
    public void Achievements_CounterKeptAfterRestart_ScreenShowsTheUnlocked()
    {
        Start();
        SignIn();
        AchievementManager.Get.AddValue(AllGamesCounter.PlacedFoulFate, 13);
        // The quit message is sent and PlayerPrefs.Save called, so the counter is on disk before
        // the restart reads it back.
        AchievementManager.Get.gameObject.SendMessage("OnApplicationQuit");
        PlayerPrefs.Save();

        Start();
        // The counter of 13 survives the restart. The achievements screen then shows one of 37
        // unlocked, with the ACH_PRINCE_OF_DARKNESS sprite.
        Assert.Equal(13, AchievementManager.Get.allGamesCounters[AllGamesCounter.PlacedFoulFate]);
        Click("Achievements");
        Until(() => Object.FindObjectsOfType<AchievementItem>().Length > 0);
        Assert.Contains("Unlocked 1 of 37", Labels());
        Assert.Contains("ACH_PRINCE_OF_DARKNESS", Object.FindObjectsOfType<UISprite>().Select(s => s.spriteName));
    }

    [Fact]
    public void Leaderboards_ScoreSubmittedAtGameEndIsListedWithItsRank()
    {
        Start();
        SignIn();
        // Zed's score of 30 is entered first, and the game's 12 VP are then ended with ResetGame.
        // The list must show three items, with Zed first and Alice's 12 ranked #2.
        PlatformServices.Platform.SubmitScore("LEAD_MOST_VPS", "9", "Zed", 30);
        AchievementManager.Get.AddValue(SingleGameCounter.VP, 12);
        AchievementManager.Get.ResetGame();

        Click("Menu");
        Until(() => Active("Leaderboards"));
        Click("Leaderboards");
        Until(() => Object.FindObjectsOfType<LeaderboardItem>().Length == 3);
        LeaderboardItem mine = GameObject.Find("MyScore").GetComponent<LeaderboardItem>();
        Assert.Equal(("#2", "Alice", "12"), (mine.rankLabel.text, mine.playerNameLabel.text, mine.scoreLabel.text));
        Assert.Equal("Zed", GameObject.Find("Item-00").GetComponent<LeaderboardItem>().playerNameLabel.text);
    }
}
