using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game session on the board, driven through the scene the example builds.
public partial class SessionTests : SceneTest
{
    static void Click(string name) => Click(name, 1f);

    // A shown card, by a label of its face (title or ribbon).
    static void ClickCard(string text)
    {
        Func<UILabel> label = () => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.text == text && l.transform.parent.GetComponent<UICardBase>() != null);
        RunUntil(() => label() != null, 20);
        UICamera.Click(label().transform.parent.gameObject);
        Engine.RunSeconds(3f);
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 1f) Engine.RunSeconds(1f);
        Assert.True(done());
    }

    static Character Hero(Character.Type type) => GameStateController.Get.GetCharacterByType(type);

    static GameStateController StartGame(bool debug, float timeLimit, params string[] choices)
    {
        Program.BuildScene(debug);
        Engine.RunSeconds(0.5f);
        Click("Skip");
        Click("Offline");
        Click("Skip");
        foreach (string choice in choices) Click(choice);
        GameStateController.Get.timeLimit = timeLimit;
        Click("Start");
        RunUntil(() => HandController.Get.currentCharacter == GameStateController.Get.currentCharacter, 20);
        return GameStateController.Get;
    }

    [Fact]
    public void Turn_OrderMovesHealsDrawsMeetsFoulFateAndPassesOn()
    {
        GameStateController game = StartGame(false, -1, "TrissAI", "YarpenOff", "DandelionOff");
        Character geralt = game.currentCharacter;
        Assert.Equal(new[] { 0, 1 }, new[] { geralt.orderIndex, Hero(Character.Type.TRISS).orderIndex });
        Assert.False(Hero(Character.Type.YARPEN).gameObject.activeSelf);
        Assert.True(Location.GetLocationByName("Fortress").region.areEnemies);
        ClickCard("Combat Quest");
        geralt.characterActions.placeWound(ActionSlot.Wound, UIAction.ActionTag.Investigation);
        geralt.characterActions.autoPoisonWounds(1);
        Region.GetRegionByName("Marshes").isFate = true;
        Card robbed = game.FateBadDeck.GetModel().FindById("FBC03");
        game.FateBadDeck.Remove(robbed);
        game.FateBadDeck.AddTop(robbed);

        Click("DevelopmentAction");
        Click("DrawPanelSubmit");
        ClickCard("Geralt Development");
        Assert.Equal(1, geralt.inventoryXP.GetCount());
        Assert.Equal(1, game.actionsInThisTurn);
        Assert.False(GameObject.Find("DevelopmentAction").GetComponent<UIButton>().isEnabled); // once a turn

        Click("MoveAction");
        Assert.Equal(new[] { "Temple", "Watchtower" }, Location.getHightlightedLocations().Select(l => l.name).OrderBy(n => n));
        Click("Temple");
        Click("Temple");
        Engine.RunSeconds(3f);
        Click("SubmitPanelSubmit");
        Assert.Same(Location.GetLocationByName("Temple"), geralt.location);
        Assert.Equal(0, geralt.characterActions.getSevereWoundNumber());
        Assert.Equal(Character.ObsticlePhase.READY, geralt.obsticlePhase);
        ClickCard("Foul Fate");
        Assert.False(Region.GetRegionByName("Marshes").isFate);
        Assert.Equal(0, geralt.gold);
        Assert.Same(Hero(Character.Type.TRISS), game.currentCharacter);

        RunUntil(() => HandController.Get.isInteractiveMode() && HandController.Get.IsEnabled(), 120);
        Assert.Equal(2, game.turnCounter);
        UICamera.Click(geralt.inventoryXP.GetModel().GetTop().view.gameObject); // the piles open with the turn
        Engine.RunSeconds(1f);
        Assert.True(HandController.Get.inventory.XP.isShow);
        Click("HideXPPile");
        Card beast = game.FateBadDeck.GetModel().FindById("FBC08");
        game.FateBadDeck.Remove(beast);
        game.FateBadDeck.AddTop(beast);
        Click("FastMoveAction");
        Assert.Equal(4, Location.getHightlightedLocations().Count);
        // Triss: 1 gold, 1 from the event Robbed sent her, 1 from her own turn.
        Assert.Equal(3, Hero(Character.Type.TRISS).gold);
        Click("Fortress");
        Click("Fortress");
        Engine.RunSeconds(3f);
        Assert.Same(Location.GetLocationByName("Fortress"), geralt.location);
        Assert.Equal(1, geralt.lead.combatLead);
        ClickCard("Foul Fate"); // drawn after a fast move: a big enemy comes, the turn goes on
        Assert.True(GameObject.Find("DevelopmentAction").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void EndOfTurn_DropsWhatTheTurnLeftQueued()
    {
        StartGame(false, -1, "TrissAI", "YarpenOff", "DandelionOff");
        ClickCard("Combat Quest");
        bool ran = false;
        // As a quest completed late in a turn queues its next draw, and a notification goes first.
        CommandDispatcher.Get.SubmitCommand(new DelegateCommand(() =>
        {
            CommandDispatcher.Get.SubmitCommand(new DelegateCommand(() => ran = true));
            CommandDispatcher.Get.InsertCommand(new DelegateCommand(() => { }));
        }, new EndTurnCommand()));
        Engine.RunSeconds(3f);
        Assert.Same(Hero(Character.Type.TRISS), GameStateController.Get.currentCharacter);
        Assert.False(ran);
    }

    // The obstacle phase of a person in a region with an enemy: the enemy offered is picked to fight.
    static void FightTheEnemy()
    {
        CommandDispatcher.Get.SubmitCommand(new ObsticlePhaseCommand());
        Engine.RunSeconds(3f);
        UICamera.Click(UnityEngine.Object.FindObjectsOfType<UICardBase>().First(v => v.GetState() == UICardBase.State.SELECT_SIMPLE).gameObject);
        Engine.RunSeconds(3f);
    }

    [Fact]
    public void Fight_APersonRollsTheDiceAndWinsEachBattle()
    {
        GameStateController game = StartGame(false, -1, "TrissAI", "YarpenOff", "DandelionOff");
        Character geralt = game.currentCharacter;
        ClickCard("Combat Quest");
        // A card that adds a sword, used at the first roll's prompt: the sword joins those results.
        Card blade = game.FindCardById("FGC03");
        geralt.BindCard(blade);
        Engine.RunSeconds(1f);
        Region region = geralt.location.region;
        // Two obstacle phases against an enemy in the hero's region: a later roll ends as the first.
        for (int fight = 1; fight <= 2; fight++)
        {
            if (!region.areEnemies) region.enemies.Bind((Enemy)game.EnemySmallDeck.GetModel().GetTop());
            int enemies = game.GetEnemyCount(null);
            Card purse = game.FindCardById("FGC01");
            if (fight == 2) { geralt.BindCard(purse); Engine.RunSeconds(1f); }
            FightTheEnemy();
            if (fight == 1)
            {
                UICamera.Click(blade.view.gameObject); // opens the fate pile
                Engine.RunSeconds(1f);
                UICamera.Click(blade.view.gameObject);
                Engine.RunSeconds(1f);
            }
            Click("HudButton");
            Engine.RunSeconds(2f);
            // The sword of the card joins the dice results of the first roll.
            Assert.Equal(fight == 1 ? 1 : 0, RollDiceController.Get.resultPanel.grid.GetComponentsInChildren<UIRollResultItem>().Count(r => r.ds.diceType == DiceController.Mode.NONE));
            if (fight == 2)
            {
                UICamera.Click(purse.view.gameObject); // a pile opened over the results puts them away
                Engine.RunSeconds(1f);
                Assert.Null(GameObject.Find("HudButton"));
                Click("HideFatePile");
            }
            Click("HudButton");
            Engine.RunSeconds(2f);
            Assert.False(geralt.isInBattle);
            Assert.Equal(new[] { fight, fight, fight }, new[] { geralt.battleEngaded, geralt.battleWon, geralt.victoryPoints });
            Assert.Equal(enemies - 1, game.GetEnemyCount(null));
        }
    }

    // AI heroes play their turns without help until one completes the quest goal.
    [Fact]
    public void AIHeroes_PlayUntilTheQuestGoalEndsTheGameWithTheRound()
    {
        GameStateController game = StartGame(true, -1, "GeraltAI", "TrissAI", "YarpenOff", "DandelionOff", "Quest1");
        bool ended = false;
        int turnsAfterGoal = 0;
        game.onEndGame += () => ended = true;
        game.onCharacterSwitch += isNewTurn => { if (game.gameOver) turnsAfterGoal++; };
        RunUntil(() => ended, 900);
        foreach (Character hero in game.GetAllCharacters())
            Assert.True(hero.inventoryQuset.GetCount() + hero.completedQuests > 0, hero.name);
        Character first = game.GetAllCharacters().Single(c => c.gameCompletedAsFirst);
        Assert.Equal(1, first.completedQuests);
        Assert.True(first.victoryPoints > 0);
        Assert.Equal(first == Hero(Character.Type.GERALT) ? 1 : 0, turnsAfterGoal);
        Click("PlayAgain");
        RunUntil(() => game.gameStarted && first.completedQuests == 0 && HandController.Get.currentCharacter == game.currentCharacter, 10);
        // The quest pile shows the playing hero's quest, or none before it is drawn.
        Quest quest = HandController.Get.currentCharacter.inventoryQuset.GetModel().GetTop() as Quest;
        Assert.Equal(quest == null ? "" : string.Format(DynamicLocalization.instance.Get("GOTO"), quest.locationCondition), HandController.Get.inventory.Quest.Name.text);
    }

    [Fact]
    public void TimeLimit_CountsDownAnIdleTurnAndPassesIt()
    {
        GameStateController game = StartGame(false, 60, "TrissAI", "YarpenOff", "DandelionOff");
        Character geralt = game.currentCharacter;
        Engine.RunSeconds(6f);
        UILabel countdown = game.invactivityController.timeLabel;
        Assert.True(countdown.gameObject.activeInHierarchy);
        string shown = countdown.text;
        Engine.RunSeconds(30f);
        Assert.NotEqual(shown, countdown.text);
        Click("ActivityButton"); // a person's tap starts the count again
        Assert.False(countdown.gameObject.activeInHierarchy);
        Click("Highlands");
        Engine.RunSeconds(6f);
        Click("Marshes"); // so does a tap on the board, on a region other than the last
        Assert.False(countdown.gameObject.activeInHierarchy);
        Assert.Same(geralt, game.currentCharacter);
        Engine.RunSeconds(70f);
        Assert.Equal(1, geralt.timeLimitReachedCounter);
        Assert.Same(Hero(Character.Type.TRISS), game.currentCharacter);
        Click("menuButton");
        Assert.Equal(-1, game.timeLimit); // not kept for the next game
    }

    [Fact]
    public void TimeLimit_ShowsNoCountdownAfterLeavingSoonAfterATap()
    {
        GameStateController game = StartGame(false, 60, "TrissAI", "YarpenOff", "DandelionOff");
        Click("Highlands");
        Click("menuButton");
        for (int i = 0; i < 12; i++, Engine.RunSeconds(0.5f))
            Assert.False(game.invactivityController.timeLabel.gameObject.activeInHierarchy); // not even for a moment
    }
}
