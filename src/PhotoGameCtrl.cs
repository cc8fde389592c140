/*
 * Runs a picture-matching puzzle: each draggable piece must be dropped onto the collider with the
 * same index, and the game is won once every piece is placed. Init pairs pieces and colliders by
 * naming both with their child index and records the starting layout. ResetGame then shuffles the
 * pieces over those recorded spots. PhotoGameDragPic reports correct drops through FinishOnPic,
 * which locks the piece and calls CheckWin.
 */
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;
public class PhotoGameCtrl : LittleGameCtrlBase
{
    public Transform mImagesRoot;
    public Transform mColliderRoot;
    public Transform showTopRoot;

    PhotoGameDragPic[] mPics;
    BoxCollider2D[] mColliders;
    bool[] finishedList;
    Vector3[] oldPos;
    Animator mAnim;

    public int picOutlineWidth = 3;
    public override void Init ()
    {
        mAnim = transform.GetComponent<Animator>();
        mPics = mImagesRoot.GetComponentsInChildren<PhotoGameDragPic>();
        // Captured before any shuffle, so every reset draws from the scene's original layout.
        oldPos = new Vector3[mPics.Length];
        for (int i = 0; i < mPics.Length; i++)
        {
            mPics[i].Init(this, i);
            mPics[i].gameObject.name = i.ToString();
            mPics[i].canDrag = true;
            oldPos[i] = mPics[i].transform.localPosition;
        }
        mColliders = mColliderRoot.GetComponentsInChildren<BoxCollider2D>();
        for (int i = 0; i < mColliders.Length; i++)
        {
            mColliders[i].name = i.ToString();
        }

        // Needs mAnim assigned first, since ResetGame plays its idle state.
        ResetGame();
    }

    void Update ()
    {
    }
    public void QuickFinish()
    {
        for (int i = 0; i < mPics.Length; i++)
        {
            FinishOnPic(i);
        }
    }
    public void FinishOnPic(int id)
    {
        finishedList[id] = true;
        mPics[id].canDrag = false;
        mPics[id].transform.SetParent(mImagesRoot);
        // Snaps to the matching collider, which relies on pieces and colliders sharing the same
        // child order.
        mPics[id].transform.position = mColliders[id].transform.position;
        // As first sibling it draws beneath loose pieces still in play.
        mPics[id].transform.SetAsFirstSibling();
        var outLine = mPics[id].transform.GetComponent<OutlineEx>();
        outLine.OutlineWidth = 0;
        outLine.Refresh();
        CheckWin();
    }
    public override void ResetGame()
    {
        base.ResetGame();
        mAnim.Play("idle");
        finishedList = new bool[mPics.Length];
        List<Vector3> posList = new List<Vector3>(oldPos);
        for (int i = 0; i < finishedList.Length; i++)
        {
            finishedList[i] = false;
            // Drawing without replacement gives each piece a distinct recorded spot, a random
            // permutation of the start layout.
            int randomId = UnityEngine.Random.Range(0,posList.Count);
            mPics[i].transform.localPosition = posList[randomId];
            posList.RemoveAt(randomId);
            mPics[i].canDrag = true;
            var outLine = mPics[i].gameObject.GetComponent<OutlineEx>();
            outLine.OutlineWidth = picOutlineWidth;
            outLine.Refresh();
        }
    }
    public void CheckWin()
    {
        for (int i = 0; i < finishedList.Length; i++)
        {
            if (!finishedList[i])
            {
                return;
            }
        }
        // Reached only when every entry is true.
        StartCoroutine("StartEndAnim");
    }
    IEnumerator StartEndAnim()
    {
        EventDispatcher.Trigger<bool>(Events.GameEvent.InLittleGameStory, true);
        mAnim.SetTrigger("finish");
        isGameFinish = true;
        // Waits out the finish animation before reporting the win.
        yield return new WaitForSeconds(1.67f);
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
