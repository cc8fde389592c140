/*
 * Drives the city mission through the HUD the player sees and checks what it shows and saves. It
 * covers a triggered task's card, button and details; happiness with its rate-us box, stars and
 * settlement; the records panel; restarting a mission; and the PlayerPrefs keys kept by
 * TaskDataManaer. Most tests call City() for a save past the tutorial, some with preset prefs.
 * They then send clicks, waits and show commands through Play and match the printed text, or read
 * the managers' state directly. AddHappiness, FinishTheFriends and Panel are the steps shared
 * between tests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue: the mission HUD, task details, records, the score and saved progress.</summary>
public class HudTests : GameTest
{
    static TaskDataManaer Data => MSingleton<TaskDataManaer>.Ins;

    /// <summary>The game's own event for happiness won at a character (a star flies from it).</summary>
    void AddHappiness(int add)
    {
        // Character 24's object is passed as the source of the gain. The two-second wait lets the
        // game run so the new value shows before the next show.
        EventDispatcher.Trigger<int, GameObject>(Events.GameEvent.AddHappinessValueWithObj, add, Scenes.aiDic[24]);
        Play("wait 2");
    }

    /// <summary>Task 13 from the first click to its finish: the friends make up.</summary>
    void FinishTheFriends()
    {
        // Clicking Friend24 triggers task 13, and the waits let the story move on before Friend15
        // is clicked.
        Play("click Friend24", "wait 7", "click Friend15", "wait 1.1");
        // The four clicks alternate the left and right dialog buttons through the dialog, and the
        // last wait lets the task finish.
        Play("click BtnBgL", "click BtnBgR", "click BtnBgL", "click BtnBgR", "wait 8");
    }

    /// <summary>A component of the panel, open or not.</summary>
    T Panel<T>(PanelName name) where T : Component
    {
        // Every layer under UIRoot is searched by the panel's enum name, so a panel that is cached
        // but closed is found too. Null is returned when no layer holds it.
        foreach (Transform layer in Host.UIRoot)
            if (layer.Find(name.ToString()) is Transform panel)
                return panel.GetComponent<T>();
        return null;
    }

    [Fact]
    public void ATriggeredTaskGetsAButtonDetailsAndItsStar()
    {
        City();
        // The first click on Friend24 triggers task 13, and its card names and marks it as a side
        // task.
        var card = Play("click Friend24", "wait 1.5", "show");
        Assert.Contains("ImageBranchIcon [taskicon_13]", card);
        Assert.Contains("TextBranchInfo \"Three Old Friends\"", card);
        Assert.Contains("Title \"Side Task\"", card);
        // After the card, the task gets a button in the mission group, marked new.
        var group = Play("wait 4", "show MissionMainPanel/Group");
        Assert.Contains("13 [btn_task_branch]", group);
        Assert.Contains("newImage [new]", group);

        var detail = Play("click 13", "show");
        Assert.Contains("TextTitle \"Three Old Friends\"", detail);
        Assert.Contains("TextTip \"The three friends at the cafe aren't talking to each other. Find out why.\"", detail);
        Assert.Contains("IconBg [taskbg_branch]", detail);
        Assert.Contains("ImageIcon [taskicon_13]", detail);
        Assert.Contains("TextReward \"5\"", detail);
        Assert.Contains("TextRewardName \"Reward\"", detail);
        Play("click BtnClose");
        Assert.False(UI.IsPanelOpen(PanelName.TaskDetailPanel));
        // Opening the details once clears the new mark.
        Assert.DoesNotContain("newImage", Play("show MissionMainPanel/Group"));

        // The story's dialog ends with a new tip, which marks the button new again.
        Play("wait 2", "click Friend15", "wait 1.1", "click BtnBgL", "click BtnBgR", "click BtnBgL", "click BtnBgR");
        Assert.Contains("newImage [new]", Play("show MissionMainPanel/Group"));
        // The tip now holds the line the dialog added.
        Assert.Contains("TextTip \"You burned a cake for me?", Play("click 13", "show"));
        Play("click BtnOk");
        Assert.False(UI.IsPanelOpen(PanelName.TaskDetailPanel));

        // Waiting lets task 13 finish and pay its reward of 5. The slider shows 5/100 = 0.05, and
        // the task's button is gone.
        var hud = Play("wait 8", "show");
        Assert.Contains("Text_happiness \"5\"", hud);
        Assert.Contains("SliderProgress slider=0.05", hud);
        Assert.DoesNotContain("13 [btn_task_branch]", hud);
        Assert.Equal(5, PlayerPrefs.GetInt("Player_task_grad1"));

        // A type 3 task has no button: its trigger shows no card and leaves the map free.
        EventDispatcher.Trigger<int>(Events.GameEvent.TriggerTask, 5);
        // The camera stays pannable because no card took over the screen.
        Assert.Contains("pan=on", Play("wait 4", "show camera"));
    }

    [Fact]
    public void HappinessOpensRateUsShowsNextLightsStarsAndSettles()
    {
        City(("Player_task_grad1", 25));
        Assert.Contains("Text_happiness \"25\"", Play("show"));
        // 25 + 5 = 30 reaches the rate-us threshold, so the box opens and Next stays hidden.
        AddHappiness(5);
        var rate = Play("show");
        Assert.Contains("Text_happiness \"30\"", rate);
        Assert.Contains("TextTitle \"Rate Us\"", rate);
        Assert.DoesNotContain("BtnNext", rate);
        Assert.Contains("OpenURL market://details?id=com.valviria.game.ghostpol", Play("click BtnSure"));
        Assert.False(UI.IsPanelOpen(PanelName.RateUsPanel));
        // The answer is saved, so the box does not open again.
        Assert.Equal(1, PlayerPrefs.GetInt("Player_hasRateUse"));

        // 30 + 30 = 60 shows Next and lights the first star. The rate-us box stays shut because it
        // was already answered, and the LockPanel held during the dialog closes when the dialog
        // ends.
        AddHappiness(30);
        var next = Play("show");
        Assert.Contains("BtnNext [btn_next]", next);
        Assert.Contains("Toggle_star1 toggle=on", next);
        Assert.Contains("Toggle_star2 toggle=off", next);
        Assert.False(UI.IsPanelOpen(PanelName.RateUsPanel));
        Assert.True(UI.IsPanelOpen(PanelName.LockPanel));
        CloseDialog();
        Assert.False(UI.IsPanelOpen(PanelName.LockPanel));

        // 80 lights the second star.
        AddHappiness(20);
        Assert.Contains("Toggle_star2 toggle=on", Play("show"));
        // 100 lights the third star and opens the settlement at 100/100, whose animator plays
        // state C.
        AddHappiness(20);
        var end = Play("show");
        Assert.Contains("Toggle_star3 toggle=on", end);
        Assert.Contains("TextValue \"100/100\"", end);
        Assert.True(Panel<Animator>(PanelName.SettlementPanel).GetCurrentAnimatorStateInfo(0).IsName("C"));
    }

    [Fact]
    public void TheSettlementSavesTheScoreAndQuitsToTheMissions()
    {
        // The rate-us answer is preset, so nothing opens before Next.
        City(("Player_task_grad1", 72), ("Player_hasRateUse", 1));
        var s = Play("click BtnNext", "show");
        Assert.Contains("TextValue \"72/100\"", s);
        Assert.Contains("TextMainName \"The City\"", s);
        // 72 falls in the 60 to 79 band, whose state is A.
        Assert.True(Panel<Animator>(PanelName.SettlementPanel).GetCurrentAnimatorStateInfo(0).IsName("A"));
        // Opening the settlement already saved the best score and the level played.
        Assert.Equal(72, PlayerPrefs.GetInt("Player_maxGetInOne"));
        Assert.Equal(1, PlayerPrefs.GetInt("Player_maxPlayedLv"));
        Play("click BtnCancle");
        Assert.False(UI.IsPanelOpen(PanelName.SettlementPanel));
        Assert.True(UI.IsTop(PanelName.MissionMainPanel));

        // Confirming quits the mission. The list shows the saved 72/100, NowMissionID goes back to
        // -1, and the scene's UI root is emptied.
        var missions = Play("click BtnNext", "click BtnSure", "wait 0.1", "show");
        Assert.Contains("TextNoUnlock1 \"72/100\"", missions);
        Assert.True(UI.IsTop(PanelName.MissionChoosePanel));
        Assert.Equal(-1, MSingleton<MissionManager>.Ins.NowMissionID);
        Assert.Equal(0, Host.SceneUIRoot.childCount);
    }

    [Fact]
    public void TheMissionListShowsTheGradeAndRestartsFresh()
    {
        // The preset save holds step 1302 for task 13, task 13 as triggered and new, and a grade
        // of 85.
        PlayerPrefs.SetString("Player_task_base1", "{\"13\":1302}");
        PlayerPrefs.SetString("Player_task_triggedd1", "[{\"taskID\":13,\"isNew\":true}]");
        PlayerPrefs.SetInt("Player_task_grad1", 85);
        City();
        // The button comes back from the saved triggered list.
        Assert.Contains("13 [btn_task_branch]", Play("show"));
        var list = Play("click BtnSetting", "click BtnQuit", "click BtnSure", "click BtnLv", "show");
        Assert.Contains("TextNoUnlock1 \"85/100\"", list);
        var stars = System.Array.ConvertAll(new[] { "ImageStar1", "ImageStar2", "ImageStar3" }, n => GameObject.Find(n).GetComponent<Image>());
        // A lit star is white with no material, and an unlit one uses GrayMat. 85 lights two
        // stars, matching the 60 and 80 thresholds seen in the happiness test, and leaves the
        // third star gray below 100.
        Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(stars, i => i.color == Color.white && i.material == null));
        Assert.Equal("GrayMat", stars[2].material.name);

        Assert.Contains("TextTip \"Restarting will erase all progress in this mission. Start over?\"", Play("click BtnLv1ReStart", "show"));
        // Confirming the restart starts the mission from zero and deletes its saved keys.
        var fresh = Play("click BtnSure", "wait 2", "show");
        Assert.Contains("Text_happiness \"0\"", fresh);
        Assert.DoesNotContain("13 [btn_task_branch]", fresh);
        Assert.False(Story.taskDic.ContainsKey(13));
        Assert.False(PlayerPrefs.HasKey("Player_task_grad1"));
        Assert.False(PlayerPrefs.HasKey("Player_task_base1"));
    }

    [Fact]
    public void RecordsListEveryLineHeardAndShowTheSpeaker()
    {
        City();
        Assert.Contains("TextNone \"No records yet. Tap the people in the city to hear what they think.\"", Play("click BtnData", "show"));
        Play("click BtnMask");
        // Hearing the old lady and the jogger adds two records, which the tip counts as new.
        Play("click OldLady4", "wait 1.1", "click Jogger21", "wait 3.1", "click Jogger21");
        Assert.Contains("TextRecordTip \"2\"", Play("show"));

        var rows = Play("click BtnData", "show");
        Assert.DoesNotContain("TextNone", rows);
        Assert.Contains("Text \"Oh dear... could you spare an old woman a minute?\"", rows);
        Assert.Contains("Text \"Left, right, left, right... morning jog!\"", rows);
        // Splitting on a marker gives one more piece than the marker's count, hence the minus one.
        Assert.Equal(2, rows.Split("ImageNew [new]").Length - 1);
        Assert.Equal(2, rows.Split("image [record_normal]").Length - 1);

        // Row 1 is the jogger's record, the second one added.
        var info = Play("click 1/click", "show");
        Assert.Contains("TextInfo \"Left, right, left, right... morning jog!\"", info);
        // The expected time is built with the same TimeUtil call and format from the stored
        // record, so the check does not depend on when the test runs.
        Assert.Contains("TextTime \"" + TimeUtil.GetTimeFormat(long.Parse(Data.records[1].info.time), "{1:D2}/{2:D2} {3}:{4}") + "\"", info);
        // The details panel builds a copy of the speaker under CharactRoot, named by the
        // character's id, with the same skin and playing idle.
        var clone = GameObject.Find("CharactRoot").transform.GetChild(0).GetComponent<AISpineControl>();
        var jogger = Scenes.aiDic[21].GetComponent<AISpineControl>();
        Assert.Equal("21", clone.name);
        Assert.Equal(jogger.nowSkinName, clone.mSpineSkeleton.Skeleton.Skin.Name);
        Assert.Equal("idle", clone.mSpineSkeleton.AnimationState.GetCurrent(0).Animation.Name);

        var tagged = Play("click ToggleTag", "show RecordPanel");
        Assert.Contains("image [record_taged]", tagged);
        Assert.Contains("ImageIcon [record_tag]", tagged);
        Assert.Contains("TextDelet \"Untag\"", tagged);
        Assert.True(Data.records[1].info.taged);
        // The new-record count drops from 2 to 1 after one record was opened and tagged.
        Assert.Contains("TextRecordTip \"1\"", Play("click BtnMask", "show"));

        // Past ten rows the arrows follow the scroll.
        for (int lan = 23; lan < 33; lan++)
            EventDispatcher.Trigger(Events.GameEvent.AddThoughtRecord, new RecordItem { info = new RecordItemToJson { charactID = 4, languageID = lan, time = "0" } });
        Play("click BtnData");
        Assert.Contains("Up [arrow_up]", Play("drag ScrollView 0 100", "show Up"));
        Assert.Contains("Down [arrow_down]", Play("show Down"));
        Play("drag ScrollView 0 10000");
        Assert.Contains("Up [arrow_up]", Play("show Up"));
        // At the bottom only Up remains; show prints "no such object" for a path that is not
        // active.
        Assert.Contains("no such object", Play("show Down"));
    }

    [Fact]
    public void ProgressComesBackAfterAQuitAndANewStart()
    {
        // Starting at 40 and finishing task 13 for 5 should give 45 after the restart.
        City(("Player_task_grad1", 40), ("Player_hasRateUse", 1));
        FinishTheFriends();
        Play("click OldLady4", "wait 6", "click BtnBgL", "click BtnBgR", "wait 1");
        Assert.Equal(113, Story.taskDic[1]);
        Transform group = Panel<Transform>(PanelName.MissionMainPanel).Find("Group");
        // The new mark and character 42's position are read before the restart so they can be
        // compared after it.
        bool wasNew = group.Find("1/newImage").gameObject.activeSelf;
        Vector3 friend = Scenes.aiDic[42].transform.position;
        Restart();
        // Quitting wrote task 13's last step, 1306.
        Assert.Contains("\"13\":1306", PlayerPrefs.GetString("Player_task_base1"));

        var hud = Play("click BtnLv", "click BtnLv1", "wait 2", "show");
        Assert.Contains("Text_happiness \"45\"", hud);
        Assert.Contains("TextRecordTip \"2\"", hud);
        Assert.Contains("1 [btn_task_main]", hud);
        Assert.Equal(wasNew, Panel<Transform>(PanelName.MissionMainPanel).Find("Group/1/newImage").gameObject.activeSelf);
        Assert.DoesNotContain("13 [btn_task_branch]", hud);
        // Task 13 is restored as finished, so its button does not return.
        Assert.True(Story.finishTaskDic.ContainsKey(13));
        // Character 42's saved position is put back.
        Assert.Equal(friend, Scenes.aiDic[42].transform.position);
        Assert.Equal(2, Data.records.Count);
        // The old lady's story goes on from where it was saved.
        Play("wait 12");
        Assert.Equal(Scenes.storyNodes.Find("RedWomanOver").position, Scenes.aiDic[5].transform.position);
        // Task 1 moved on from step 113 after the restart, and character 5 reached RedWomanOver.
        Assert.True(Story.taskDic[1] >= 117);
    }

    [Fact]
    public void ProgressIsWrittenOnAutosaveAndOnQuittingTheMission()
    {
        City();
        // Nothing is saved within the first 232 seconds after triggering the task.
        Play("click Friend24", "wait 7", "wait 225");
        Assert.False(PlayerPrefs.HasKey("Player_task_base1"));
        // By ten seconds later an autosave has written task 13 at step 1302.
        Play("wait 10");
        Assert.Contains("\"13\":1302", PlayerPrefs.GetString("Player_task_base1"));
        // Quitting through the settings writes the data at once, including task 1 at step 110.
        Play("click OldLady4", "wait 1.1", "click BtnSetting", "click BtnQuit", "click BtnSure");
        Assert.Contains("\"1\":110", PlayerPrefs.GetString("Player_task_base1"));
        // The old lady's timed step, cut off by the quit, does not go on behind the title.
        Play("wait 4");
        Assert.Equal(110, Data.nowStepDic["1"]);
        Assert.Contains("\"charactID\":4,\"languageID\":22", PlayerPrefs.GetString("Player_records_1"));
    }

    [Fact]
    public void TaskDataRules()
    {
        City();
        var keys = new[] { "Player_task_grad1", "Player_records_1", "Player_task_finished1", "Player_task_triggedd1", "Player_task_base1", "Player_task_tip1", "Player_task_ai1", "Player_task_aipos1" };
        // Empty collections are not written, so an older save under the key stays.
        Data.UnloadNowMissionData();
        PlayerPrefs.SetString("Player_task_base1", "{\"13\":1306}");
        Data.SaveNowMissionData();
        Assert.Equal("{\"13\":1306}", PlayerPrefs.GetString("Player_task_base1"));
        // Only the key written by hand exists, since the other collections are empty.
        Assert.All(keys, k => Assert.Equal(k == "Player_task_base1", PlayerPrefs.HasKey(k)));
        PlayerPrefs.SetInt("Player_task_grad2", 70);
        Assert.Equal(70, Data.GetMissionGrad(2));
        // Grades are read per mission number, and mission 1 reads 0 after the unload.
        Assert.Equal(0, Data.GetMissionGrad(1));

        // A repeated record (same character and line) is ignored.
        for (int i = 0; i < 2; i++)
            EventDispatcher.Trigger(Events.GameEvent.AddThoughtRecord, new RecordItem { info = new RecordItemToJson { charactID = 4, languageID = 22, time = "0" } });
        EventDispatcher.Trigger(Events.GameEvent.AddThoughtRecord, new RecordItem { info = new RecordItemToJson { charactID = 5, languageID = 22, time = "0" } });
        // Indices are given in order, 0 and 1, so the duplicate got no index.
        Assert.Equal(new[] { 0, 1 }, Data.records.ConvertAll(r => r.info.index));
        Assert.Equal(2, Data.CheckNewRecordNums());

        // A task triggered again keeps its place and only changes its new mark.
        Data.UpdateTriggerTask(13);
        Data.UpdateTriggerTask(1);
        Data.UpdateTriggerTask(13, false);
        // Task 13 keeps its first place after being triggered again.
        Assert.Equal(new[] { 13, 1 }, Data.taskTriggeredList.ConvertAll(t => t.taskID));
        Assert.False(Data.taskTriggeredList[0].isNew);
        Data.UpdateFinishedTask(1);
        // Finishing task 1 drops it from the triggered-but-unfinished list.
        Assert.Equal(new[] { 13 }, Data.GetTasksTriggerButNotFinish().ConvertAll(t => t.taskID));

        // Every collection is filled so that every key is written on save.
        Data.UpdateStep(13, 1302);
        Data.UpdateAIStep(15, 1302);
        Data.UpdateAIPosStep(42, new Vector3(-800, 290, 0));
        Data.nowGrad = 5;
        Data.SaveNowGrad();
        Data.UpdateTipLan(13, 48);
        Data.SaveNowMissionData();
        Assert.Equal("{\"13\":1302}", PlayerPrefs.GetString("Player_task_base1"));
        Assert.All(keys, k => Assert.True(PlayerPrefs.HasKey(k), k));
        // Deleting removes every key of mission 1 and clears the loaded collections too.
        Data.DeleteTaskPlayerprefabs(1);
        Assert.All(keys, k => Assert.False(PlayerPrefs.HasKey(k), k));
        Assert.Empty(Data.records);
        Assert.Empty(Data.nowStepDic);
        Assert.Empty(Data.taskTriggeredList);
    }

    [Fact]
    public void HappinessThresholdRules()
    {
        // Restored at 60 or more: the Next button and the first star, without the rate-us box.
        City(("Player_task_grad1", 64));
        var hud = Play("show");
        Assert.Contains("BtnNext [btn_next]", hud);
        Assert.Contains("Toggle_star1 toggle=on", hud);
        Assert.False(UI.IsPanelOpen(PanelName.RateUsPanel));

        // Before the player has answered the rate-us box, it comes first: at 30 to 99 it opens
        // once, and the Next button waits for a later gain.
        City(("Player_task_grad1", 25));
        // 25 + 40 = 65 passes both 30 and 60, but the rate-us box wins and Next waits.
        AddHappiness(40);
        Assert.True(UI.IsPanelOpen(PanelName.RateUsPanel));
        Assert.DoesNotContain("BtnNext", Play("show"));
        CloseDialog();
        // BtnBack counts as an answer, just as BtnSure does.
        Play("click BtnBack");
        Assert.Equal(1, PlayerPrefs.GetInt("Player_hasRateUse"));
        // Any later gain then shows Next, and 65 + 1 gives the 66 checked below.
        AddHappiness(1);
        Assert.Contains("BtnNext [btn_next]", Play("show"));
        Assert.False(UI.IsPanelOpen(PanelName.RateUsPanel));
        Assert.True(UI.IsTop(PanelName.MissionMainPanel));
        Assert.Equal("66", Play("show").Split("Text_happiness \"")[1].Split('"')[0]);
    }

    [Fact]
    public void TheSettlementKeepsTheBestScoreAndPlaysItsBand()
    {
        City(("Player_maxGetInOne", 90));
        // The bands are: below 60 idle, 60 to 79 A, 80 to 99 B, and 100 C.
        var bands = new Dictionary<int, string> { { 50, "idle" }, { 60, "A" }, { 79, "A" }, { 80, "B" }, { 99, "B" }, { 100, "C" } };
        foreach (var band in bands)
        {
            // The second argument is the score the settlement shows.
            UI.Open(PanelName.SettlementPanel, band.Key);
            Assert.True(Panel<Animator>(PanelName.SettlementPanel).GetCurrentAnimatorStateInfo(0).IsName(band.Value), band.Key.ToString());
            // The saved best is the larger of the score and the preset 90; for example 99 replaces
            // 90, and 50 leaves it.
            Assert.Equal(band.Key > 90 ? band.Key : 90, PlayerPrefs.GetInt("Player_maxGetInOne"));
            Play("click BtnCancle");
        }
        // The player data holds the best score of the loop, 100.
        Assert.Equal(100, MSingleton<PlayerDataManager>.Ins.maxGetInLv1);
    }
}
