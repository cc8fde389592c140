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

    /// <summary>The random seed of each start; a test may set another before City().</summary>
    protected int Seed = 1;

    /// <summary>Starts the game with a fixed random seed, so every run of a test plays the same.</summary>
    void Start()
    {
        UnityEngine.Random.InitState(Seed);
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

    protected static StoryManager Story => MSingleton<StoryManager>.Ins;
    protected static ScenesManager Scenes => MSingleton<ScenesManager>.Ins;
    protected static UIManager UI => MSingleton<UIManager>.Ins;
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    /// <summary>The active object at the path, or null.</summary>
    protected Transform T(string path) => Host.FindPath(path)?.transform;
    protected static bool State(Transform t, string state) => t.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    /// <summary>Where the character with the id stands.</summary>
    protected static Vector3 Pos(int id) => Scenes.aiDic[id].transform.position;
    /// <summary>A story point of the map (AStar/Points).</summary>
    protected static Vector3 Point(string name) => Scenes.storyNodes.Find(name).position;

    /// <summary>The city's data loaded and the game opened through the shell, as a task icon does.</summary>
    protected void OpenLittleGame(int id)
    {
        MSingleton<MissionManager>.Ins.LoadMissionData(1);
        MSingleton<MissionManager>.Ins.LoadLittleGame(id);
        Play("wait 1.2");
        Assert.True(UI.IsPanelOpen(PanelName.LittleGamePanel));
    }

    /// <summary>Reads the story dialog to its end.</summary>
    protected void CloseDialog()
    {
        for (int i = 0; i < 20 && UI.IsPanelOpen(PanelName.UIStoryPanel); i++)
            Play("wait 1", "click " + (T("BtnBgL") != null ? "BtnBgL" : "BtnBgR"));
    }

    /// <summary>Turns every tile of the open pipes game (4) straight, which wins it.</summary>
    protected void SolvePipes()
    {
        var grid = T("Grid");
        for (int i = 0; i < grid.childCount; i++)
        {
            var tile = grid.GetChild(i);
            bool line = tile.GetComponent<MatchingLineGameItem>().type == MatchingLineGameCtrl.LineType.Line;
            int turns = (360 - Mathf.RoundToInt(tile.localEulerAngles.z)) / 90 % (line ? 2 : 4);
            for (int k = 0; k < turns; k++)
                Play("click Grid/" + tile.name);
        }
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
