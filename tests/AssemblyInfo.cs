using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestData
{
    // Player prefs and saved data of a test run go to a folder of its own, not the user's.
    [ModuleInitializer]
    internal static void Init() => Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
}

// A test on the scene the example builds: a fresh engine and an empty data folder.
public abstract class SceneTest
{
    static readonly string dataDir = Path.Combine(Path.GetTempPath(), "scene-tests-" + Environment.ProcessId);

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        Engine.Reset();
    }

    // Clicks the active object of that name, then runs the frames of that many seconds.
    protected static void Click(string name, float seconds)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active " + name);
        UICamera.Click(go);
        Engine.RunSeconds(seconds);
    }
}
