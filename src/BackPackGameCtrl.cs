/*
 * Runs a packing puzzle: items start under one parent, and each click moves an item into the pack
 * grid or back out again. Each item's nowIndex records its place in the pack. After every move,
 * CheckWin compares each item's nowIndex with its shouldBeIndex. When all of them match, a
 * coroutine blocks further clicks, plays the finish animation and reports a win after two seconds.
 * Init must run before any click or reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackPackGameCtrl : LittleGameCtrlBase
{
    private Transform mOldRoot;
    private Transform mPackRoot;

    private List<BackPackItem> needFillList;
    private Image immagPack;
    private Animator mAnim;

    private void Awake()
    {
    }

    public override void Init()
    {
        base.Init();
        mOldRoot = transform.Find("ImageBack/ButtonOldRoot");
        mPackRoot = transform.Find("ImageBack/ButtonGrid");
        needFillList = new List<BackPackItem>();
        immagPack = transform.Find("ImageBack/ImagePack").GetComponent<Image>();
        mAnim = transform.GetComponent<Animator>();

        for(int i = 0; i < mOldRoot.childCount; i++) {
            Transform target = mOldRoot.GetChild(i);

            var item = target.GetComponent<BackPackItem>();
            item.Init();
            needFillList.Add(item);
            UIEventListener.Get(target.gameObject).onClick += OnPackBtnClick;
        }
    }

    private void ResetOneItem(BackPackItem item) {
        // Moving the item out first means the renumbering loop below no longer counts it.
        item.transform.SetParent(mOldRoot);
        item.rectTrans.anchoredPosition = item.oldPos;
        item.inPack = false;
        item.nowIndex = -1;
        // The items left in the pack close up, so they are numbered again from 1 in their order.
        for (int i = 0; i < mPackRoot.childCount; i++) {
            mPackRoot.GetChild(i).GetComponent<BackPackItem>().nowIndex = i + 1;
        }
    }

    private void PutItemToPack(BackPackItem item) {
        // The index is taken before reparenting, so with two items already in the grid the new one
        // gets 3, and SetParent appends it as the last child to match.
        item.nowIndex = mPackRoot.childCount + 1;
        item.transform.SetParent(mPackRoot);
        item.inPack = true;
        CheckWin();
    }

    public override void ResetGame()
    {
        base.ResetGame();

        // Clearing the flag lets clicks work again after a finished round, and each item goes back
        // to the start position it stored in Init.
        isGameFinish = false;
        foreach(var item in needFillList) {
            ResetOneItem(item);
        }
        mAnim.Play("idle");
    }

    private void OnPackBtnClick(GameObject btn) {
        if(isGameFinish) {
            return;
        }
        //播放音效
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickChallenge);

        BackPackItem item = btn.GetComponent<BackPackItem>();
        if (item.inPack) {
            ResetOneItem(item);
            // Taking an item out can also win, because an item outside the pack has index -1 and
            // so matches a shouldBeIndex of -1.
            CheckWin();
        } else {
            PutItemToPack(item);
        }
    }

    private void CheckWin() {
        for(int i = 0; i < needFillList.Count; i++) {
            BackPackItem item = needFillList[i];
            if(item.nowIndex != item.shouldBeIndex) {
                return;
            }
        }
        StartCoroutine("StartEndAnim");
    }

    IEnumerator StartEndAnim() {
        EventDispatcher.Trigger(Events.GameEvent.InLittleGameStory, true);
        // This is set before the two-second wait so that clicks during the finish animation are
        // ignored.
        isGameFinish = true;
        mAnim.SetTrigger("finish");
        yield return new WaitForSeconds(2f);
        FinishedGame(true);
    }

    public override void FinishedGame(bool win)
    {
        base.FinishedGame(win);
        if (win)
        {
            Debug.LogWarning("游戏完成！");
        }
        else
        {
            Debug.LogWarning("时间用尽！");
        }
    }
}
