/*
 * Drives the first group of city scene objects through command scripts passed to Play, then checks
 * transform positions and parents, animation states, the audio list and task progress, polling
 * with WaitFor where timing varies. Three static helpers shorten lookups: Thief reads the story's
 * thief game control, Finished asks the task data manager whether a task id is in its finished
 * list, and Node returns the world position of a named child under the A* object's AnimalNodes.
 * Every test starts with City(), and some call Restart() and reload level 1 to check that progress
 * survives. Fixed waits sit just before and just after a timed change, so the pair of checks
 * brackets when it happens.
 */
using System;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>Issue 9: city scene objects, part 1 (animals, plants, sewers and the thief hunt).</summary>
public class SceneObjectsPart1Tests : GameTest
{
    static ThiefGameControl Thief => Story.thiefGame;
    static bool Finished(int task) => MSingleton<TaskDataManaer>.Ins.taskFinishedList.Contains(task);
    /// <summary>
    /// Transform.Find returns null for a missing name, so a misspelt node fails here with a
    /// NullReferenceException rather than a wrong position.
    /// </summary>
    static Vector3 Node(string name) => Scenes.aStar.transform.Find("AnimalNodes/" + name).position;

    [Fact]
    public void AnimalsWalkTheirRoutesAndAnswerClicks()
    {
        City();
        var dog = T("Dog");
        // Waiting until the dog is past DogNode2's x catches it on a rightward leg, where the
        // check below expects CarB shown with positive x scale and CarA absent.
        WaitFor(() => dog.position.x > Node("DogNode2").x);
        Assert.True(T("Dog/Child/CarB").localScale.x > 0 && T("Dog/Child/CarA") == null);
        // The dog must still be on DogNode1 after 2.8 s and must have moved off after 3.3 s, so
        // its pause there ends between those two times.
        WaitFor(() => dog.position == Node("DogNode1"));
        Play("wait 2.8");
        Assert.Equal(Node("DogNode1"), dog.position);
        Play("wait 0.5");
        Assert.True(dog.position.x > Node("DogNode1").x);
        // On the return leg the pair swaps: CarA is shown with negative x scale and CarB is gone.
        Assert.True(T("Dog/Child/CarA").localScale.x < 0 && T("Dog/Child/CarB") == null);

        // The "\r" characters are removed so the expected two-line text, which uses only "\n",
        // also matches output with Windows line endings.
        Assert.Contains("PhizChat [bubble_PhizChat] pos=(-1310, 360)\n    Image [phiz_7]",
            Play("click Turtle", "show PeopleMostTop").Replace("\r", ""));
        Play("click Fish", "click Marmot", "click BirdTree", "click MonkeyTree", "click Bush1");
        // The audio list is read once, after all five clicks, so it only shows that each clip
        // played at some point during them.
        var audio = Play("show audio");
        foreach (var clip in new[] { "marmotBigVoice1", "treeVoice", "birdVoice", "littleMonkeyVoice", "clickGrass", "ladyBirdVoice" })
            Assert.Contains(clip, audio);
        Assert.Contains("Fish [fish] anim=yu_play", Play("show Fish"));
        // Bird and Ladybird are never clicked here, so their play states come from the other
        // clicks.
        Assert.True(State(T("Marmot"), "play") && State(T("Bird"), "play") && State(T("Ladybird"), "play"));
        Assert.NotNull(T("BirdTree/LeafRoot/ParticleLeaf(Clone)"));
        Assert.NotNull(T("MonkeyTree/LeafRoot/ParticleFlowerLeaf(Clone)"));
        // Five seconds later the fish and the marmot are back in their idle states.
        Play("wait 5");
        Assert.True(State(T("Fish"), "yu_idle") && State(T("Marmot"), "idle"));
    }

    [Fact]
    public void TheCatsWalkRunsOnAlongAStraightLeg()
    {
        City();
        var cat = T("Cat1");
        var walk = T("Cat1/Child/CarA").GetComponent<SkeletonGraphic>().AnimationState;
        // The condition holds only while the cat is on the vertical leg below CatNode2, so the
        // track entry read next belongs to that leg.
        WaitFor(() => cat.position.x == Node("CatNode2").x && cat.position.y < Node("CatNode2").y);
        var entry = walk.GetCurrent(0);
        Play("wait 0.5");
        Assert.True(cat.position.y > Node("CatNode3").y);
        // The same TrackEntry instance half a second later shows the walk animation was not set
        // again while the cat moved up past CatNode3.
        Assert.Same(entry, walk.GetCurrent(0));
        Assert.Equal("walk", entry.Animation.Name);
    }

    [Fact]
    public void TheFallingAppleLetsTheTurtleOutOfTheSewer()
    {
        City();
        var turtle = T("Turtle");
        // At the start the turtle is parented under "jinggai"; the checks below follow it to
        // PeopleTop once the apple falls and then to PeopleBottom once task 10 is done.
        Assert.Equal("jinggai", turtle.parent.name);
        Play("click XiaShuiDaoTurtle");
        Assert.True(State(T("XiaShuiDaoTurtle/ManholeCover"), "ManholeCover_open_idle"));
        // Task 10 finishes only when the cover is open and the apple falls; the apple object is
        // gone once the turtle has been moved.
        Play("click AppleTree");
        Assert.True(State(T("AppleTree/apple"), "apple_fall"));
        Assert.Contains("treeVoice", Play("show audio"));
        Play("wait 1.6");
        Assert.Equal("PeopleTop", turtle.parent.name);
        Assert.True(State(T("XiaShuiDaoTurtle/ManholeCover"), "ManholeCoverIdle"));
        WaitFor(() => Finished(10));
        Assert.Equal("PeopleBottom", turtle.parent.name);
        Assert.Null(T("AppleTree/apple"));
        WaitFor(() => turtle.position == Node("Turtle8"));
        Assert.Contains("Text_happiness \"2\"", Play("wait 1", "show"));

        // After the restart and reload of level 1, the finished task must leave no turtle and no
        // apple, and the happiness of 2 must be kept.
        Restart();
        Play("click BtnLv", "click BtnLv1", "wait 2");
        Assert.Null(T("Turtle"));
        Assert.Null(T("AppleTree/apple"));
        Assert.Contains("Text_happiness \"2\"", Play("show"));
    }

    [Fact]
    public void TheCatSentAfterTheSewerMouseWinsTheFight()
    {
        City();
        Play("click XiaShuiDaoMouse");
        Assert.Contains("mouseVoice", Play("show audio"));
        Assert.Equal("PeopleCenter", T("FightMouse").parent.name);
        // The second argument gives WaitFor a longer limit, because the mouse's phiz_5 bubble
        // comes only after it has walked for a while.
        WaitFor(() => Play("show PeopleMostTop").Contains("phiz_5"), 6);
        Play("click Cat1", "wait 1");
        // One second after the first click the cat's speed is 0; the second click, 3.1 s after the
        // first, sends it to the mouse.
        Assert.Equal(0, T("Cat1").GetComponent<CatPathControl>().speed);
        Play("wait 2.1", "click Cat1");
        WaitFor(() => T("FightEffect") != null, 3);
        var fight = Play("show FightEffect");
        // The fight effect must hold the cat in slot a1 at x = -40 and the mouse in slot a2 at x =
        // 40, with no human in it.
        Assert.Contains("a1 pos=(-40, 0)\n    cat", fight.Replace("\r", ""));
        Assert.Contains("a2 pos=(40, 0)\n    mouse", fight.Replace("\r", ""));
        Assert.DoesNotContain("human", fight);
        Assert.Equal("PeopleMostTop", T("FightEffect").parent.name);
        Assert.Equal(Node("CatMouseNode"), T("FightEffect").position);
        Assert.Contains("fightVoice", Play("show audio"));
        Play("key F");
        // After the F key the full paths p1/a1/cat and p2/a2/mouse must still resolve.
        Assert.NotNull(T("FightEffect").Find("p1/a1/cat"));
        Assert.NotNull(T("FightEffect").Find("p2/a2/mouse"));
        // After 2.1 s the effect is removed, the cat remains in the scene and task 6 is finished.
        Play("wait 2.1");
        Assert.Null(T("FightEffect"));
        Assert.NotNull(T("Cat1"));
        Assert.True(Finished(6));
        Assert.Contains("Text_happiness \"2\"", Play("wait 1.5", "show"));
    }

    [Fact]
    public void AMissedChanceLetsTheNextSewerMouseWalkAgain()
    {
        City();
        // A mouse left alone for 12 s is gone, which is the missed chance.
        Play("click XiaShuiDaoMouse", "wait 12");
        Assert.Null(T("FightMouse"));
        // The sewer is clicked twice, and half a second later the next mouse stands on Mouse1; two
        // seconds later it has walked to the right of it.
        Play("click XiaShuiDaoMouse", "click XiaShuiDaoMouse", "wait 0.5");
        Assert.Equal(Node("Mouse1"), T("FightMouse").position);
        Play("wait 2");
        Assert.True(T("FightMouse").position.x > Node("Mouse1").x);
        WaitFor(() => Play("show PeopleMostTop").Contains("phiz_5"), 6);
    }

    [Fact]
    public void ThePlumberRisesFromTheSewerAndLeavesAfterHisPipes()
    {
        City();
        // The plumber's steps come after the turtle's task, so task 10 is finished first.
        Play("click AppleTree");
        WaitFor(() => Finished(10));
        var man = T("ManholeCoverMan83");
        var cover = T("XiaShuiDaoTurtle");
        Play("click XiaShuiDaoTurtle");
        Assert.Contains("manholeCover", Play("show audio"));
        Assert.True(State(T("XiaShuiDaoTurtle/ManholeCover"), "ManholeCover_open"));
        Play("wait 2.1");
        // Once the cover has been open for 2.1 s, the man stands exactly 50 units below the
        // cover's position.
        Assert.Equal(cover.position - new Vector3(0, 50, 0), man.position);
        Assert.Contains("Image [phiz_6]", Play("show PeopleMostTop"));
        // Sibling index 0 draws the cover first in the UI, so it lies behind the man coming out of
        // it.
        Assert.Equal(0, cover.Find("ManholeCover").GetSiblingIndex());

        Play("click ManholeCoverMan83", "wait 1.1");
        // Clicking the man, and waiting 1.1 s, sets task 15 to step 601.
        Assert.Equal(601, Story.taskDic[15]);
        // TaskIcon4 and BtnSure open the pipe game, which SolvePipes completes; BtnCancle then
        // closes its result.
        Play("wait 4", "click TaskIcon4", "click BtnSure", "wait 1.2");
        SolvePipes();
        WaitFor(() => T("BtnCancle") != null);
        Play("click BtnCancle", "wait 1.2");
        // After the game the man stands on ManholeCoverNode1 under PeopleTop, and task 15 finishes
        // within 4 s with the cover back to idle.
        Assert.Equal(Scenes.FindNode("ManholeCoverNode1").position, man.position);
        Assert.Equal("PeopleTop", man.parent.name);
        WaitFor(() => Finished(15), 4);
        Assert.True(State(T("XiaShuiDaoTurtle/ManholeCover"), "ManholeCoverIdle"));
    }

    [Fact]
    public void ThePetRunsFromTheBushItHidesIn()
    {
        City();
        var pet = T("FindPet").GetComponent<FindPetLGControl>();
        var hide = pet.nowHideTree;
        // At the start the pet sits exactly on its hiding bush's anchored position.
        Assert.Equal(hide.GetComponent<RectTransform>().anchoredPosition, pet.mRt.anchoredPosition);
        Assert.Contains("did nothing", Play("click FindPet"));
        // List.Find takes the first bush that is not the current one, so the scene needs at least
        // two hiding bushes.
        var other = pet.mCanHideTrees.Find(b => b != hide);
        Play("click " + other.name);
        Assert.Same(hide, pet.nowHideTree);
        // Only a click on the bush the pet is in makes it run: it plays mouseVoice, picks another
        // bush and shows its skeleton while moving.
        Play("click " + hide.name);
        Assert.Contains("mouseVoice", Play("show audio"));
        Assert.NotSame(hide, pet.nowHideTree);
        Assert.True(pet.GetComponent<SkeletonGraphic>().enabled);
        Play("wait 2");
        // Two seconds later it sits on the new bush's anchored position with its skeleton hidden
        // again.
        Assert.Equal(pet.nowHideTree.GetComponent<RectTransform>().anchoredPosition, pet.mRt.anchoredPosition);
        Assert.False(pet.GetComponent<SkeletonGraphic>().enabled);
    }

    /// <summary>Takes the thief task from the fish seller (Resident63).</summary>
    void TakeThiefTask()
    {
        // The 1.1 s wait lets the dialog give the task, after which task 18 is at step 1801 and
        // the progress text shows 0/9.
        Play("click Resident63", "wait 1.1");
        Assert.Equal(1801, Story.taskDic[18]);
        Assert.Contains("TextThifeProgress \"0/9\"", Play("show"));
    }

    [Fact]
    public void FindingTheNineThiefCatsFinishesTheHunt()
    {
        City();
        TakeThiefTask();
        // Five seconds after the task is taken, the hint and the timer text "19" are on screen.
        var tip = Play("wait 5", "show");
        Assert.Contains("TextThiefTip \"Find the hidden thief cats!\"", tip);
        Assert.Contains("Time \"19\"", tip);
        // Each CatDoor and ChaoShiCatDoor is clicked twice: the first click opens the door, the
        // second finds the cat. With Cat1 and FindCat2, 4, 5 and 7, this makes eight cats.
        Play("click Cat1", "click CatDoor1", "click CatDoor1", "click FindCat2", "click CatDoor3", "click CatDoor3",
            "click ChaoShiCatDoor", "click ChaoShiCatDoor", "click FindCat4", "click FindCat5", "click FindCat7");
        Assert.Contains("TextThifeProgress \"8/9\"", Play("show"));
        // The ninth cat plays clickThief, but task 18 is finished only after 1.2 s.
        Assert.Contains("clickThief", Play("click FindCat8", "show audio"));
        Assert.False(Finished(18));
        Play("wait 1.2");
        Assert.True(Finished(18));
        var end = Play("wait 3", "show");
        Assert.Contains("ImageHeadL [head_63]", end);
        Assert.Contains("TextMsgL \"All nine of them!", end);
        // The finished hunt raises happiness to 12, and the same value is saved under
        // Player_task_grad1.
        Assert.Contains("Text_happiness \"12\"", end);
        Assert.Equal(12, PlayerPrefs.GetInt("Player_task_grad1"));
    }

    [Fact]
    public void CatsCountOnlyDuringTheHuntAndOnlyOnce()
    {
        City();
        // Before the task is taken, cat clicks count nothing, but the door still opens (its Child
        // is gone); the next click closes it again, so the hunt starts with the door closed.
        Play("click FindCat4", "click CatDoor1");
        Assert.Equal(0, Thief.GetCatCount());
        Assert.Null(T("CatDoor1/Child"));
        Play("click CatDoor1");
        TakeThiefTask();
        Play("click FindCat4", "click FindCat4", "click Cat1");
        // FindCat4 clicked twice counts once, and Cat1 adds the second cat.
        Assert.Equal(2, Thief.GetCatCount());
        // The first door click during the hunt only opens the door, leaving the count at 2; the
        // second click counts its cat, making 3.
        Play("click CatDoor1");
        Assert.Equal(2, Thief.GetCatCount());
        Assert.Null(T("CatDoor1/Child"));
        Play("click CatDoor1");
        Assert.Equal(3, Thief.GetCatCount());
        Assert.Null(T("CatDoor1/Child"));
        // The supermarket door is clicked twice, as before, and FindCat6 brings the count to 4,
        // shown as 4/9.
        Play("click ChaoShiCatDoor", "click ChaoShiCatDoor", "click FindCat6");
        Assert.Equal(4, Thief.GetCatCount());
        Assert.Contains("TextThifeProgress \"4/9\"", Play("show"));
    }

    [Fact]
    public void TheHintComesAfterFiveSecondsAndAgainAMinuteAfterAFind()
    {
        City();
        TakeThiefTask();
        // The hint appears between 4.8 s and 5.1 s after the task is taken, and the tip image is
        // gone again by 8.1 s.
        Assert.DoesNotContain("FindThiefTime", Play("wait 4.8", "show"));
        var hint = Play("wait 0.3", "show");
        Assert.Contains("ThiefTip [thief_tip]", hint);
        Assert.Contains("Time \"19\"", hint);
        Assert.DoesNotContain("ThiefTip", Play("wait 3", "show"));
        // The timer reads "19" at 5.1 s and "09" at 15.1 s, so it counts down one per second and
        // is shown with two digits.
        Assert.Contains("Time \"09\"", Play("wait 7", "show FindThiefTime"));
        // Finding a cat hides the timer; it returns between 59.8 s and 60.2 s after the find and
        // is gone again 20 s later.
        Play("click FindCat5");
        Assert.DoesNotContain("FindThiefTime", Play("show"));
        Assert.DoesNotContain("FindThiefTime", Play("wait 59.8", "show"));
        Assert.Contains("Time \"19\"", Play("wait 0.4", "show"));
        Assert.DoesNotContain("FindThiefTime", Play("wait 20", "show"));

        var tips = new System.Collections.Generic.List<int>();
        // Each ShowThiefTip argument is collected in order: after 60 s one 0 arrives, Friend24
        // adds a 1, and a second later another 0 comes with the timer back at "19".
        EventDispatcher.Add<int>(Events.UIEvent.ShowThiefTip, tips.Add);
        Play("wait 60");
        Assert.Equal(new[] { 0 }, tips);
        Play("click Friend24", "wait 0.5");
        Assert.Equal(new[] { 0, 1 }, tips);
        Play("wait 1");
        Assert.Equal(new[] { 0, 1, 0 }, tips);
        Assert.Contains("Time \"19\"", Play("show"));
        // The handler is removed so it stops collecting ShowThiefTip events after this test.
        EventDispatcher.Remove<int>(Events.UIEvent.ShowThiefTip, tips.Add);
    }

    [Fact]
    public void BoxTriggersMoveTheCatBetweenLayersAndHeadBringsItToTheFront()
    {
        City();
        var cat = T("Cat1");
        var center = Scenes.pCenter.transform;
        // On CatNode2's horizontal leg, past x = -810, the cat is under pCenter and is its last
        // child, so it is drawn in front of the others.
        WaitFor(() => cat.position.y == Node("CatNode2").y && cat.position.x > -810);
        Assert.Same(center, cat.parent);
        Assert.Equal(center.childCount - 1, cat.GetSiblingIndex());
        // On CatNode3's vertical leg below y = 610 it is under pBottom, and back on CatNode1's leg
        // above y = 630 it is under pCenter again.
        WaitFor(() => cat.position.x == Node("CatNode3").x && cat.position.y < 610);
        Assert.Same(Scenes.pBottom.transform, cat.parent);
        WaitFor(() => cat.position.x == Node("CatNode1").x && cat.position.y > 630);
        Assert.Same(center, cat.parent);
    }
}
