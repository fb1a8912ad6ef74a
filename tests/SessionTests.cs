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
        HandController h = HandController.Get;
        output.WriteLine($"cur={game.currentCharacter.name} enabled={h.IsEnabled()} action={h.IsActionMode()} inter={h.isInteractiveMode()} left={game.actionsInThisTurn}");
    }
}
