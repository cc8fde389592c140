/*
 * Plays a new game through the tutorial map into the city, stepping its dialogs with Next, and
 * checks the camera, guide objects, task 1 steps and saved flags along the way. Next waits 5 s for
 * a line to type out, clicks the background on the given side and returns the screen text. A
 * second test starts a new game over a save and checks that it asks first and wipes the progress
 * keys.
 */
using UnityEngine;
using UnityEngine.Video;
using Xunit;

/// <summary>Issue: a new game plays the tutorial (mission 0) and goes on into the city.</summary>
public class TutorialTests : GameTest
{
    static Camera Cam => MSingleton<GameMainManager>.Ins.mSceneMainCamera;
    Transform Guide => Host.UIRoot.Find("Bottom/NewbieGuidePanel");

    /// <summary>Lets the line type out, then clicks it away.</summary>
    string Next(string side) => Play("wait 5", "click BtnBg" + side, "show");

    [Fact]
    public void NewGameRunsTheTutorialIntoTheCity()
    {
        int finished = 0;
        // Counts NewbieGuideFinish events so the end of the guide can be checked to fire exactly
        // once.
        EventDispatcher.Add(Events.UIEvent.NewbieGuideFinish, () => finished++);
        Assert.Contains("LoadingPanel", Play("click BtnStart", "show"));
        Play("wait 1.1");
        Assert.Equal("MissionRoot0", Host.SceneUIRoot.GetChild(0).name);
        Assert.True(Guide.Find("VideoImage").GetComponent<VideoPlayer>().isPlaying);
        // The kid ignores clicks while the intro video plays, and the camera is at size 312 and
        // position (-1360, 1000, 0).
        Assert.Contains("click did nothing", Play("click RedHatKid1"));
        Assert.Equal(312, Cam.orthographicSize);
        Assert.Equal(new Vector3(-1360, 1000, 0), Cam.transform.position);
        Assert.DoesNotContain("VideoImage", Play("wait 17.7", "show"));
        Assert.Contains("TextFirst \"A little girl was lost in the misty forest...\"", Play("wait 3", "show"));
        Assert.Contains("girlCry", Play("show audio"));
        Assert.Contains("ImageHeadL [head_angel]", Play("wait 4.1", "show"));

        // The opening dialog opens the fog, then the angel points at the kid.
        Next("L");
        Next("L");
        // The second dialog step leaves the fog animator in its "open" state.
        Assert.Equal("open", Guide.Find("Flog").GetComponent<Animator>().CurrentState());
        Assert.Contains("TextMsgL \"There she is", Play("wait 2.2", "wait 5", "show"));
        Assert.DoesNotContain("UIStoryPanel", Play("click BtnBgL", "show"));
        var kid = MSingleton<ScenesManager>.Ins.aiDic[1];
        var finger = (RectTransform)Guide.Find("finger");
        // The finger must sit on the kid's screen anchor, and after the kid is clicked it is gone.
        Assert.Equal(MSingleton<UIClickEffectManager>.Ins.WorldToAnchor(kid), finger.anchoredPosition);
        Assert.Contains("TextMsgR \"Mmm... who's there? Where is my red hat?\"", Play("click RedHatKid1", "wait 2.1", "wait 5", "show"));
        Assert.DoesNotContain("finger", Play("show"));
        Next("R");
        Next("L");
        var hat = MSingleton<NewbieGuideCtrl>.Ins.hatAnimator;
        Assert.Equal(MSingleton<UIClickEffectManager>.Ins.WorldToAnchor(hat.transform.Find("hongmao").gameObject), finger.anchoredPosition);

        // The hat drops; 8.1 s later the kid walks to it and puts it on.
        Play("click hongmao");
        // Clicking the hat moves it under BuildingMostTop, plays its drop and sets task 1 to step
        // 1; 8.2 s later the step is 6.
        Assert.Equal("BuildingMostTop", hat.transform.parent.name);
        Assert.Equal("xiaohongmao_down", hat.CurrentState());
        Assert.Equal(1, MSingleton<StoryManager>.Ins.taskDic[1]);
        Assert.Contains("TextMsgR \"My hat! Thank you", Play("wait 8.2", "show"));
        Assert.Equal(6, MSingleton<StoryManager>.Ins.taskDic[1]);
        Play("wait 3");
        Assert.Equal(MSingleton<ScenesManager>.Ins.FindNode("HatNode").position, kid.transform.position);
        Assert.False(hat.gameObject.activeSelf);
        // After 3 more seconds the kid stands on HatNode, the hat object is hidden and the kid
        // wears head_hair_017.
        Assert.Equal("head_hair_017", kid.GetComponentInChildren<Spine.Unity.SkeletonGraphic>().Skeleton.Attachments["head_hair"]);
        Next("R");
        Next("R");
        Assert.Contains("TextFirst \"With her red hat back, she set off for the city.\"", Play("wait 0.7", "show"));
        Assert.Contains("TextFirst \"But the city had a surprise waiting...\"", Play("wait 2.3", "show"));

        // The tutorial map is left for the city, which opens with an explosion.
        Play("wait 2.7");
        Assert.True(UI.IsPanelOpen(PanelName.LoadingPanel));
        // 2.7 s after the narrator's last line the loading panel is open; 1.9 s later MissionRoot1
        // is loaded with camera size 450.
        Play("wait 1.9");
        Assert.Equal("MissionRoot1", Host.SceneUIRoot.GetChild(0).name);
        Assert.Equal(450, Cam.orthographicSize);
        Assert.True(Guide.Find("Boom").gameObject.activeSelf);
        Assert.Contains("vaultExplode", Play("show audio"));
        // Right after the explosion the camera is not yet at (-1360, 920, 0); it is there six
        // seconds later.
        Assert.NotEqual(new Vector3(-1360, 920, 0), Cam.transform.position);
        Assert.Contains("TextMsgL \"Whoa! What was that bang?!\"", Play("wait 1", "wait 5", "show"));
        Assert.Equal(new Vector3(-1360, 920, 0), Cam.transform.position);
        Next("L");
        Next("R");
        Play("wait 1.6");
        // After two more dialogs and 1.6 s, the camera moves to (-1340, 218, -100) and the crowd
        // noise starts.
        Assert.Equal(new Vector3(-1340, 218, -100), Cam.transform.position);
        Assert.Contains("crowdNoise", Play("show audio"));
        Next("L");
        var screen = Next("L");
        Assert.Contains("TextDrag \"Drag to look around the city\"", screen);
        // The settings button stays hidden until the finger tip card ends the guide.
        Assert.DoesNotContain("BtnSetting", screen);

        // The finger tip card ends the guide.
        screen = Play("click BtnFingerTip", "show");
        Assert.Equal(1, finished);
        // Ending the guide saves Player_isNewbie as 0, so after Restart the title shows Continue.
        Assert.Equal(0, PlayerPrefs.GetInt("Player_isNewbie", 1));
        Assert.DoesNotContain("NewbieGuidePanel", screen);
        Assert.Contains("BtnSetting", screen);
        Assert.Contains("Group", screen);
        Restart();
        Assert.Contains("TextContinue \"Continue\"", Play("show"));
    }

    [Fact]
    public void NewGameOverASaveAsksAndWipesIt()
    {
        PlayerPrefs.SetInt("Player_nowPlayLv", 1);
        PlayerPrefs.SetInt("Player_isNewbie", 0);
        PlayerPrefs.SetInt("Player_task_grad1", 40);
        Restart();
        // With a saved level, Start asks with the new game text first; Back closes the box and
        // leaves the saved grade of 40.
        Assert.Contains(MSingleton<LanguageManger>.Ins.GetUIText("新游戏说明"), Play("click BtnStart", "show"));
        Play("click BtnBack");
        Assert.False(UI.IsPanelOpen(PanelName.TipBoxPanel));
        Assert.True(UI.IsPanelOpen(PanelName.MainPanel));
        Assert.Equal(40, PlayerPrefs.GetInt("Player_task_grad1"));

        Play("click BtnStart", "click BtnSure");
        // Confirming deletes the progress keys and marks the player as new again, so the tutorial
        // map loads 1.1 s later with the guide panel open.
        Assert.False(PlayerPrefs.HasKey("Player_task_grad1"));
        Assert.False(PlayerPrefs.HasKey("Player_isNewbie"));
        Assert.True(MSingleton<PlayerDataManager>.Ins.isNewbie);
        Play("wait 1.1");
        Assert.Equal("MissionRoot0", Host.SceneUIRoot.GetChild(0).name);
        Assert.True(UI.IsPanelOpen(PanelName.NewbieGuidePanel));
        Assert.False(UI.IsPanelOpen(PanelName.MainPanel));
    }
}
