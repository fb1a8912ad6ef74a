// The engine stand-in's frame loop running the first commit's debug overlay (Util.Debug).
using UnityEngine;
using Xunit;

public class EngineTests
{
    [Fact]
    public void DebugOverlayDrawsTheLastElevenLinesInTheirColours()
    {
        Engine.Reset();
        var go = new GameObject("Utils");
        go.AddComponent<UtilsSingleton>().debug = true;
        go.AddComponent<Util.Debug>();
        for (int i = 1; i < 12; i++) Util.Debug.Log("line", i);
        Util.Debug.LogWarning("line", 12);
        Engine.Step();
        var drawn = GUILayout.labels;
        Assert.Equal(12, drawn.Count);
        Assert.Equal(("line, 2", Color.green), drawn[1]);
        Assert.Equal(("line, 12", Color.yellow), drawn[11]);
    }
}
