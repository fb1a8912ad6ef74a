using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The game session on the board, driven through the scene the example builds.
public class SessionTests
{
    static readonly string dataDir = Path.Combine(Path.GetTempPath(), "session-tests-" + Environment.ProcessId);
    readonly ITestOutputHelper output;

    public SessionTests(ITestOutputHelper output)
    {
        this.output = output;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        Engine.Reset();
    }

    static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active " + name);
        UICamera.Click(go);
        Engine.RunSeconds(0.5f);
    }

    // A shown card, by a label of its face (title or ribbon).
    static void ClickCard(string text)
    {
        UILabel label = UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.text == text && l.GetComponentInParent<UICardBase>() != null);
        Assert.True(label != null, "no card " + text);
        UICamera.Click(label.GetComponentInParent<UICardBase>().gameObject);
        Engine.RunSeconds(0.5f);
    }

    static GameStateController StartGame(params string[] choices)
    {
        Program.BuildScene();
        Engine.RunSeconds(0.5f);
        Click("Skip");
        Click("Offline");
        Click("Skip");
        foreach (string choice in choices) Click(choice);
        Click("Start");
        Engine.RunSeconds(1f);
        return GameStateController.Get;
    }

    [Fact]
    public void Explore()
    {
        GameStateController game = StartGame("TrissAI", "YarpenOff", "DandelionOff");
        Engine.RunSeconds(8f);
        Character geralt = game.currentCharacter;
        UICamera.Click(UnityEngine.Object.FindObjectsOfType<UILabel>().First(l => l.name == "Title").transform.parent.gameObject);
        Engine.RunSeconds(5f);
        geralt.characterActions.placeWound(ActionSlot.Wound, UIAction.ActionTag.Investigation);
        geralt.characterActions.autoPoisonWounds(1);
        Region.GetRegionByName("Marshes").isFate = true;
        HandController.Get.ResetActions();
        Console.WriteLine("=== MOVE");
        Click("MoveAction");
        Engine.RunSeconds(1f);
        Console.WriteLine("HL " + string.Join(",", Location.getHightlightedLocations().Select(l => l.name)));
        Click("Temple"); Click("Temple");
        Engine.RunSeconds(5f);
        Console.WriteLine("LOC " + geralt.location.name + " wounds " + geralt.characterActions.getRegularAndSevereWoundNumber() + " left " + game.actionsInThisTurn);
        Program.Command("show");
        Console.WriteLine("=== HEAL");
        Click("SubmitPanelSubmit");
        Engine.RunSeconds(3f);
        Console.WriteLine("LOC " + geralt.location.name + " wounds " + geralt.characterActions.getRegularAndSevereWoundNumber() + " sev " + geralt.characterActions.getSevereWoundNumber() + " left " + game.actionsInThisTurn);
        Program.Command("show");
        Console.WriteLine("=== DEVELOP");
        Click("DevelopmentAction");
        Engine.RunSeconds(5f);
        Program.Command("show");
        Console.WriteLine("STATE left " + game.actionsInThisTurn + " phase " + geralt.obsticlePhase + " cur " + game.currentCharacter.name);
        Console.WriteLine("=== DRAW OK");
        Click("DrawPanelSubmit");
        Engine.RunSeconds(5f);
        Program.Command("show");
        Console.WriteLine("STATE left " + game.actionsInThisTurn + " phase " + geralt.obsticlePhase + " cur " + game.currentCharacter.name + " xp " + geralt.inventoryXP.GetCount());
        Console.WriteLine("=== PICK");
        ClickCard("Geralt Development");
        Engine.RunSeconds(6f);
        Program.Command("show");
        Console.WriteLine("STATE left " + game.actionsInThisTurn + " phase " + geralt.obsticlePhase + " cur " + game.currentCharacter.name + " xp " + geralt.inventoryXP.GetCount());
        Console.WriteLine("=== ROBBED");
        ClickCard("Foul Fate");
        Engine.RunSeconds(6f);
        Program.Command("show");
        Console.WriteLine("STATE left " + game.actionsInThisTurn + " phase " + geralt.obsticlePhase + " cur " + game.currentCharacter.name + " gold " + geralt.gold + " fate " + Region.GetRegionByName("Marshes").isFate);
        Engine.RunSeconds(30f);
        Console.WriteLine("STATE left " + game.actionsInThisTurn + " cur " + game.currentCharacter.name + " turn " + game.turnCounter);
    }
}
