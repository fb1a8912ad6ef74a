/*
 * Drives the game's menus and screens by simulated clicks on a scene built by Program.BuildScene,
 * and checks what is shown by looking objects up by name. Start builds the scene, and StartGame
 * goes on through the intro skip, the offline setup and the hero choices to a started game whose
 * GameStateController it returns. Some tests call Engine.Reset and Start again, to check what a
 * second start keeps: the seen intro, the music volume. Pick waits for a card's view before
 * clicking it, as the game shows cards only after its animations.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menus and screens, driven through the scene the example builds.
public class MenuTests : SceneTest
{
    /// <summary>
    /// The half second of engine time lets the first screen appear before the caller clicks or
    /// asserts.
    /// </summary>
    static void Start(bool debug = false)
    {
        Program.BuildScene(debug);
        Engine.RunSeconds(0.5f);
    }

    /// <summary>
    /// GameObject.Find, as in Unity, finds only active objects, so null here means the object is
    /// not shown.
    /// </summary>
    static GameObject Active(string name) => GameObject.Find(name);

    /// <summary>
    /// Every plain click waits half a second of engine time.
    /// </summary>
    static void Click(string name) => Click(name, 0.5f);

    /// <summary>
    /// The order is fixed: intro Skip, Offline, a second Skip, then choices such as "TrissOff" or
    /// "GeraltAI" toggling each hero's mode, then Start. It returns after one more second, whether
    /// or not the game accepted the start.
    /// </summary>
    static GameStateController StartGame(bool debug, params string[] choices)
    {
        Start(debug);
        Click("Skip");
        Click("Offline");
        Click("Skip");
        foreach (string choice in choices) Click(choice);
        Click("Start");
        Engine.RunSeconds(1f);
        return GameStateController.Get;
    }

    // Clicks the card once the game shows it.
    static void Pick(Card card)
    {
        for (int i = 0; i < 20 && card.view == null; i++) Engine.RunSeconds(0.5f);
        UICamera.Click(card.view.gameObject);
        Engine.RunSeconds(5f);
    }

    [Fact]
    public void Start_PlaysTheIntroOnceThenTheMenu()
    {
        Start();
        Click("Introduction");
        Assert.NotNull(Active("MovieTexture"));
        // Running the full clip duration plus half a second plays the intro to its end, after
        // which the menu must replace it.
        Engine.RunSeconds((float)MMT.MobileMovieTexture.ClipDuration + 0.5f);
        Assert.Null(Active("IntroScreen"));
        Assert.NotNull(Active("MainMenu"));

        // After a reset the intro is not shown again, and a start without debug leaves
        // Program.Drawn empty.
        Engine.Reset();
        Start();
        Assert.Null(Active("IntroScreen"));
        Assert.NotNull(Active("MainMenu"));
        Assert.Empty(Program.Drawn());
    }

    [Fact]
    public void MenuButtons_OpenTheirScreenAndMenuComesBack()
    {
        Start();
        Click("Skip");
        // Console output is captured because opening the Eula is only seen as an "OpenURL: " line
        // written to the console, checked after the loop.
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        foreach (string screen in new[] { "Options", "More", "Credits", "RuleBook", "Achievements", "Leaderboards", "VideoTutorial" })
        {
            Click(screen);
            // VideoTutorial's panel has a name of its own, while the others are the button name
            // plus "Screen", found either as placed or as an instance with "(Clone)".
            string name = screen == "VideoTutorial" ? "VideoTutorialsScreen(Clone)" : screen + "Screen";
            GameObject panel = Active(name) ?? Active(name + "(Clone)");
            Assert.True(panel != null, screen);
            if (screen == "More") Click("Eula");
            if (screen == "RuleBook") Click("Next");
            // One Next from the first page of the rule book shows page 2 of 3.
            if (screen == "RuleBook") Assert.Equal("2 / 3", panel.GetComponent<SetupRuleBook>().pageLabel.text);
            Click("Menu");
            // After Menu the panel must be destroyed, which Unity reports as null, or inactive.
            Assert.False(panel != null && panel.activeInHierarchy, screen);
            Assert.NotNull(Active("MainMenu"));
        }
        Console.SetOut(stdout);
        Assert.Contains("OpenURL: " + DynamicLocalization.Localize("EulaUrl"), log.ToString());
    }

    [Fact]
    public void Options_VolumeIsKeptForTheNextStart()
    {
        Start();
        Click("Skip");
        Click("Options");
        // The music slider is moved directly. The volume is then forced back to 1 after the reset,
        // so reading 0.25 at the next start proves the value was stored and reloaded.
        Active("OptionsScreen").GetComponent<SetupOptions>().musicVolume.value = 0.25f;
        Click("Menu");
        Engine.Reset();
        MasterAudio.PlaylistMasterVolume = 1f;
        Start();
        Assert.Equal(0.25f, MasterAudio.PlaylistMasterVolume);
    }

    [Fact]
    public void VideoTutorial_PlaysPausesSeeksWithSubtitles()
    {
        Start();
        Click("Skip");
        Click("VideoTutorial");
        Click("Item-00");
        MMT.MobileMovieTexture movie = Active("MovieTexture").GetComponent<MMT.MobileMovieTexture>();
        UILabel subtitles = Active("Subtitles").GetComponent<UILabel>();
        Engine.RunSeconds(0.5f);
        // Half a second in, the first subtitle line is shown.
        Assert.StartsWith("Move your hero", subtitles.text);

        Click("PlayPause");
        double pausedAt = movie.playPosition;
        Engine.RunSeconds(1f);
        // While paused, a further second of engine time leaves the play position unchanged.
        Assert.Equal(pausedAt, movie.playPosition);
        Click("PlayPause");

        // The Seek value 0.6 lands at 6 s of play, compared to one decimal place, and 0.2 s later
        // the subtitle shown is the one for that part of the clip.
        Program.Command("type Seek 0.6");
        Assert.Equal(6, movie.playPosition, 1);
        Engine.RunSeconds(0.2f);
        Assert.StartsWith("A fast move", subtitles.text);

        Engine.RunSeconds(5f);
        // Five more seconds run the clip to its end, and its movie object is gone.
        Assert.Null(Active("MovieTexture"));

        // The next clip starts unfinished: it pauses and seeks.
        Click("Item-01");
        movie = Active("MovieTexture").GetComponent<MMT.MobileMovieTexture>();
        Click("PlayPause");
        Assert.True(movie.pause);
        Program.Command("type Seek 0.6");
        Assert.Equal(6, movie.playPosition, 1);
    }

    [Fact]
    public void OfflineSetup_StartWithoutAPersonIsRefused()
    {
        // With Geralt and Dandelion AI and the other two off, no hero is played by a person, so
        // Start leaves the game unstarted and the offline screen open.
        GameStateController game = StartGame(false, "GeraltAI", "TrissOff", "YarpenOff", "DandelionAI");
        Assert.False(game.gameStarted);
        Assert.NotNull(Active("OfflineScreen"));
    }

    [Fact]
    public void GameEnd_ShowsThePlacesThenGoesBackToTheMenu()
    {
        // Only Dandelion is off. FGC01 is bound to Geralt's fate inventory before the quest pick,
        // so a card is in a hand when the game ends.
        GameStateController game = StartGame(false, "DandelionOff");
        game.FindCardById("FGC01").Bind(game.GetCharacterByType(Character.Type.GERALT).inventoryFate.GetModel());
        Pick(game.QuestCombatDeck.GetModel().FindById("QCC01"));
        Click("DevelopmentAction");
        Click("DrawPanelSubmit"); // the game ends with its cards shown, one on a pile, and an action under way
        // Triss with 5 must take first place and Geralt with 2 second, while the disabled
        // Dandelion's figure stays hidden.
        game.GetCharacterByType(Character.Type.GERALT).victoryPoints = 2;
        game.GetCharacterByType(Character.Type.TRISS).victoryPoints = 5;
        game.GameOver();
        Engine.RunSeconds(1.5f);
        SetupGameEnd end = Active("GameEndScreen(Clone)").GetComponent<SetupGameEnd>();
        Assert.Contains(game.GetCharacterByType(Character.Type.TRISS).avatarName, end.winnerLabel.text);
        Assert.Equal(end.placePositions[0].position.x, end.triss.transform.position.x);
        Assert.Equal(end.placePositions[1].position.x, end.geralt.transform.position.x);
        Assert.False(end.dandelion.gameObject.activeSelf);

        // Going back to the menu must leave nothing of the game: no menu button, card view, action
        // label, activity panel, card or tile, and no hand panel.
        Click("Menu");
        Engine.RunSeconds(1f);
        Assert.NotNull(Active("MainMenu"));
        Assert.Null(Active("menuButton"));
        Assert.False(CardViewController.Get.isVisible);
        Assert.False(HUDController.Get.actionLabel.gameObject.activeSelf);
        Assert.False(ActivityController.Get.gameObject.activeSelf);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UICardBase>().Concat<Component>(UnityEngine.Object.FindObjectsOfType<PlayerCaruselElement>())); // no card or tile of the game
        Assert.False(HandController.Get.handPanel.gameObject.activeSelf); // nor its hand, at the next start
    }

    [Fact]
    public void Leaving_DuringAMoveLeavesNoMapChoice()
    {
        GameStateController game = StartGame(false, "TrissOff", "YarpenOff", "DandelionOff");
        Pick(game.QuestCombatDeck.GetModel().FindById("QCC01"));
        // Choosing Watchtower during a move opens the map confirmation. Leaving through the menu
        // button, with a one-second wait, must close it and clear every highlighted location.
        Click("MoveAction");
        Click("Watchtower");
        Assert.NotNull(Active("MapConfirm"));
        Click("menuButton", 1f);
        Assert.Null(Active("MapConfirm"));
        Assert.Empty(Location.getHightlightedLocations());
    }

    [Fact]
    public void DebugMode_TestCardsDrawAChosenCardAndTheOverlayShowsTheLastLines()
    {
        // The debug start shows the test-cards panel. The first game is left and a second offline
        // game is started, in which the quest is picked.
        GameStateController game = StartGame(true, "TrissOff", "YarpenOff", "DandelionOff");
        foreach (string name in new[] { "menuButton", "Offline", "Start" }) Click(name); // left while the hand is off, as the quest is chosen
        Engine.RunSeconds(1f);
        Pick(game.QuestCombatDeck.GetModel().FindById("QCC01"));
        TestCards testCards = Active("TestCards").GetComponent<TestCards>();
        Click("ShowTestCards");
        Assert.True(Active("DecksList").GetComponent<UIButton>().isEnabled); // the next game's panel follows the hand
        Click("DecksList");
        Program.Command("click Good Fortune");
        // The first entry that is not the "Select Card" placeholder gives a card id from the Good
        // Fortune list.
        string id = testCards.cardScrollList.mButtonList.First(i => i.value != "Select Card").value;
        Click("CardsList");
        UICamera.Click(testCards.cardScrollList.mButtonList.First(i => i.value == id).gameObject);
        testCards.cardScrollList.value = "XYZ99"; // no such item: the choice stays
        Assert.Equal(id, testCards.cardScrollList.value);
        Click("Draw");
        Pick(game.FindCardById(id));
        Assert.NotNull(game.currentCharacter.inventoryFate.GetModel().FindById(id));
        Click("DecksList");
        Program.Command("click Silver Monster");
        Click("CardsList");
        Program.Command("click [EMC03] Harpy");
        Click("Draw");
        Pick(game.FindCardById("EMC03"));
        // Two HudButton clicks, 2.5 s apart, play the fight with the Harpy drawn from the panel.
        Click("HudButton", 2.5f);
        Click("HudButton", 2.5f);
        Assert.Equal(1, game.currentCharacter.battleWon); // a fight won from the panel gives the hand back
        Assert.True(Active("MoveAction").GetComponent<UIButton>().isEnabled);
        Click("CardsList");
        Program.Command("click [EMC03] Harpy");
        Click("Draw");
        Pick(game.FindCardById("EMC03"));
        UnityEngine.Random.rng = new System.Random(6); // a roll with no shield: the fight is lost and the Harpy flies to a neighbouring region
        // Each command is followed by 2.5 s so that the lost fight, the investigation and the
        // Harpy's move to the Coast finish in turn.
        foreach (string name in new[] { "HudButton", "HudButton", "SubmitPanelSubmit", "InvestigationAction", "InvestigationActionPlaceConfirm", "Coast", "MapConfirm" }) { Program.Command("click " + name); Engine.RunSeconds(2.5f); }
        Assert.DoesNotContain(testCards.cardScrollList.mButtonList, i => i.value == "EMC03"); // the panel no longer offers an enemy that left its deck
        Click("DecksList");
        Program.Command("click Foul Fate");
        Click("CardsList");
        Program.Command("click [FBC17] Miasma");
        Click("Draw");
        Pick(game.FindCardById("FBC17"));
        // Miasma asks for two regions, Coast and Marshes, each confirmed on the map.
        foreach (string name in new[] { "Coast", "MapConfirm", "Marshes", "MapConfirm" }) { Program.Command("click " + name); Engine.RunSeconds(1f); }
        Assert.True(Active("MoveAction").GetComponent<UIButton>().isEnabled); // a card drawn from the panel that places foul fate gives the hand back

        for (int i = 0; i < 12; i++) Util.Debug.Log("line " + i);
        Util.Debug.Log("line 12", null); // a null argument is logged as empty
        Engine.Step();
        Assert.Equal(Enumerable.Range(2, 10).Select(i => "line " + i).Append("line 12, "), Program.Drawn());
    }
}
