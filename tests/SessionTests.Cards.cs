using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game session with the decks' foul fate, events, enemies and roll cards in play.
public partial class SessionTests
{
    [Fact]
    public void Game_CardsBringFoulFateAndNewEnemies()
    {
        GameStateController game = StartGame(true, -1, "GeraltAI", "TrissAI", "YarpenAI", "DandelionAI");
        bool fate = false, enemy = false;
        for (float t = 0; t < 1800 && !(fate && enemy); t += 0.5f)
        {
            Engine.RunSeconds(0.5f);
            List<Region> regions = Region.GetAllRegions();
            fate |= regions.Any(r => r.isFate);
            // Only cards bring medium and big enemies; the set-up places small ones.
            enemy |= regions.Any(r => r.enemies.info.mediumCnt + r.enemies.info.bigCnt > 0);
        }
        Assert.True(fate && enemy, $"fate {fate}, enemy {enemy}");
    }

    [Fact]
    public void Roll_ACardRerollsADieThePersonPicks()
    {
        GameStateController game = StartGame(false, -1, "TrissAI", "YarpenOff", "DandelionOff");
        Character geralt = game.currentCharacter;
        ClickCard("Combat Quest");
        Card secondChance = game.FindCardById("FGC04");
        geralt.BindCard(secondChance);
        Engine.RunSeconds(1f);
        if (!geralt.location.region.areEnemies) geralt.location.region.enemies.Bind((Enemy)game.EnemySmallDeck.GetModel().GetTop());
        FightTheEnemy();
        Click("HudButton");
        Engine.RunSeconds(2f);
        Assert.True(secondChance.IsActive);
        UICamera.Click(secondChance.view.gameObject); // opens the fate pile
        Engine.RunSeconds(1f);
        UICamera.Click(secondChance.view.gameObject);
        Engine.RunSeconds(1f);
        UICamera.Click(Object.FindObjectsOfType<UIRollResultItem>().First(d => d.available).gameObject);
        Engine.RunSeconds(1f);
        Click("ResultConfirm");
        List<int> throws = new List<int>();
        DiceController.Get.onDiceResult += result => throws.Add(Dice.ValueList(string.Empty).Count);
        Click("HudButton");
        Engine.RunSeconds(2f);
        // Only the die picked is thrown again.
        Assert.Equal(new[] { 1 }, throws);
        Assert.NotNull(RollDiceController.Get.rollResultCardSlot.GetComponentInChildren<UICardBase>()); // the enemy stays
        Assert.Same(game.FateGoodDeck.GetModel(), secondChance.parentDeck);
        bool after = false; // a reroll of every die goes on with the card's next steps
        game.currentlyPlayedTask.Push(secondChance);
        CommandDispatcher.Get.InsertCommand(new RollResultReRollCommand(DiceController.Mode.ALL, 1, false, true, null, new DelegateCommand(() => after = true)));
        Engine.RunSeconds(1f);
        Click("HudButton");
        Engine.RunSeconds(2f);
        Assert.True(after);
        Click("menuButton"); // leaving the game closes its roll
        Assert.False(RollDiceController.Get.rollResultPanel.gameObject.activeSelf);
        Assert.True(DiceController.Get.IsRollDiceMode(DiceController.Mode.IDLE));
        Assert.Null(RollDiceController.Get.onDone); // the next game's fight does not run this one's outcome
    }
}
