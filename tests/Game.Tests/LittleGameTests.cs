/*
 * Plays the mini games reached from the city scene through the test host: it clicks task icons,
 * feeds each game its solution, and checks the result panel, the story task steps and the audio
 * afterwards. Accept and WinAndLeave bracket most runs. Accept opens a game from its icon and
 * checks that the panel and the spawned game object exist. WinAndLeave waits for a won result with
 * no retry and returns to the mission panel. SolveWires finds a button sequence by breadth-first
 * search over the wire tiles' read-back rotations. The grade test calls the game controller
 * directly instead of going through the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Game.UI;
using UnityEngine;
using Xunit;

/// <summary>Issue: mini games part 1 (the shell, task icons, and games 2, 3, 4, 7, 8, 10) played from the city.</summary>
public class LittleGameTests : GameTest
{
    /// <summary>Clicks the game's task icon, checks the question and accepts it.</summary>
    void Accept(int game, string question)
    {
        // The question text has to appear on the screen shown right after the icon is clicked; the
        // 1.2 s wait after BtnSure gives the game panel time to open before it is checked.
        Assert.Contains(question, Play("click TaskIcon" + game, "show"));
        Play("click BtnSure", "wait 1.2");
        Assert.True(UI.IsPanelOpen(PanelName.LittleGamePanel));
        // Each game's prefab is instantiated under GameRoot, so its copy carries Unity's "(Clone)"
        // suffix after LittleGame plus the game number.
        Assert.NotNull(Host.FindPath("GameRoot/LittleGame" + game + "(Clone)"));
    }

    /// <summary>Waits for the result, checks it and leaves the game with Cancel.</summary>
    string WinAndLeave()
    {
        // Games finish on their own schedule, so this polls for the result panel instead of
        // waiting a fixed time.
        WaitFor(() => UI.IsPanelOpen(PanelName.LittleGameResultPanel));
        var result = Play("show");
        Assert.Contains("TextTitle \"Challenge complete!\"", result);
        // A win offers no retry; the lost needle game shows TextAgain and BtnAgain instead.
        Assert.DoesNotContain("BtnAgain", result);
        // BtnCancle is the button's name as it stands in the UI.
        Play("click BtnCancle", "wait 0.1");
        Assert.False(UI.IsPanelOpen(PanelName.LittleGamePanel));
        Assert.True(UI.IsPanelOpen(PanelName.MissionMainPanel));
        // Leaving a game puts BGM1 back at full volume and looping, replacing the BGMLittleGame
        // track heard during play.
        Assert.Contains("BGM1 volume=1 loop", Play("show audio"));
        return result;
    }

    [Fact]
    public void SudokuOpensGrandmasLockAndTheShellCountsUp()
    {
        City();
        // Talking to Resident59 and waiting 1.1 s moves task 22 to 2201, which shows TaskIcon2.
        Play("click Resident59", "wait 1.1");
        Assert.Equal(2201, Story.taskDic[22]);
        Accept(2, "Fill the grid so every row, column and box holds 1 to 6 once");
        Assert.Contains("BGMLittleGame volume=1 loop", Play("show audio"));
        // Game 2 counts up, so after 3 s the timer text reads 3.
        Assert.Contains("TextTime \"3\"", Play("wait 3", "show TextTime"));

        // The settings panel opened from inside a mini game shows its InMain part and not
        // InMission.
        var screen = Play("click LittleGamePanel/BtnSetting", "show");
        Assert.Contains("InMain", screen);
        Assert.DoesNotContain("InMission", screen);
        Play("click SettingPanel/BtnBack");

        // Rows are indexed by y and columns by x, so answer[y][x] is the digit for cell x_y.
        string[] answer = { "536241", "412635", "324156", "651324", "265413", "143562" };
        // Cell 0_0 first takes a wrong 1, which the grid displays, so that the full grid stays
        // unsolved until the last step.
        Play("click Grid/0_0", "click Btn1");
        Assert.Contains("Text \"1\"", Play("show Grid/0_0"));
        for (int y = 0; y < 6; y++)
            for (int x = 0; x < 6; x++)
                if (Host.FindPath($"Grid/{x}_{y}").GetComponent<SudokuItem>().type == SudokuGameCtrl.ItemType.Empty && (x, y) != (0, 0))
                    Play($"click Grid/{x}_{y}", "click Btn" + answer[y][x]);
        // With one wrong digit left, the game must not finish.
        Assert.False(UI.IsPanelOpen(PanelName.LittleGameResultPanel));
        // Writing answer[0][0], which is 5, over the wrong 1 completes the grid.
        Play("click Grid/0_0", "click Btn5");
        Assert.Contains("TextGrade \"", WinAndLeave());
        // Winning hides the sudoku task icon and shows AI 4; 2.1 s later task 22 reaches 2203 and
        // is marked finished.
        Assert.False(Host.SceneUIRoot.Find("MissionRoot1/BuildingBottom/TaskIcon2").gameObject.activeSelf);
        Assert.True(Scenes.aiDic[4].activeSelf);
        Play("wait 2.1");
        Assert.Equal(2203, Story.taskDic[22]);
        Assert.True(Story.finishTaskDic.ContainsKey(22));
    }

    [Fact]
    public void UpNeedleLosesOnAMissThenThreadsAllThreeButtons()
    {
        City();
        Play("click Tenant13", "wait 1.1");
        Accept(3, "Thread it without missing once?");
        // Game 3 counts down from 60, so 2 s in, the timer reads 58.
        Assert.Contains("TextTime \"58\"", Play("wait 2", "show TextTime"));
        var needle = T("ImageNeedle");
        // This is the horizontal distance from the level's ImageBottom to the needle, divided by
        // the UI root's lossy scale so that it is in canvas units whatever the screen scale.
        float Gap(int lv) => (T($"Bg{lv}/Body/ImageBottom").position.x - needle.position.x) / Host.UIRoot.lossyScale.x;
        void Aim(int lv, float within)
        {
            // Aim polls in 0.01 s steps, at most 300 of them, until the moving target is within
            // the given distance of the needle.
            for (int i = 0; i < 300 && Mathf.Abs(Gap(lv)) > within; i++)
                Play("wait 0.01");
        }

        float x = T("Bg1/Body").localPosition.x;
        // Holding ButtonL for half a second must shift Bg1/Body left by 150 to 170 units.
        Play("down ButtonL", "wait 0.5", "up ButtonL");
        Assert.InRange(T("Bg1/Body").localPosition.x, x - 170, x - 150);
        // This waits until the target is at least 20 units away, so that the next press is a sure
        // miss.
        for (int i = 0; i < 300 && Mathf.Abs(Gap(1)) < 20; i++)
            Play("wait 0.01");
        // Pressing Up off target loses at once, and the lose screen offers a retry.
        Play("click ButtonUp", "wait 1");
        var lost = Play("show");
        Assert.Contains("TextLose \"Challenge failed\"", lost);
        Assert.Contains("TextAgain \"Try again\"", lost);

        // A retry restarts the countdown unpaused at the full 60 s.
        Play("click BtnAgain");
        Assert.False(Find<CountDownTime>().isPaused);
        Assert.Equal(60, Find<CountDownTime>().timeRemaining, 0);
        for (int lv = 1; lv <= 3; lv++)
        {
            // Each of the three levels is aimed within 6 units and then threaded; the 0.9 s wait
            // lets the next level come up before it is aimed.
            Aim(lv, 6);
            Play("click ButtonUp", "wait 0.9");
        }
        WinAndLeave();
        Assert.Equal(2102, Story.taskDic[21]);
    }

    [Fact]
    public void UpNeedleTakesNoInputWhileAMissShows()
    {
        // OpenLittleGame opens game 3 directly, without going through the city.
        OpenLittleGame(3);
        var needle = T("ImageNeedle");
        // Here the 20-unit margin is scaled up to world units instead of scaling the gap down,
        // which gives the same test as Gap.
        for (int i = 0; i < 300 && Mathf.Abs(T("Bg1/Body/ImageBottom").position.x - needle.position.x) < 20 * Host.UIRoot.lossyScale.x; i++)
            Play("wait 0.01");
        float x = T("Bg1/Body").localPosition.x;
        // The second Up and the ButtonL hold land while the miss is showing, so only one failure
        // sound may play and the body must not move.
        Play("click ButtonUp", "wait 0.3", "click ButtonUp", "down ButtonL", "wait 0.3", "up ButtonL", "wait 0.5");
        Assert.Single(Regex.Matches(Play("show audio"), "challengeFailed"));
        Assert.Equal(x, T("Bg1/Body").localPosition.x);
    }

    [Fact]
    public void PipesTurnedStraightLetThePlumberOut()
    {
        City();
        Play("click ManholeCoverMan83", "wait 1.1");
        Accept(4, "The pipes under the street are all twisted");
        // The pipe game counts down from 90.
        Assert.Contains("TextTime \"90\"", Play("show TextTime"));
        SolvePipes();
        WinAndLeave();
        // After the win, AI 83 must be at ManholeCoverNode1 under PeopleTop 1.2 s later, with task
        // 15 at 602; it finishes 2.1 s after that.
        var plumber = Scenes.aiDic[83].transform;
        Play("wait 1.2");
        Assert.Equal(Scenes.FindNode("ManholeCoverNode1").position, plumber.position);
        Assert.Equal("PeopleTop", plumber.parent.name);
        Assert.Equal(602, Story.taskDic[15]);
        Play("wait 2.1");
        Assert.True(Story.finishTaskDic.ContainsKey(15));
    }

    [Fact]
    public void PipesTakeAnAngleReadBackJustUnderAFullOrHalfTurn()
    {
        OpenLittleGame(4);
        // Unity reads an angle back from the rotation, so a quarter turn may come back as 89.999.
        foreach (Transform tile in T("Grid"))
            tile.localEulerAngles -= new Vector3(0, 0, 0.001f);
        // The solver and the win check must both treat these nudged angles as the intended quarter
        // turns.
        SolvePipes();
        WaitFor(() => UI.IsPanelOpen(PanelName.LittleGameResultPanel));
        Assert.True(Find<LittleGameCtrlBase>().Finished);
    }

    [Fact]
    public void BackPackTakesAToyBackOutAndPacksHeaviestFirst()
    {
        City();
        // Setting task 2 to 2012 puts the bag on JPKid45, which the check below relies on.
        Story.UpdateTask(2, 2012);
        Assert.True(Host.SceneUIRoot.Find("MissionRoot1/PeopleCenter/JPKid45/JPKidBag").gameObject.activeSelf);
        Accept(7, "The kid's school bag is a mess");
        // A click moves an item from ButtonOldRoot into ButtonGrid, and a second click takes it
        // back out.
        Play("click ToyCar");
        Assert.Equal("ButtonGrid", T("ToyCar").parent.name);
        Play("click ToyCar");
        Assert.Equal("ButtonOldRoot", T("ToyCar").parent.name);
        // The remaining four items are packed in this order, and the game counts that as a win.
        Play("click Textbooks", "click Lunchbox", "click WaterBottle", "click PencilCase");
        WinAndLeave();
        // Winning removes the bag from the kid and moves task 2 to 2013.
        Assert.False(Host.SceneUIRoot.Find("MissionRoot1/PeopleCenter/JPKid45/JPKidBag").gameObject.activeSelf);
        Assert.Equal(2013, Story.taskDic[2]);
    }

    [Fact]
    public void BackPackCountsTheOrderLeftWhenAnItemIsTakenOut()
    {
        OpenLittleGame(7);
        // After these clicks the grid holds Textbooks, Lunchbox, ToyCar, WaterBottle, PencilCase;
        // Lunchbox was taken out and put back behind Textbooks.
        Play("click Lunchbox", "click Textbooks", "click Lunchbox", "click Lunchbox", "click ToyCar", "click WaterBottle", "click PencilCase");
        Play("wait 2.1");
        Assert.False(UI.IsPanelOpen(PanelName.LittleGameResultPanel));
        // Taking ToyCar out must close the gap, and the game must then judge the four left in grid
        // order and win.
        Play("click ToyCar");
        Assert.Equal("Textbooks Lunchbox WaterBottle PencilCase",
            string.Join(" ", T("ButtonGrid").Cast<Transform>().Select(t => t.name)));
        WaitFor(() => UI.IsPanelOpen(PanelName.LittleGameResultPanel));
        Assert.True(Find<LittleGameCtrlBase>().Finished);
    }

    [Fact]
    public void OneStrokeTimesOutWithoutRetryThenOpensTheGarage()
    {
        City();
        // Task 2 at 2016 makes the pattern lock available.
        Story.UpdateTask(2, 2016);
        Accept(8, "pattern lock");
        // After 121 s the game is lost, offers no retry, and leaves task 2 unchanged.
        Play("wait 121");
        var lost = Play("show");
        Assert.Contains("TextLose", lost);
        Assert.DoesNotContain("BtnAgain", lost);
        Play("click BtnCancle", "wait 0.1");
        Assert.Equal(2016, Story.taskDic[2]);

        Accept(8, "pattern lock");
        // Back needs a confirmation with BtnSure before the game panel closes.
        Play("click LittleGamePanel/BtnBack", "click BtnSure", "wait 0.1");
        Assert.False(UI.IsPanelOpen(PanelName.LittleGamePanel));
        Accept(8, "pattern lock");
        // These are the cells of the winning stroke in order, from R3C3 to R0C6.
        var path = "R3C3 R3C2 R2C2 R2C3 R1C3 R1C4 R0C4 R0C3 R0C2 R1C2 R1C1 R0C1 R0C0 R1C0 R2C0 R3C0 R4C0 R5C0 R5C1 R4C1 R4C2 "
            + "R4C3 R5C3 R5C4 R5C5 R5C6 R4C6 R3C6 R3C5 R4C5 R4C4 R3C4 R2C4 R2C5 R1C5 R1C6 R0C6";
        // R5C5 is not next to R3C3, so pressing it does not join the stroke and it gets no Image
        // child.
        Play("down R3C3", "down R5C5");
        Assert.Null(Host.FindPath("R5C5/Image"));
        // The first cell is already down and is skipped.
        foreach (var cell in path.Split(' ').Skip(1))
            Play("down " + cell);
        // Releasing on the last cell ends the stroke, and the game judges it.
        Play("up R0C6");
        WinAndLeave();
        Assert.False(Host.SceneUIRoot.Find("MissionRoot1/BuildingBottom/RobberBuild/Garage/Door").gameObject.activeSelf);
        Assert.Equal(2017, Story.taskDic[2]);
    }

    [Fact]
    public void RobotWiresTurnedBackHealTheRobot()
    {
        City();
        Play("click RobotKid84", "wait 1.1");
        Accept(10, "The robot's wires are mixed up");
        // Each press waits 1.05 s, which lets the block's turn settle before the next button.
        foreach (var button in SolveWires())
            Play("click " + button, "wait 1.05");
        WinAndLeave();
        // The healed robot shows the heart image and drops the broken head; task 8 reaches 803,
        // and 2.6 s later the robot plays its dance state and the task is finished.
        Assert.True(Host.FindPath("Robot/Body/Body/heart/heartimg") != null);
        Assert.Null(Host.FindPath("Robot/Body/Body/brokenhead"));
        Assert.Equal(803, Story.taskDic[8]);
        Play("wait 2.6");
        Assert.True(Find<RobotCtrl>().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("dance"));
        Assert.True(Story.finishTaskDic.ContainsKey(8));
    }

    /// <summary>The shortest presses of ButtonR1..R4 that bring the wires to either target.</summary>
    List<string> SolveWires()
    {
        // Each button turns one 2x2 block of the 3x3 grid; for example ButtonR1 takes tiles 0, 1,
        // 3 and 4, and ButtonR4 takes 4, 5, 7 and 8.
        int[] blocks = { 0, 1, 3, 4, 1, 2, 4, 5, 3, 4, 6, 7, 4, 5, 7, 8 };
        // This counts clockwise quarter turns from the z angle: 0 gives 0, 270 gives (360 - 270) /
        // 90 = 1, and 90 gives 3.
        static int Quarter(Transform t) => (360 - Mathf.RoundToInt(t.localEulerAngles.z)) / 90 % 4;
        static int Type(Transform t) => (int)t.GetComponent<RobotLineGameItem>().type;
        var group = T("Group");
        // A tile's state is its wire type times 4 plus its quarter, so one int holds both.
        var start = Enumerable.Range(0, 9).Select(i => Type(group.GetChild(i)) * 4 + Quarter(group.GetChild(i))).ToArray();
        // Each target is a list of slot index and expected state pairs, taken from one of the two
        // result groups.
        var targets = new[] { "ResultGroup", "ResultGroupTwo" }.Select(n => T(n).GetComponentsInChildren<RobotLineGameItem>()
            .Select(r => (r.nowIndex, kind: (int)r.type * 4 + Quarter(r.transform))).ToArray()).ToList();
        // A target matches when every slot has the right type and the right turn, compared modulo
        // 2 for straight Line tiles, since half a turn leaves them looking the same, and modulo 4
        // for the rest.
        bool Done(int[] s) => targets.Any(t => t.All(c => s[c.nowIndex] / 4 == c.kind / 4
            && (s[c.nowIndex] - c.kind) % (c.kind / 4 == (int)RobotLineGameCtrl.LineType.Line ? 2 : 4) == 0));
        // This maps each state reached to the state it came from and the button pressed; the start
        // has no previous state.
        var from = new Dictionary<string, (string prev, int button)> { [string.Join(",", start)] = (null, -1) };
        var queue = new Queue<int[]>(new[] { start });
        while (queue.Count > 0)
        {
            var s = queue.Dequeue();
            var key = string.Join(",", s);
            // The search is breadth-first, so the first matching state it reaches needs the fewest
            // presses.
            if (Done(s))
            {
                var presses = new List<string>();
                // This walks back from the found state to the start, putting each button in front
                // of the list.
                for (; from[key].prev != null; key = from[key].prev)
                    presses.Insert(0, "ButtonR" + (from[key].button + 1));
                return presses;
            }
            for (int b = 0; b < 4; b++)
            {
                var n = (int[])s.Clone();
                int[] c = { blocks[b * 4], blocks[b * 4 + 1], blocks[b * 4 + 2], blocks[b * 4 + 3] };
                int Turn(int v) => v / 4 * 4 + (v % 4 + 1) % 4;
                // The block's tiles move clockwise, bottom-left to top-left, top-left to
                // top-right, top-right to bottom-right and bottom-right to bottom-left, and each
                // also turns a quarter; Turn(7), for example, keeps type 1 and wraps quarter 3 to
                // 0, giving 4.
                n[c[0]] = Turn(s[c[2]]); n[c[1]] = Turn(s[c[0]]); n[c[3]] = Turn(s[c[1]]); n[c[2]] = Turn(s[c[3]]);
                var nk = string.Join(",", n);
                // States already reached are not queued again.
                if (from.TryAdd(nk, (key, b)))
                    queue.Enqueue(n);
            }
        }
        // The queue only runs empty if neither target can be reached.
        throw new InvalidOperationException("no way to the targets");
    }

    [Fact]
    public void GradesFollowTheTimeUsed()
    {
        OpenLittleGame(2);
        var game = Find<LittleGameCtrlBase>();
        var timer = Find<CountDownTime>();
        int Grade(float time)
        {
            // Both timer fields are set, so either counting direction reads the same time.
            timer.timeIncrease = timer.timeRemaining = time;
            game.FinishedGame(true);
            return game.mGrade;
        }
        // Counting up (game 2: best within 90 s, second within 180 s): fewer seconds grade higher.
        Assert.Equal(3, Grade(90.9f));
        // 90.9 s is shown as 90s and still grades best, so the fraction is dropped; 91 falls to
        // second, 180.5 stays second and 181 is the lowest.
        Assert.Contains("TextGrade \"90s\"", Play("show"));
        Assert.Equal(2, Grade(91));
        Assert.Equal(2, Grade(180.5f));
        Assert.Equal(1, Grade(181));
        // A loss grades 0 and shows the lose text.
        game.FinishedGame(false);
        Assert.Equal(0, game.mGrade);
        Assert.Contains("TextLose", Play("show"));

        // Counting down with game 3's times (60 s; best from 30 s used, second from 15 s): the
        // seconds used are allTime minus the time left, and more of them grade higher.
        var rows = MSingleton<MissionManager>.Ins.mLittleGameData.param;
        var (up, down) = (rows.Find(r => r.id == 2), rows.Find(r => r.id == 3));
        (up.allTime, up.timeBest, up.timeSecond) = (down.allTime, down.timeBest, down.timeSecond);
        // With 60 s in all, 30 s left means 30 used, which is best; 30.5 left is 29.5 used, which
        // is second; 45 left is 15 used, still second; 45.5 left is 14.5 used, which is the
        // lowest.
        Assert.Equal(3, Grade(30));
        Assert.Contains("TextGrade \"30s\"", Play("show"));
        Assert.Equal(2, Grade(30.5f));
        Assert.Equal(2, Grade(45));
        Assert.Equal(1, Grade(45.5f));
    }
}
