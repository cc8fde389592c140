/*
 * Drives the city mission through scripted input and checks what the game shows and what its
 * managers hold. Each test feeds commands to Play, which returns the text of any "show" command
 * for string assertions; "wait" commands advance game time, so every timing asserted below is
 * measured in game seconds. Most tests start from City(); the assertions then read panel state
 * from UIManager, story steps from Story.taskDic and characters from Scenes.aiDic.
 * StoryManagerRules and SkinManageParsesSkinsSlotsAndBindings add rows to the mission's tables
 * before City() and check how they are parsed and run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Issue: the city mission (1) loads, its characters talk and play their stories, and it quits.</summary>
public class CityTests : GameTest
{
    [Fact]
    public void ContinueLoadsTheCity()
    {
        // Saved progress names mission 1 as current with the newbie flow off, so Restart opens the
        // title with a Continue button rather than the first-run path.
        PlayerPrefs.SetInt("Player_nowPlayLv", 1);
        PlayerPrefs.SetInt("Player_isNewbie", 0);
        Restart();
        // Each "show" records the UI at that point, so one transcript covers the title, the
        // mission chooser after BtnLv and the loading panel after BtnLv1.
        var seen = Play("show", "click BtnLv", "show", "click BtnLv1", "show", "show audio");
        Assert.Contains("TextContinue \"Continue\"", seen);
        Assert.Contains("MissionChoosePanel", seen);
        Assert.Contains("TextNoUnlock1 \"0/100\"", seen);
        Assert.Contains("LoadingPanel", seen);
        Assert.Contains("BGM1 volume=1 loop", seen);
        // Two game seconds are enough for loading to end and for the mission root to become the
        // first child of the scene root.
        Play("wait 2");
        Assert.Equal("MissionRoot1", Host.SceneUIRoot.GetChild(0).name);
        Assert.False(MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.LoadingPanel));
        Assert.True(MSingleton<UIManager>.Ins.IsTop(PanelName.MissionMainPanel));
        var scene = Play("show scene");
        // Character objects are named with their aiDic id at the end (OldLady4 is aiDic[4]);
        // RobberMan110 is not in the scene at the start.
        foreach (var name in new[] { "OldLady4", "Friend24", "Chaofan40", "ManholeCoverMan83", "Boss108" })
            Assert.Contains(name, scene);
        Assert.DoesNotContain("RobberMan110", scene);
        Assert.Equal(43, Scenes.aiDic.Count);

        // A second character under an id already taken is skipped; the first one keeps it.
        var oldLady = Scenes.aiDic[4];
        Object.Instantiate(oldLady, oldLady.transform.parent);
        Scenes.InitAIDic();
        Assert.Same(oldLady, Scenes.aiDic[4]);
    }

    [Fact]
    public void ClickingCharactersShowsTheirBubblesAndStartsTasks()
    {
        City();
        // The first click on OldLady4 shows her speech bubble and a record tip of 1, but task 1
        // only appears in taskDic after about a second, at step 110.
        Assert.Contains("Text \"Oh dear... could you spare an old woman a minute?\"", Play("click OldLady4", "show scene"));
        Assert.Contains("TextRecordTip \"1\"", Play("show"));
        Assert.False(Story.taskDic.ContainsKey(1));
        Play("wait 1.1");
        Assert.Equal(110, Story.taskDic[1]);
        Assert.Contains("HeartChat [bubble_HeartChat]", Play("show scene"));
        Assert.Contains("HeartPhizChat [bubble_HeartPhizChat]", Play("click Jogger21", "show scene"));
        // After 3.1 seconds a second click on Jogger21 gives a spoken line instead of the heart
        // phiz bubble from the first click.
        Assert.Contains("Text \"Left, right, left, right... morning jog!\"", Play("wait 3.1", "click Jogger21", "show scene"));
        // Removing carriage returns lets the newline-joined expectation match whichever line
        // ending the scene text uses.
        Assert.Contains("LightBulbChat [bubble_LightBulbChat]\n        Image [phiz_4]", Play("click Walker60", "show scene").Replace("\r", ""));
        Assert.Contains("PhizChat [bubble_PhizChat]\n        Image [phiz_6]", Play("click Friend42", "show scene").Replace("\r", ""));
    }

    [Fact]
    public void TheOldLadysStoryRunsToItsEnd()
    {
        City();
        int finished = 0;
        // Counts TaskFinish events for task 1 only, so the later assertions can check that it
        // fires exactly once.
        EventDispatcher.Add<int>(Events.GameEvent.TaskFinish, id => finished += id == 1 ? 1 : 0);
        Play("click OldLady4", "wait 7");
        Assert.Contains("TextMsgL \"My husband rests", Play("show"));
        Assert.Contains("ImageHeadL [head_4]", Play("show"));
        Assert.Contains("TextMsgR \"I pass it every morning!", Play("click BtnBgL", "show"));
        Play("click BtnBgR", "wait 2");
        var ui = MSingleton<UIManager>.Ins;
        Assert.True(ui.IsPanelOpen(PanelName.LockPanel));
        Assert.False(ui.IsPanelOpen(PanelName.MissionMainPanel));
        Assert.Equal(113, Story.taskDic[1]);
        // While the LockPanel is open its BtnMask catches clicks over characters, so the story
        // cannot be interrupted by clicking Postman12.
        Assert.Contains("click went to UIRoot/Bottom/LockPanel/BtnMask, which covers Postman12", Play("click Postman12"));
        Assert.DoesNotContain("HeartChat", Play("show PeopleMostTop"));
        var cam = MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform.position;
        // Only x and y are compared, because the camera's z sits apart from the character plane;
        // being within 40 units means it follows character 5.
        Assert.True(Vector3.Distance(new Vector3(cam.x, cam.y, 0), Pos(5)) < 40);
        Play("wait 9");
        Assert.Equal(Point("RedWomanOver"), Pos(5));
        Assert.Equal(Point("OldOver"), Pos(4));
        Assert.True(ui.IsPanelOpen(PanelName.MissionMainPanel));
        // When the move ends the camera's follow targets are emptied again.
        Assert.Empty(MSingleton<GameMainManager>.Ins.proCamera2.CameraTargets);
        Assert.Contains("Image [phiz_5]", Play("show scene"));
        // A local x scale of -1 on Child means character 5 now faces the other way.
        Assert.Equal(-1, Scenes.aiDic[5].transform.Find("Child").localScale.x);
        Play("wait 2.5");
        Assert.Equal(117, Story.taskDic[1]);
        Assert.Equal(Point("CemeteryManOver"), Pos(6));
        Play("wait 2");
        Assert.True(ui.IsPanelOpen(PanelName.LoadingPanel) && ui.IsPanelOpen(PanelName.LockPanel));
        Play("wait 2");
        Assert.False(ui.IsPanelOpen(PanelName.LoadingPanel));
        Assert.Equal(Point("OldNearOver"), Pos(7));
        Play("wait 2.5");
        Assert.False(ui.IsPanelOpen(PanelName.LockPanel));
        Assert.Contains("TextMsgR \"Then let's sit with him a while.", Play("click BtnBgL", "show"));
        // The task is not finished until the last dialogue line is clicked and three more seconds
        // pass.
        Assert.Equal(0, finished);
        Play("click BtnBgR", "wait 3");
        Assert.Equal(1, finished);
        Assert.Contains("HeartChat [bubble_HeartChat]", Play("click Postman12", "show PeopleMostTop"));
        // The grade for task 1 is saved as 10, and the step position of character 7 is stored with
        // x as a string.
        Assert.Equal("10", PlayerPrefs.GetInt("Player_task_grad1").ToString());
        Assert.Equal(Point("OldNearOver").x.ToString(), MSingleton<TaskDataManaer>.Ins.nowAIPosStepDic["7"].x);
        // Moving a finished task to a later step does not raise TaskFinish again.
        Story.UpdateTask(1, 121);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void TheThreeFriendsMakeUpWhenTheCryingOneIsAskedAgain()
    {
        City();
        int finished = 0;
        EventDispatcher.Add<int>(Events.GameEvent.TaskFinish, id => finished += id == 13 ? 1 : 0);
        Play("click Friend24");
        Assert.True(MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.LockPanel));
        Play("wait 3");
        // Step 1302 holds through a further three seconds: the story waits for Friend15 to be
        // clicked.
        Assert.Equal(1302, Story.taskDic[13]);
        Assert.Contains("Text \"It's my fault.", Play("show scene"));
        Play("wait 3");
        Assert.Equal(1302, Story.taskDic[13]);
        Assert.Contains("TextMsgL \"Come on, you two.", Play("click Friend15", "wait 1.1", "show"));
        Play("click BtnBgL", "click BtnBgR", "click BtnBgL", "click BtnBgR", "wait 5");
        Assert.Equal(Scenes.FindNode("FriendsNode1").position, Pos(42));
        Assert.Equal(1306, Story.taskDic[13]);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void QuitInTheMissionClearsItAndOpensTheTitle()
    {
        City();
        // Quitting is done while a story is running, to check that a live task is cleared as well.
        Play("click OldLady4", "wait 2", "click BtnSetting", "click BtnQuit");
        Assert.Contains("Quit the current mission", Play("show"));
        Play("click BtnSure", "wait 0.1");
        Assert.Equal(0, Host.SceneUIRoot.childCount);
        Assert.Empty(Scenes.aiDic);
        Assert.Empty(Story.taskDic);
        Assert.Equal(-1, MSingleton<MissionManager>.Ins.NowMissionID);
        Assert.True(MSingleton<UIManager>.Ins.IsTop(PanelName.MainPanel));
        Assert.False(MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.MissionMainPanel));
        Assert.Contains("BGM0", Play("show audio"));
    }

    [Fact]
    public void StoryManagerRules()
    {
        // Items are split on "|" and then on "_": the first part is the type, the second the
        // value, and any later part is dropped, so "move_A,B_x" gives type move and value "A,B";
        // "lockcamera" has no value, so it is null.
        var items = Story.AnalysisSceneStoryData("chat_22|time_3|lockcamera|move_A,B_x");
        Assert.Equal(new[] { "chat", "time", "lockcamera", "move" }, items.ConvertAll(i => i.type));
        Assert.Equal(new[] { "22", "3", null, "A,B" }, items.ConvertAll(i => i.value));
        Assert.Equal("uistory", Story.AnalysisSceneStoryData("uistory")[0].type);

        City();
        var mission = MSingleton<MissionManager>.Ins;
        // Task 99 ends at step 904; two rows share need 900, and only the animidle row is taken,
        // reaching 901 at once instead of 950.
        mission.mTaskData.param.Add(new TaskData.Param { id = 99, type = 2, overStep = 904 });
        foreach (var (need, arrys, output) in new[] { (900, "animidle", 901), (900, "animcry", 950),
            (901, "time_2", 902), (902, "move_Nowhere", 903), (904, "animsmail", 0) })
            mission.mSceneStoryData.param.Add(new SceneStoryData.Param { taskID = 99, need = need, arrys = arrys, output = output });
        int finished = 0;
        EventDispatcher.Add<int>(Events.GameEvent.TaskFinish, id => finished += id == 99 ? 1 : 0);

        Story.AddNewTask(99, 900);
        Assert.Equal(901, Story.taskDic[99]);
        // The time_2 step moves on at 2 seconds: at 1.9 it is still 901, at 2.1 it is 902.
        Play("wait 1.9");
        Assert.Equal(901, Story.taskDic[99]);
        Play("wait 0.2");
        Assert.Equal(902, Story.taskDic[99]);
        // A move to a node that does not exist leaves the task at 902.
        Play("wait 3");
        Assert.Equal(902, Story.taskDic[99]);
        Story.UpdateTask(99, 904);
        Assert.Equal(904, Story.taskDic[99]);
        // Two updates to the end step 904 raise TaskFinish once.
        Story.UpdateTask(99, 904);
        Assert.Equal(1, finished);
        // A step that starts a mini game waits for its result.
        mission.mSceneStoryData.param.Add(new SceneStoryData.Param { taskID = 99, need = 905, arrys = "littlegame_3", output = 906 });
        Story.UpdateTask(99, 905);
        Assert.Equal(905, Story.taskDic[99]);
    }

    [Fact]
    public void SkinManageParsesSkinsSlotsAndBindings()
    {
        var roles = ScriptableObject.CreateInstance<RoleTypeData>();
        // Slot lists name the allowed indices in brackets separated by "_"; "hat#watch" binds
        // watch to hat's index, so hat_002 gives watch_002.
        roles.param.Add(new RoleTypeData.Param { id = 1, skins = "a|b", canChangeSlot = "hat[0_2]|glass[3]|watch[1_2]", bindingSlot = "hat#watch" });
        roles.param.Add(new RoleTypeData.Param { id = 2, skins = "solo", canChangeSlot = "", bindingSlot = "null" });
        MSingleton<MissionManager>.Ins.mRoleTypeData = roles;
        var skins = MSingleton<SkinManage>.Ins;
        var seen = new HashSet<string>();
        // A fixed seed makes the 40 draws repeatable; two skins times two hat indices give the
        // four combinations expected.
        Random.InitState(7);
        for (int i = 0; i < 40; i++)
        {
            var info = skins.GetRandomSkinInfoByRoleType(1);
            seen.Add(info.skinName + " " + info.pairs[0].region);
            Assert.Equal(new[] { "hat", "glass", "watch" }, info.pairs.ConvertAll(p => p.slot));
            Assert.Contains(info.pairs[0].region, new[] { "hat_000", "hat_002" });
            Assert.Equal("glass_003", info.pairs[1].region);
            Assert.Equal("watch" + info.pairs[0].region.Substring(3), info.pairs[2].region);
        }
        Assert.Equal(4, seen.Count);
        // A role with no changeable slots and a "null" binding gets its only skin and null pairs.
        var solo = skins.GetRandomSkinInfoByRoleType(2);
        Assert.Equal("solo", solo.skinName);
        Assert.Null(solo.pairs);

        City();
        var oldLady = Scenes.aiDic[4].GetComponent<AISpineControl>();
        Assert.Equal("oldlady", oldLady.mSpineSkeleton.Skeleton.Skin.Name);
        var postman = Scenes.aiDic[12].GetComponent<AISpineControl>();
        Assert.StartsWith("man_", postman.nowSkinName);
        Assert.Equal(postman.nowSkinName, postman.mSpineSkeleton.Skeleton.Skin.Name);
        // The postman carries three attachments, and the first of them sits in the skeleton's
        // head_hair slot.
        Assert.Equal(3, postman.attachments.Count);
        Assert.Equal(postman.attachments[0].region, postman.mSpineSkeleton.Skeleton.Attachments["head_hair"]);
    }

    [Fact]
    public void DraggingTheMapPansTheCameraUntilAStoryLocksIt()
    {
        City();
        var cam = MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform;
        float x = cam.position.x;
        // Dragging 200 pixels to the right moves the camera left, so its x falls.
        Play("drag MissionRoot1/BuildingBottom 200 0");
        Assert.True(cam.position.x < x);
        MSingleton<ScenesManager>.Ins.LockOrUnLockCamera(true);
        x = cam.position.x;
        // Once the camera is locked, the LockPanel mask takes the drag and the camera stays where
        // it was.
        Assert.Contains("drag went to UIRoot/Bottom/LockPanel/BtnMask", Play("drag MissionRoot1/BuildingBottom 200 0"));
        Assert.Equal(x, cam.position.x);

        // Following one character and then another, one unlock lets the camera go.
        Scenes.CameraFollowAI(true, Scenes.aiDic[4].transform);
        Scenes.CameraFollowAI(true, Scenes.aiDic[5].transform);
        Scenes.CameraFollowAI(false, null);
        // "show camera" reports both the follow targets and whether panning is on.
        Assert.Contains("targets=[] pan=on", Play("show camera"));
    }
}
