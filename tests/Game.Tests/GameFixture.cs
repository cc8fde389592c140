using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the Player does, with its saved data in a temporary folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameHost Host = new GameHost();
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Host.Start();
    }

    /// <summary>Runs commands one a line and returns all they printed.</summary>
    protected string Play(params string[] lines)
    {
        var all = "";
        foreach (var line in lines)
            all += Host.Run(line);
        return all;
    }

    /// <summary>Quits and starts again on the same saved data, as a new Player process would.</summary>
    protected void Restart()
    {
        Host.Run("quit");
        Host.Start();
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
