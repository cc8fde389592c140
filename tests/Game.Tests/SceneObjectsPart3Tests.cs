/*
 * Covers the third group of city objects: doors and windows, houses that hide characters for a
 * while, the umbrella and street props, the antenna task, the traffic light, the robbery story and
 * the camera follow button. AI looks a character up by id in the scenes manager's aiDic. Win
 * raises the PushLittleGameResult event with a winning grade 3 result for a given game id, so the
 * story goes on without the mini game itself. Story steps are read from Story.taskDic, and Restart
 * with a reload of level 1 checks what the save brings back.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 11: city scene objects, part 3 (houses, street, traffic, the antenna and the robbery).</summary>
public class SceneObjectsPart3Tests : GameTest
{
    static GameObject AI(int id) => Scenes.aiDic[id];

    /// <summary>A win of a mini game as its panel reports it (the games are played in their own tests).</summary>
    static void Win(int game) => EventDispatcher.Trigger(Events.GameEvent.PushLittleGameResult,
        new LittleGameGradeInfo { id = game, isWin = true, grade = 3 });

    [Fact]
    public void DoorsAndWindowsOpenAndCloseWithTheirSounds()
    {
        City();
        // Each door or window plays boxOn when it opens and boxOff when it closes; the second
        // click comes only after a one-second wait.
        Assert.Contains("boxOn", Play("click Red2Door2", "show audio"));
        Assert.Null(T("Red2Door2/Child"));
        Assert.Contains("boxOff", Play("wait 1", "click Red2Door2", "show audio"));
        Assert.NotNull(T("Red2Door2/Child"));

        Assert.Contains("boxOn", Play("click WatchRedWindow", "show audio"));
        Assert.Contains("Open [window_open]", Play("show WatchRedWindow"));
        // Opening WatchRedWindow moves character 48 under pCenter, and closing it returns the
        // character to pBottom.
        Assert.Same(Scenes.pCenter.transform, AI(48).transform.parent);
        Assert.Contains("boxOff", Play("wait 1", "click WatchRedWindow", "show audio"));
        Assert.Contains("Close [window_close]", Play("show WatchRedWindow"));
        Assert.Same(Scenes.pBottom.transform, AI(48).transform.parent);

        Assert.Contains("boxOn", Play("click Red2Window", "show audio"));
        Assert.Null(T("Red2Window/Window"));
        Assert.Contains("boxOff", Play("wait 1", "click Red2Window", "show audio"));
        Assert.NotNull(T("Red2Window/Window"));
    }

    [Fact]
    public void CharactersSentIntoAHouseComeOutAfterTheirTime()
    {
        City();
        // The house buyer (93) goes in by Red2Door1, shows upstairs, then comes out of the door.
        var buyer = AI(93);
        // The buyer must be visible on BuyHouseManNode while Red2Door2 stands open, then
        // disappear, and come back within 6 s on GayNode1.
        WaitFor(() => buyer.activeSelf && buyer.transform.position == Point("BuyHouseManNode"));
        Assert.Null(T("Red2Door2/Child"));
        WaitFor(() => !buyer.activeSelf);
        WaitFor(() => buyer.activeSelf, 6);
        Assert.Equal(Scenes.FindNode("GayNode1").position, buyer.transform.position);

        // The neighbour (22) walks into the red house and stays 10 s.
        var neighbour = AI(22);
        WaitFor(() => neighbour.activeSelf);
        WaitFor(() => !neighbour.activeSelf);
        // Still hidden after 9.4 s and visible within one more second, the neighbour is then below
        // Red1Door's y 1.5 s later, walking away from the house.
        Play("wait 9.4");
        Assert.False(neighbour.activeSelf);
        WaitFor(() => neighbour.activeSelf, 1);
        Play("wait 1.5");
        Assert.True(neighbour.transform.position.y < Scenes.FindNode("Red1Door").position.y);
    }

    [Fact]
    public void TheUmbrellaOpensAndClosesAndTheResidentUnderItReacts()
    {
        City();
        var umbrella = T("CafeUmbrella");
        Assert.True(State(umbrella, "san_open"));
        // Closing the umbrella plays boxOff and shows a phiz_4 bubble at (-1050, 630) for the
        // resident under it.
        var seen = Play("click CafeUmbrella", "show audio", "show PeopleMostTop").Replace("\r", "");
        Assert.True(State(umbrella, "san_close"));
        Assert.Contains("boxOff", seen);
        Assert.Contains("PhizChat [bubble_PhizChat] pos=(-1050, 630)\n    Image [phiz_4]", seen);
        // A click 0.5 s after the first is ignored and the umbrella stays closed, but one 1.1 s
        // after the first opens it again with boxOn.
        Play("wait 0.5", "click CafeUmbrella");
        Assert.True(State(umbrella, "san_close"));
        Assert.Contains("boxOn", Play("wait 0.6", "click CafeUmbrella", "show audio"));
        Assert.True(State(umbrella, "san_open"));
    }

    [Fact]
    public void StreetLightBinRailingAndSupermarketAnswerClicks()
    {
        City();
        Assert.Null(T("StreetLight/Light"));
        Play("click StreetLight");
        Assert.NotNull(T("StreetLight/Light"));
        Play("click StreetLight");
        Assert.Null(T("StreetLight/Light"));

        var bin = T("Lajitong");
        // The bin may start open or closed, and flies or cockroaches are shown only when it is
        // open, so every later check is written for either start.
        bool open = State(bin, "idle_open");
        Assert.True(open || State(bin, "idle_close"));
        Assert.Equal(open, T("Lajitong/cangying") != null || T("Lajitong/zhanglang") != null);
        Assert.Contains("bucketVoice", Play("click Lajitong", "show audio"));
        Assert.True(State(bin, open ? "idle_close" : "idle_open"));
        // An immediate second click is ignored, but one 0.6 s later switches the bin back.
        Play("click Lajitong");
        Assert.True(State(bin, open ? "idle_close" : "idle_open"));
        Play("wait 0.6", "click Lajitong");
        Assert.True(State(bin, open ? "idle_open" : "idle_close"));

        var railing = T("Railing");
        // The second of two quick clicks is ignored, so the railing ends up open; one second later
        // a click closes it.
        Play("click Railing", "click Railing");
        Assert.True(State(railing, "open"));
        Play("wait 1", "click Railing");
        Assert.True(State(railing, "close"));

        var market = T("SuperMarkt");
        // After 6 s a second click opens the supermarket again; 1.1 s later it is back to idle,
        // and a further click opens it once more.
        Play("click SuperMarkt", "wait 6", "click SuperMarkt");
        Assert.True(State(market, "open"));
        Play("wait 1.1");
        Assert.True(State(market, "idle"));
        Play("click SuperMarkt");
        Assert.True(State(market, "open"));
    }

    [Fact]
    public void TurningTheAntennaMendsTheTvAndTheRedWindowShowsIt()
    {
        City();
        // Before the task is taken, the frame stays on Left1 when clicked.
        Play("click frame");
        Assert.Contains("Left1", Play("show frame"));
        Play("click AntennaMan53", "wait 1.1");
        Assert.Equal(2, Story.taskDic[17]);
        Play("click frame");
        Assert.Contains("Left1", Play("show frame"));
        // Two clicks after the 2 s wait move the frame to Right2 and task 17 to step 4; one more
        // gives Right1, which shows the picture's-back line.
        Play("wait 2", "click frame", "click frame");
        Assert.Contains("Right2", Play("show frame"));
        Assert.Equal(4, Story.taskDic[17]);
        Play("click frame");
        Assert.Contains("Right1", Play("show frame"));
        Assert.Contains("The picture's back!", Play("show PeopleMostTop"));
        // When the step reaches 1017, character 53 stands on RedWin53 and the lock panel is no
        // longer open.
        WaitFor(() => Story.taskDic[17] == 1017);
        Assert.Equal(Point("RedWin53"), AI(53).transform.position);
        Assert.False(UI.IsPanelOpen(PanelName.LockPanel));

        Assert.Contains("boxOn", Play("click RedWindowStory", "show audio"));
        Assert.Contains("Open [window_open]", Play("show RedWindowStory"));
        Assert.Same(Scenes.pCenter.transform, AI(53).transform.parent);
        // Talking to the antenna man after the red window is open finishes task 17; after the
        // restart, the frame, the open window and character 53's parent are all restored.
        Play("click AntennaMan53", "wait 0.2");
        Assert.True(Story.finishTaskDic.ContainsKey(17));

        Restart();
        Play("click BtnLv", "click BtnLv1", "wait 2");
        Assert.Contains("Right1", Play("show frame"));
        Assert.Contains("Open [window_open]", Play("show RedWindowStory"));
        Assert.Same(Scenes.pCenter.transform, AI(53).transform.parent);
    }

    [Fact]
    public void CarsLeavingTheCrossingLetThePeopleCrossThenTheOtherRoadGoes()
    {
        City();
        var light = Host.FindPath("TrafficLight").GetComponent<TrafficLightControl>();
        // Lists, comma-joined, the names of the three light children that currently exist, so one
        // string shows which lights are lit.
        string Lights() => string.Join(",", new[] { "traffic_people", "traffic_car1", "traffic_car2" }.Where(n => T("TrafficLight/" + n) != null));
        Assert.Equal("traffic_car1", Lights());
        var car1 = T("Car1");
        WaitFor(() => light.lightType == TrafficLightType.traffic_people);
        // The first car out is Car1, its tail just past the crossing's edge.
        Assert.InRange(car1.position.x, -1125f, -1100f);
        Assert.Equal("traffic_people", Lights());
        // The people light lasts between 2.9 s and 3.1 s before the second road gets its green.
        Play("wait 2.9");
        Assert.Equal("traffic_people", Lights());
        Play("wait 0.2");
        Assert.Equal("traffic_car2", Lights());
        var car2 = T("Car2");
        WaitFor(() => light.lightType == TrafficLightType.traffic_people);
        // Car2 must be between x = -1300 and -1275 when the light turns to people.
        Assert.InRange(car2.position.x, -1300f, -1275f);
        Play("wait 3.1");
        Assert.Equal("traffic_car1", Lights());
    }

    [Fact]
    public void TheRobberyRunsFromTheGarageToTheArrestAndRestores()
    {
        City();
        // The garage only gives the locked text until Boss108 starts task 2 at step 2012 and
        // TaskIcon7 appears.
        Assert.Contains("A locked garage.", Play("click Garage", "show"));
        Play("click BtnBgL", "wait 0.5", "click Boss108", "wait 1.1");
        Assert.Equal(2012, Story.taskDic[2]);
        Assert.Contains("He knocked that kid over", Play("show PeopleMostTop"));
        Assert.NotNull(T("TaskIcon7"));
        // The bag game (7) is won as its own tests play it; its win goes on from 2013.
        Win(7);
        Assert.Equal(2013, Story.taskDic[2]);
        // Saved in the middle of a timed step, the story goes on from it after a restart.
        Restart();
        Play("click BtnLv", "click BtnLv1", "wait 2");
        Assert.Equal(2013, Story.taskDic[2]);
        // After the restart the story resumes at 2013 and reaches 2014 within 2.1 s.
        Play("wait 2.1");
        Assert.Equal(2014, Story.taskDic[2]);

        // The garage click now gives a new line, moves task 2 to 2016 and shows TaskIcon8.
        Assert.Contains("Whispers behind the garage door", Play("click Garage", "show"));
        Assert.Equal(2016, Story.taskDic[2]);
        Assert.NotNull(T("TaskIcon8"));
        Play("click BtnBgL", "wait 0.5");
        // Winning game 8 removes the garage door and moves task 2 to 2017; 4.2 s later the loading
        // panel is open, and after one more second the story is at 2025.
        Win(8);
        Assert.Null(T("Garage/Door"));
        Assert.Equal(2017, Story.taskDic[2]);
        Play("wait 4.2");
        Assert.True(UI.IsPanelOpen(PanelName.LoadingPanel));
        Play("wait 1");
        Assert.Equal(2025, Story.taskDic[2]);
        Assert.NotNull(T("CarPoliceStory"));
        Assert.NotNull(T("RobberMan110"));
        Assert.Equal(Point("JPBossOver"), AI(108).transform.position);
        Assert.Same(Scenes.pCenter.transform, AI(105).transform.parent);

        // After the restart, step 2025 comes back with the police car, the robber, the door still
        // gone and police 89 at JPPoliceBOver.
        Restart();
        Play("click BtnLv", "click BtnLv1", "wait 2");
        Assert.Equal(2025, Story.taskDic[2]);
        Assert.NotNull(T("CarPoliceStory"));
        Assert.NotNull(T("RobberMan110"));
        Assert.Null(T("Garage/Door"));
        Assert.Equal(Point("JPPoliceBOver"), AI(89).transform.position);
        // Clicking the boss moves task 2 to 2026; 2.1 s later it is at 2027 and task 2 is
        // finished.
        Play("click Boss108", "wait 1.1");
        Assert.Equal(2026, Story.taskDic[2]);
        Play("wait 2.1");
        Assert.Equal(2027, Story.taskDic[2]);
        Assert.True(Story.finishTaskDic.ContainsKey(2));
    }

    [Fact]
    public void TheFollowButtonMakesTheCameraFollowThePoliceAndLetsGo()
    {
        City();
        var cam = MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform;
        Assert.Contains("Text \"镜头跟随关\"", Play("show BtnFollowAI"));
        Assert.Contains("Text \"镜头跟随开\"", Play("click BtnFollowAI", "wait 2", "show BtnFollowAI"));
        // Following turns camera panning off and targets PoliceB89 alone; two seconds later the
        // camera is within 40 units of the police on x and on y.
        Assert.Contains("targets=[PoliceB89] pan=off", Play("show camera"));
        var police = AI(89).transform.position;
        Assert.True(Mathf.Abs(cam.position.x - police.x) < 40 && Mathf.Abs(cam.position.y - police.y) < 40);
        Assert.Contains("Text \"镜头跟随关\"", Play("click BtnFollowAI", "show BtnFollowAI"));
        // Turning it off clears the targets and turns panning back on, and the camera then stays
        // exactly where it was for 2 s.
        Assert.Contains("targets=[] pan=on", Play("show camera"));
        var held = cam.position;
        Play("wait 2");
        Assert.Equal(held, cam.position);
    }
}
