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
        Start();
    }

    /// <summary>Starts the game with a fixed random seed, so every run of a test plays the same.</summary>
    void Start()
    {
        UnityEngine.Random.InitState(1);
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

    /// <summary>Saved progress past the tutorial (plus the given prefs), then Continue and the city.</summary>
    protected void City(params (string key, int value)[] prefs)
    {
        PlayerPrefs.SetInt("Player_nowPlayLv", 1);
        PlayerPrefs.SetInt("Player_isNewbie", 0);
        foreach (var (key, value) in prefs)
            PlayerPrefs.SetInt(key, value);
        Restart();
        Play("click BtnLv", "click BtnLv1", "wait 2");
    }

    /// <summary>Runs the game a tenth of a second at a time until done holds; returns the time it took.</summary>
    protected float WaitFor(Func<bool> done, float seconds = 30)
    {
        float t = 0;
        for (; t < seconds && !done(); t += 0.1f)
            Play("wait 0.1");
        Assert.True(done());
        return t;
    }

    /// <summary>Quits and starts again on the same saved data, as a new Player process would.</summary>
    protected void Restart()
    {
        Host.Run("quit");
        Start();
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
