/*
 * Plays mini games 6, 1, 9 and 11, opening them through OpenLittleGame, and in one test through
 * the city story and a task icon. The tests check the moves each game allows and what a win does.
 * Drags and clicks are sent to scene paths through Play. Get and Active read components and check
 * whether a path is active, and AssertWon waits for the result panel and the controller's Finished
 * flag.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>Issue: mini games part 2 (Klotski 6, the photo puzzle 1, the house games 9 and 11) in the shell.</summary>
public class LittleGame2Tests : GameTest
{
    /// <summary>
    /// FindPath finds only active objects, so the path must be active here.
    /// </summary>
    T Get<T>(string path) where T : Component => Host.FindPath(path).GetComponent<T>();
    /// <summary>
    /// Returns false both when the path is missing and when it is inactive.
    /// </summary>
    bool Active(string path) => Host.FindPath(path) != null;

    void AssertWon()
    {
        // WaitFor polls in 0.1-second steps, for up to 30 seconds of game time, and fails if the
        // panel never opens.
        WaitFor(() => UI.IsPanelOpen(PanelName.LittleGameResultPanel));
        Assert.True(Find<LittleGameCtrlBase>().Finished);
    }

    [Fact]
    public void KlotskiBlocksSlideAlongTheirAxisOnlyIntoFreeCells()
    {
        OpenLittleGame(6);
        var grid = Find<KlotskiGameCtrl>().gridFill;
        // Lists a block's cells as "x,y" pairs from its woodFiled.
        string Cells(string block) => string.Join(" ", Get<KlotskiItem>(block).woodFiled.Select(c => c[0] + "," + c[1]));
        // The horizontal block moves along x only, so its vertical drag is ignored, and the
        // vertical block ignores its sideways drag.
        Play("drag WoodX6 88 0", "drag WoodX6 0 88", "drag WoodY6 -88 0");
        Assert.Equal("3,2 4,2", Cells("WoodX6"));
        Assert.Equal("5,1 5,2", Cells("WoodY6"));
        // The red block is dragged three cells' length, but it moves only as far as the free cells
        // allow, ending on 3,3 and 3,4.
        Play("drag WoodYRed 0 -264");
        Assert.Equal("3,3 3,4", Cells("WoodYRed"));
        Assert.Equal(0, grid[3, 5]);
        Assert.Equal(1, grid[3, 3]);
        // The block's local position is snapped to its cells.
        Assert.Equal(new Vector3(44, 88, 0), Host.FindPath("WoodYRed").transform.localPosition);
        // The checks expect 28 filled cells in gridFill after the moves.
        Assert.Equal(28, grid.Cast<int>().Sum());
    }

    [Fact]
    public void KlotskiFromThePuzzleMansIconToTheEndOfTask7()
    {
        City();
        // Clicking PuzzleMan81 starts task 7 at step 701 and shows the game's task icon.
        Play("click PuzzleMan81", "wait 1.5");
        Assert.Equal(701, Story.taskDic[7]);
        Assert.Contains("TextTip \"A pile of planks", Play("click TaskIcon6", "show"));
        Play("click BtnSure", "wait 1.2");
        // These moves clear the red block's way down, but the game is not won until it leaves.
        foreach (var move in new[] { "WoodY6 0 -88", "WoodX6 88 0", "WoodYRed 0 -176", "WoodX3 264 0", "WoodYRed 0 176",
            "WoodY4 0 176", "WoodX2 176 0", "WoodY3 0 264", "WoodX2 -88 0", "WoodX5 -88 0", "WoodX6 -264 0",
            "WoodY5 0 88", "WoodY6 0 88", "WoodX4 176 0" })
            Play("drag " + move);
        Assert.False(Find<LittleGameCtrlBase>().Finished);
        // The last drag sends the red block out through the exit, and the wait lets it slide to y
        // = -600.
        Play("drag WoodYRed 0 -352", "wait 2.2");
        Assert.Equal(-600, Host.FindPath("WoodYRed").transform.localPosition.y);
        AssertWon();
        // Closing the result panel lets the story go on with its line, and then task 7 finishes at
        // step 705 and the icon goes away.
        Play("click BtnCancle", "wait 0.5");
        Assert.Contains("Text \"It slid right out!", Play("show scene"));
        Play("wait 2");
        Assert.Equal(705, Story.taskDic[7]);
        Assert.True(Story.finishTaskDic.ContainsKey(7));
        Assert.False(Active("TaskIcon6"));
    }

    [Fact]
    public void PhotoPiecesFitTheirOwnSlotsAndAMissStaysWhereDropped()
    {
        OpenLittleGame(1);
        Vector3 Pos(string path) => Host.FindPath(path).transform.position;
        void DragTo(int piece, string target)
        {
            // The world-space offset is divided by UIRoot's scale so that the drag command gets it
            // in UIRoot units.
            var delta = (Pos(target) - Pos("Pieces/" + piece)) * (1 / Host.UIRoot.lossyScale.x);
            Play($"drag Pieces/{piece} {delta.x} {delta.y}");
        }
        // The six pieces start on six different spots.
        var spots = Enumerable.Range(0, 6).Select(i => Host.FindPath("Pieces/" + i).transform.localPosition).ToList();
        Assert.Equal(6, spots.Distinct().Count());
        // Piece 0 dropped on slot 1 is not its own slot: it stays where it was dropped and can
        // still be dragged.
        DragTo(0, "Slots/1");
        Assert.True(Pos("Slots/1") == Pos("Pieces/0"));
        Assert.True(Host.FindPath("Pieces/0").GetComponent<PhotoGameDragPic>().canDrag);
        for (int i = 0; i < 6; i++)
        {
            DragTo(i, "Slots/" + i);
            Assert.True(Pos("Slots/" + i) == Pos("Pieces/" + i));
        }
        AssertWon();
    }

    [Fact]
    public void HouseOneCatBringsTheKeyAndTheOldManOpensTheLockedRoom()
    {
        // The man must be walking his loop on level 2 before the objects are used.
        OpenLittleGame(9);
        var game = Find<HVGameOne>();
        var man = game.mPeople;
        WaitFor(() => man.mState == HVGamePeopleCtrl.PeopleState.InLoopWalk && man.hlv == 2);
        // The chest and the ball send the cat out until it reaches x = 470.
        Play("click BtnBottomChestTL", "click BtnBall");
        WaitFor(() => game.mCat.mRt.anchoredPosition.x == 470);
        Play("click BtnPhone");
        WaitFor(() => Get<HvTriggerObj>("BtnPhone").mCount == 1);
        // Once the phone's action has run, only the ball is still waiting to trigger.
        Assert.Equal(new[] { "BtnBall" }, game.willTrigger.Select(t => t.name));
        // The doorbell finishes the game: the man ends at x = 720 holding the item, the key is
        // gone, and the locked door's marker is hidden.
        Play("click BtnDoorbell");
        AssertWon();
        Assert.Equal(720, man.mRt.anchoredPosition.x);
        Assert.False(Active("Bottom/key"));
        Assert.False(Active("BtnDoorLocked/Show"));
        Assert.Equal("arm_r_item_001", man.mSpine.Skeleton.Attachments["arm_r_item"]);
    }

    [Fact]
    public void SafeRefusesAWrongCode()
    {
        OpenLittleGame(11);
        // Five digits are pressed but the display holds four, so the fifth press is dropped.
        Play("click BtnSafeBox", "click Grid/1/Image", "click Grid/2/Image", "click Grid/3/Image", "click Grid/4/Image", "click Grid/5/Image");
        Assert.Contains("Text \"1234\"", Play("show PartSecret"));
        // A wrong code plays errorWarning and clears the display, and the safe stays shut, its
        // Show marker still active.
        var seen = Play("click Grid/Sure/Image", "show audio", "show PartSecret", "wait 2");
        Assert.Contains("errorWarning", seen);
        Assert.DoesNotContain("1234", seen);
        Assert.True(Active("BtnSafeBox/Show"));
    }

    [Fact]
    public void HouseTwoKnifeDroppedOnTheWayUpIsTheTaskOnArrival()
    {
        OpenLittleGame(11);
        var game = Find<HVGameTwo>();
        var man = game.mPeople;
        var knife = Get<HvTriggerObj>("BtnKnife");
        // Using the helmet first starts the man's climb.
        Play("click BtnHelmet");
        WaitFor(() => Get<HvTriggerObj>("BtnHelmet").mCount == 1);
        WaitFor(() => man.hlv == 1 && man.mRt.anchoredPosition.x > 0);
        // The knife is clicked while he is on level 1 and past x = 0, and it is queued in
        // willTrigger.
        Play("click BtnKnife", "wait 0.7");
        Assert.Equal(new[] { knife }, game.willTrigger);
        WaitFor(() => man.hlv == 2);
        Play("wait 0.5");
        // Half a second after he reaches level 2, the queued knife is his task, and its action
        // runs once.
        Assert.Equal(HVGamePeopleCtrl.PeopleState.InTask, man.mState);
        WaitFor(() => knife.mCount == 1);
    }

    [Fact]
    public void HouseTwoHelmetDroppedOnTheWayUpLeavesTheKnifeWorking()
    {
        OpenLittleGame(11);
        var man = Find<HVGameTwo>().mPeople;
        var helmet = Get<HvTriggerObj>("BtnHelmet");
        Play("click BtnHelmet");
        WaitFor(() => helmet.mCount == 1);
        // The helmet is used twice before he reaches level 2.
        Play("click BtnHelmet");
        WaitFor(() => helmet.mCount == 2);
        WaitFor(() => man.mState == HVGamePeopleCtrl.PeopleState.InLoopWalk && man.hlv == 2);
        Play("click BtnKnife", "wait 0.7");
        // On his loop on level 2, a knife click makes it his task at once.
        Assert.Equal(HVGamePeopleCtrl.PeopleState.InTask, man.mState);
    }

    [Fact]
    public void HouseTwoKnifeDodgedOnTheWayUpBecomesTheNextTask()
    {
        OpenLittleGame(11);
        var man = Find<HVGameTwo>().mPeople;
        Play("click BtnHelmet");
        WaitFor(() => Get<HvTriggerObj>("BtnHelmet").mCount == 1);
        float knife = Host.FindPath("BtnKnife").GetComponent<RectTransform>().anchoredPosition.x;
        // The knife is clicked when the man is within 28 units of it on level 1, so he dodges it
        // and says so. Its action still runs once later.
        WaitFor(() => man.hlv == 1 && Mathf.Abs(man.mRt.anchoredPosition.x - knife) <= 28);
        Assert.Contains("A knife nearly hit me!", Play("click BtnKnife", "wait 1.1", "show mainCharact"));
        WaitFor(() => Get<HvTriggerObj>("BtnKnife").mCount == 1);
    }

    [Fact]
    public void HouseTwoHurtBurglarAndMouseWithTheGoldThenThePolice()
    {
        OpenLittleGame(11);
        var game = Find<HVGameTwo>();
        var man = game.mPeople;
        var mouse = game.mAnimal;
        Play("click BtnHelmet");
        WaitFor(() => man.hlv == 1);
        // This code empties the safe and hides its Show marker.
        Play("click BtnSafeBox", "click Grid/1/Image", "click Grid/9/Image", "click Grid/8/Image", "click Grid/7/Image", "click Grid/Sure/Image");
        WaitFor(() => !Active("BtnSafeBox/Show"));
        CloseDialog();
        Play("click BtnCookies");
        // The cookies change the mouse's skin to B, and later the safe closes again once the man
        // is on level 2.
        WaitFor(() => mouse.GetComponent<SkeletonGraphic>().Skeleton.Skin?.Name == "B");
        WaitFor(() => Active("BtnSafeBox/Show") && man.hlv == 2);
        Play("click BtnBottomLight", "click BtnHelmet");
        Assert.False(Active("BtnBottomLight/Show"));
        float knife = Host.FindPath("BtnKnife").GetComponent<RectTransform>().anchoredPosition.x;
        WaitFor(() => man.hlv == 1 && Mathf.Abs(man.mRt.anchoredPosition.x - knife) <= 28);
        // The light and the helmet are used, then the knife is dropped close to the man on level
        // 1, which leaves him in hurt_loop.
        Play("click BtnKnife", "wait 2");
        Assert.Equal("hurt_loop", man.mSpine.AnimationState.GetCurrent(0).Animation.Name);
        CloseDialog();
        // The donut brings the mouse down with the gold, and the gun then calls the police, which
        // wins the game.
        Play("click BtnDonut");
        WaitFor(() => game.mAnimalState == HVGameTwo.MouseState.ShowInBottom);
        Assert.Contains("TextMsgL \"The mouse has carried the gold", Play("show"));
        CloseDialog();
        Play("click BtnGun", "wait 5");
        Assert.Contains("Text \"Police! Don't move!\"", Play("show Police"));
        AssertWon();
    }
}
