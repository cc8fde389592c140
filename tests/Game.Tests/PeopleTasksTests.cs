/*
 * Plays the people's tasks in the city scene: it clicks characters and props, advances time with
 * waits, and checks where characters stand against named path nodes, what their bubbles say, the
 * story task steps and the happiness value. Node and Happiness are shared helpers for those
 * checks. Flags and SortFlags drive the flag game by clicking flags until every row matches a
 * colour order. Some tests call the flag and tune controllers directly, through CheckWin, AddNote
 * and CheckNextNoteRight, so that their rules are tested apart from the clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue: city scene objects part 2, the people's tasks (5, 9, 11, 12, 14, 16, the get-together groups).</summary>
public class PeopleTasksTests : GameTest
{
    /// <summary>
    /// Node is the world position of a named scene node, compared exactly with the positions Pos
    /// reports.
    /// </summary>
    static Vector3 Node(string name) => Scenes.FindNode(name).position;
    /// <summary>
    /// Happiness is TaskDataManaer's nowGrad, which the tests check after tasks finish.
    /// </summary>
    static int Happiness => MSingleton<TaskDataManaer>.Ins.nowGrad;

    [Fact]
    public void TheCashMachineFeedsTheBankerAndStartsAFightAmongTheOthers()
    {
        City();
        // The runners count for the machine that sent them, whichever machine comes first.
        Host.FindPath("CashMachineBank").transform.SetAsFirstSibling();
        Play("click CashMachine", "wait 2.1");
        // 2.1 s after the click, AI 43's Child has x scale -1, so its sprite is mirrored.
        Assert.Equal(-1, Scenes.aiDic[43].transform.Find("Child").localScale.x);
        Play("wait 2");
        // The fight effect is placed at the CashMachine1 node, plays fightVoice, and hides AI 62.
        var fight = Host.FindPath("PeopleMostTop/FightEffect");
        Assert.NotNull(fight);
        Assert.Equal(Node("CashMachine1"), fight.transform.position);
        Assert.Contains("fightVoice", Play("show audio"));
        Assert.False(Scenes.aiDic[62].activeSelf);
        Play("wait 4");
        // Four seconds later the runners stand at their own CashRush nodes, and task 9 has not
        // started.
        Assert.Equal(Node("CashRush43"), Pos(43));
        Assert.Equal(Node("CashRush94"), Pos(94));
        Assert.False(Story.taskDic.ContainsKey(9));

        // The bank machine starts task 9 at 902, and the banker, AI 23, stays where it is while it
        // speaks.
        Play("click CashMachineBank", "wait 0.5");
        var banker = Pos(23);
        Play("wait 0.6");
        Assert.Equal(902, Story.taskDic[9]);
        Assert.Equal(banker, Pos(23));
        Assert.Contains("Text \"Huh? The machine is spitting out money!\"", Play("show PeopleMostTop"));
        Play("wait 4.5");
        // Task 9 finishes 4.5 s later with happiness at 2, and a second after that the banker
        // walks on.
        Assert.True(Story.finishTaskDic.ContainsKey(9));
        Assert.Equal(2, Happiness);
        Play("wait 1");
        Assert.NotEqual(banker, Pos(23));
        // Clicking the first machine again brings AI 62 back, and it runs to CashRush62.
        Play("click CashMachine", "wait 4");
        Assert.True(Scenes.aiDic[62].activeSelf);
        Assert.Equal(Node("CashRush62"), Pos(62));
    }

    [Fact]
    public void TheBeggarGetsTheHotDogWhileTheBossFetchesTheCoconut()
    {
        City();
        // Clicking the hot dog makes its stall line appear after 2.1 s.
        Play("click regou", "wait 2.1");
        Assert.Contains("Text \"Whoops! My hot dog!\"", Play("show PeopleMostTop"));
        Play("wait 1.5");
        // AI 82 goes to StreetStall11, is back at StreetStall1 4 s later, and the hot dog is still
        // there.
        Assert.Equal(Node("StreetStall11"), Pos(82));
        Play("wait 4");
        Assert.Equal(Node("StreetStall1"), Pos(82));
        Assert.True(Host.FindPath("regou") != null);

        // If the coconut tree is clicked first, the hot dog sends AI 82 to StreetStall5 instead,
        // the hot dog is removed, and task 12 finishes.
        Play("click CoconutTree", "wait 2", "click regou", "wait 3");
        Assert.Equal(Node("StreetStall5"), Pos(82));
        Assert.Null(Host.FindPath("regou"));
        Assert.True(Story.finishTaskDic.ContainsKey(12));
        Play("wait 2");
        // AI 80 then reaches StreetStall7, and happiness is at 3.
        Assert.Equal(Node("StreetStall7"), Pos(80));
        Assert.Equal(3, Happiness);
        Play("wait 6");
        // After 6 s more, AI 82 is back at StreetStall1 with bossPickCoconut cleared.
        Assert.Equal(Node("StreetStall1"), Pos(82));
        Assert.False(Host.FindPath("StreetStallHotDog").GetComponent<HotDogStallControl>().bossPickCoconut);
    }

    [Fact]
    public void HideAndSeekStartsAfterTalkingToTheFourAndEndsWhenTheThreeAreFound()
    {
        City();
        // Three of the four kids are talked to first; task 16 must not start until the fourth.
        foreach (var kid in new[] { "Chaofan40", "SchoolKid99", "SchoolKid100" })
            Play("click " + kid);
        Assert.False(Story.taskDic.ContainsKey(16));
        Play("click SchoolKid103");
        Assert.Equal(500, Story.taskDic[16]);
        Play("wait 2.1");
        Assert.Contains("TextMsgL \"I'll count to ten. Everybody hide!\"", Play("show"));
        // The three dialog clicks bring task 16 to 503.
        Play("click BtnBgL", "click BtnBgR", "click BtnBgL", "wait 0.5");
        Assert.Equal(503, Story.taskDic[16]);
        int seeks = 0;
        // This listener counts each SendAIReciprocat dispatch.
        System.Action<int, string, int> seek = (ai, nodes, next) => seeks++;
        EventDispatcher.Add(Events.SceneStoryEvent.SendAIReciprocat, seek);
        // The school icon opens a loading panel, and after 1.1 s task 16 is at 509.
        Play("click TaskIconSchool");
        Assert.True(MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.LoadingPanel));
        Play("wait 1.1");
        Assert.Equal(509, Story.taskDic[16]);
        // Closing the transition plays the seeker's step once.
        Assert.Equal(1, seeks);
        // AI 99 is hidden at SchoolHideA, and AI 40 moves at speed 80.
        Assert.Equal(Node("SchoolHideA"), Pos(99));
        Assert.Equal(80, Scenes.aiDic[40].GetComponent<AIPathControl>().speed);

        var school = Scenes.bBottom.transform.Find("School").GetComponent<SchoolGameControl>();
        Play("click SchoolTopDoor");
        // Clicking the top door removes the door's Child object.
        Assert.False(Host.FindPath("SchoolTopDoor/Child") != null);
        // The keys are canFindState values, each mapped to the prop that must be clicked while
        // that state holds.
        var props = new Dictionary<int, string> { [1] = "SchoolLajitongRed", [3] = "SchoolGameCaoQiu" };
        WaitFor(() =>
        {
            // Each prop is clicked only when the school reaches its state and is then removed, and
            // the wait ends once both props have been clicked.
            if (props.TryGetValue(school.canFindState, out var prop))
            {
                Play("click " + prop);
                props.Remove(school.canFindState);
            }
            return props.Count == 0;
        });
        // Once both are found, task 16 moves to 510 with AI 100 at KidSchoolGameB; 3 s later the
        // task is finished with AI 103 and AI 40 at nodes C and D.
        WaitFor(() => Story.taskDic[16] == 510);
        Assert.Equal(Node("KidSchoolGameB"), Pos(100));
        Play("wait 3");
        Assert.True(Story.finishTaskDic.ContainsKey(16));
        Assert.Equal(Node("KidSchoolGameC"), Pos(103));
        Assert.Equal(Node("KidSchoolGameD"), Pos(40));
    }

    [Fact]
    public void TheBirdsLearnTheTuneTheBirdLadySings()
    {
        City();
        // The bird lady's bubble gives the tune, and her Music animator idles.
        Assert.Contains("Listen: re, mi, do, re, mi, do, re, mi, do, re, do.", Play("click BirdLady111", "show PeopleMostTop"));
        Assert.True(Host.FindPath("BirdLady111/Music").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Music_idle"));
        // The tune starts re, mi, so Re then Do is wrong, and task 14 is left at 1111 with the
        // start-again line.
        Play("click BirdRe", "wait 0.5", "click BirdDo", "wait 0.5");
        Assert.Equal(1111, Story.taskDic[14]);
        Assert.Contains("Text \"Oops, that's not our song. Start again!\"", Play("show PeopleMostTop"));
        Play("wait 1");
        // The whole tune played in order takes task 14 to 1113 and finishes it, with happiness at
        // 3.
        foreach (var note in "Re Mi Do Re Mi Do Re Mi Do Re Do".Split(' '))
            Play("click Bird" + note, "wait 0.5");
        Assert.Equal(1113, Story.taskDic[14]);
        Assert.True(Story.finishTaskDic.ContainsKey(14));
        Assert.Contains("Text \"They remember it! Thank you!\"", Play("show PeopleMostTop"));
        Assert.Equal(3, Happiness);
    }

    [Fact]
    public void ABirdHiddenWhileItOpensOpensAgainOnItsNextClick()
    {
        City();
        // Do is wrong after Re, and 1.5 s later BirdRe is back in its idle state.
        Play("click BirdRe", "wait 0.2", "click BirdDo", "wait 1.5");
        Assert.True(State(T("BirdRe"), "MusicBird_idle"));
        // The next click on BirdRe plays its open state again, and the tune string holds only that
        // note, "2", the digit for re.
        Play("click BirdRe", "wait 0.1");
        Assert.True(State(T("BirdRe"), "MusicBird_open"));
        Assert.Equal("2", Scenes.aiDic[111].GetComponent<ThreeBirdMusicGameControl>().nowMovementStr);
    }

    /// <summary>
    /// The flag game sits under the scene's bTop, as SceneFlagGame.
    /// </summary>
    static SceneFlagGameCtrl Flags => Scenes.bTop.transform.Find("SceneFlagGame").GetComponent<SceneFlagGameCtrl>();

    /// <summary>Clicks flags (each swaps with its left neighbour) until every row reads the order.</summary>
    void SortFlags(params SceneFlagGameCtrl.FlagColor[] order)
    {
        // A row of three has at most three misplaced pairs, so 20 clicks are more than any deal
        // needs; running out fails the test.
        for (int guard = 0; guard < 20; guard++)
        {
            SceneFlagGameItem wrong = null;
            // This finds the first flag, row by row, whose colour comes earlier in the order than
            // its left neighbour's.
            foreach (var row in Flags.flagsDic.Values)
                for (int i = 1; i < 3 && wrong == null; i++)
                    if (Array.IndexOf(order, row[i].color) < Array.IndexOf(order, row[i - 1].color))
                        wrong = row[i];
            if (wrong == null)
                return;
            // The 0.8 s wait lets the swap settle before the rows are checked again.
            Play("click " + wrong.name, "wait 0.8");
        }
        Assert.Fail("flags not sorted");
    }

    [Fact]
    public void TheFlagKidFinishesWhenEveryRowIsBlueYellowRed()
    {
        City();
        // Task 5 is already at 201 when the city loads.
        Assert.Equal(201, Story.taskDic[5]);
        Assert.Contains("Every row should go blue, yellow, red.", Play("click FlagKid79", "show PeopleMostTop"));
        Play("wait 3.1");
        SortFlags(SceneFlagGameCtrl.FlagColor.blue, SceneFlagGameCtrl.FlagColor.yellow, SceneFlagGameCtrl.FlagColor.red);
        // Sorting all rows brings task 5 to 203, but it only finishes after the kid is clicked
        // again.
        Assert.Equal(203, Story.taskDic[5]);
        Assert.Contains("Text \"Blue, yellow, red! Just like our school colours!\"", Play("show PeopleMostTop"));
        Assert.False(Story.finishTaskDic.ContainsKey(5));
        Play("wait 3.1", "click FlagKid79", "wait 2");
        Assert.True(Story.finishTaskDic.ContainsKey(5));
        Assert.Equal(3, Happiness);
        // After a restart and reloading level 1, Flag3Blue sits in the left slot at x -50, and the
        // kid says the parade can start.
        Restart();
        Play("click BtnLv", "click BtnLv1", "wait 2");
        Assert.Equal(-50, ((RectTransform)Host.FindPath("Flag3Blue").transform).anchoredPosition.x);
        Assert.Contains("The parade can start now!", Play("click FlagKid79", "show PeopleMostTop"));
    }

    [Fact]
    public void FlagsDealtAgainFromRowsInOneOrderKeepEverySign()
    {
        // With this seed the first deal puts every row in the same order, so the signs are dealt again.
        Seed = 25;
        City();
        foreach (var row in Flags.flagsDic.Values)
        {
            // Every row's list order matches its slots: nowIndex 0 to 2 at x -50, 0 and 50.
            Assert.Equal(new[] { 0, 1, 2 }, row.Select(f => f.nowIndex));
            Assert.Equal(new[] { -50f, 0, 50 }, row.Select(f => f.rectTrans.anchoredPosition.x));
        }
        SortFlags(SceneFlagGameCtrl.FlagColor.blue, SceneFlagGameCtrl.FlagColor.yellow, SceneFlagGameCtrl.FlagColor.red);
        Assert.Equal(203, Story.taskDic[5]);
    }

    [Fact]
    public void FlagRulesUnsolvedConsistentAndSolved()
    {
        City();
        var ctrl = Flags;
        var kid = Scenes.aiDic[79].GetComponent<AIStoryControl>();
        // Arrange reorders a row's list and sets each flag's nowIndex, without moving any flag on
        // screen.
        void Arrange(int row, params SceneFlagGameCtrl.FlagColor[] colors)
        {
            var items = new List<SceneFlagGameItem>(ctrl.flagsDic[row]);
            for (int i = 0; i < 3; i++)
            {
                var item = items.Find(x => x.color == colors[i]);
                item.nowIndex = i;
                ctrl.flagsDic[row][i] = item;
            }
        }
        var r = SceneFlagGameCtrl.FlagColor.red;
        var y = SceneFlagGameCtrl.FlagColor.yellow;
        var b = SceneFlagGameCtrl.FlagColor.blue;

        // All rows in one order but the wrong one do not win: the kid's step is 202, task 5 stays
        // at 201, and the kid gives the blue, yellow, red hint.
        for (int g = 0; g < 3; g++) Arrange(g, r, y, b);
        Assert.False(ctrl.CheckWin());
        Assert.Equal(202, kid.curStep);
        Assert.Equal(201, Story.taskDic[5]);
        Assert.Contains("it has to be blue, yellow, red!", Play("click FlagKid79", "show PeopleMostTop"));

        // Once the rows differ, the kid's step goes back to 201.
        Arrange(1, y, r, b);
        Assert.False(ctrl.CheckWin());
        Assert.Equal(201, kid.curStep);

        // All rows blue, yellow, red win, move task 5 to 203 and turn clicking off, but the task
        // is not finished yet.
        for (int g = 0; g < 3; g++) Arrange(g, b, y, r);
        Assert.True(ctrl.CheckWin());
        Assert.Equal(203, Story.taskDic[5]);
        Assert.False(ctrl.canClick);
        Assert.False(Story.finishTaskDic.ContainsKey(5));
    }

    [Fact]
    public void TuneCheckJudgesEachNoteAgainstTheTune()
    {
        City();
        var game = Scenes.aiDic[111].GetComponent<ThreeBirdMusicGameControl>();
        Assert.Equal("23123123121", game.finalMovementStr);
        // Digits stand for notes, re 2, mi 3 and do 1, so the tune must open with 2.
        Assert.True(game.CheckNextNoteRight('2'));
        Assert.False(game.CheckNextNoteRight('1'));
        // A wrong note is kept in the string and sets task 14 to 1112; the next note clears the
        // string and puts the task back to 1111.
        game.AddNote('1');
        Assert.Equal(1112, Story.taskDic[14]);
        Assert.Equal("1", game.nowMovementStr);
        game.AddNote('2');
        Assert.Equal(1111, Story.taskDic[14]);
        Assert.Equal("", game.nowMovementStr);
        // Ten correct notes leave the game unfinished; only the eleventh, 1, finishes it and sets
        // 1113.
        foreach (char note in "2312312312")
            game.AddNote(note);
        Assert.False(game.finished);
        Assert.True(game.CheckNextNoteRight('1'));
        Assert.False(game.CheckNextNoteRight('3'));
        game.AddNote('1');
        Assert.True(game.finished);
        Assert.Equal(1113, Story.taskDic[14]);
    }

    [Fact]
    public void GetTogetherGroupsWaitForEachOtherThenWalkOn()
    {
        City();
        // At holds only when every listed AI stands exactly on the node.
        bool At(string node, params int[] ids) => Array.TrueForAll(ids, id => Pos(id) == Node(node));
        // AI 12 and AI 21 meet at TogA and stand still, with speed 0.
        WaitFor(() => At("TogA", 12, 21));
        Assert.Equal(0, Scenes.aiDic[12].GetComponent<AIPathControl>().speed);
        // They stay together for 9.5 s; within the next second AI 21 leaves while AI 12 waits, and
        // AI 12 is gone 2 s later.
        Play("wait 9.5");
        Assert.True(At("TogA", 12, 21));
        Play("wait 1");
        Assert.True(At("TogA", 12));
        Assert.False(At("TogA", 21));
        Play("wait 2");
        Assert.False(At("TogA", 12));

        // The TogC three leave one at a time, AI 61 about 3.2 s after they meet, then AI 60 and AI
        // 59 at 2 s intervals.
        WaitFor(() => At("TogC", 59, 60, 61));
        Play("wait 2.7");
        Assert.True(At("TogC", 59, 60, 61));
        Play("wait 0.5");
        Assert.False(At("TogC", 61));
        Assert.True(At("TogC", 59, 60));
        Play("wait 2");
        Assert.False(At("TogC", 60));
        Assert.True(At("TogC", 59));
        Play("wait 2");
        Assert.False(At("TogC", 59));
    }

    [Fact]
    public void TheBigSisterMendsTheBunny()
    {
        City();
        // Clicking the little sister sets task 11 to 1201, and her line shows 2.1 s later.
        Play("click LittleSister11", "wait 1.1");
        Assert.Equal(1201, Story.taskDic[11]);
        Play("wait 2.1");
        Assert.Contains("Text \"Crying again? What happened this time?\"", Play("show PeopleMostTop"));
        Play("click BigSister10", "wait 1.1");
        Assert.Contains("TextMsgL \"Don't cry. Needle, thread... and one new button eye.\"", Play("show"));
        // Two dialog clicks finish the mending; task 11 is finished 5 s later, with happiness at
        // 5.
        Play("click BtnBgL", "click BtnBgR", "wait 0.1");
        Assert.Contains("Text \"Bunny can see again!\"", Play("show PeopleMostTop"));
        Play("wait 5");
        Assert.True(Story.finishTaskDic.ContainsKey(11));
        Assert.Equal(5, Happiness);
    }
}
