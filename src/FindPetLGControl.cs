/*
 * A Spine pet hides behind one tree of a row and, when it or the tree it is behind is clicked,
 * runs to a different tree picked at random. Clicks are ignored while a run is in progress, and
 * the tween's completion hides the Spine again and re-enables clicks. Only the current tree has
 * OnClick subscribed, so the handler is moved from the old tree to the new one on each pick.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FindPetLGControl : SpinePetBase
{
    //可隐藏的那一排树
    public List<DumpyTreeEffectControl> mCanHideTrees;
    //存下当前哪棵树可隐藏
    public DumpyTreeEffectControl nowHideTree;

    bool canClick = true;

    private void Awake()
    {
        // Init must run first so that mRt and mSpine are set before they are used below.
        Init();
        UIEventListener.Get(gameObject).onClick += OnClick;
        //置当前可隐藏的为随机的一棵树
        nowHideTree = GetRandomTreeExceptNow();
        nowHideTree.onClickAction += OnClick;
        //初始化
        this.mRt.anchoredPosition = nowHideTree.GetComponent<RectTransform>().anchoredPosition;
        this.mSpine.enabled = false;
        this.mSpine.timeScale = 2f;
    }
    void OnClick(GameObject obj)
    {
        if (!canClick)
            return;
        canClick = false;
        nowHideTree.onClickAction -= OnClick;
        //置当前可隐藏的为随机的一棵树
        nowHideTree = GetRandomTreeExceptNow();
        nowHideTree.onClickAction += OnClick;
        this.mSpine.enabled = true;
        nowTween = Move(nowHideTree.GetComponent<RectTransform>().anchoredPosition, "run");
        nowTween.onComplete = () =>
        {
            this.mSpine.enabled = false;
            canClick = true;
        };
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.mouseVoice);
    }

    /// <summary>
    /// 随机出一棵可隐藏的树
    /// </summary>
    DumpyTreeEffectControl GetRandomTreeExceptNow()
    {
        if (mCanHideTrees == null)
            return null;
        List<DumpyTreeEffectControl> tempCanHideTrees = new List<DumpyTreeEffectControl>(mCanHideTrees);

        if (nowHideTree != null)
            tempCanHideTrees.Remove(nowHideTree);

        // The integer overload of Random.Range excludes its upper bound, so the index always falls
        // inside the filtered list.
        int randomIndex = Random.Range(0, tempCanHideTrees.Count);
        return tempCanHideTrees[randomIndex];
    }
}
