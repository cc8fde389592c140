/*
 * Toggles an umbrella's open or closed animation and sound on each accepted click, then locks out
 * further clicks until Update's countdown clears the lock about one second later.
 * UpdateAIEnterTigger toggles AI ids in a dictionary, and each accepted click sends that
 * dictionary through EventDispatcher when it is not empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUmbrellaControl : MonoBehaviour
{
    private Animator animator;

    //點擊後1秒先重置點擊狀態嘅計時
    private float time;
    //用黎記低入咗雨傘範圍嘅AI
    private Dictionary<int, string> aiTiggerDic;

    private bool isClick;

    private bool isOpen = true;

    void Awake()
    {
        animator = GetComponent<Animator>();
        aiTiggerDic = new Dictionary<int, string>();
        isOpen = true;
        UIEventListener.Get(gameObject).onClick = (GameObject a) => { OnClick(); };
    }

    /// <summary>
    /// 點擊雨傘嘅時候
    /// </summary>
    public virtual void OnClick()
    {
        if (isClick)
        {
            return;
        }

        isClick = true;


        if (isOpen)
        {
            animator.SetTrigger("san_close");
            isOpen = false;
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);

        }
        else
        {
            animator.SetTrigger("san_open");
            isOpen = true;
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
        }

        if (aiTiggerDic.Count > 0)
        {
            EventDispatcher.Trigger(Events.SceneStoryEvent.SendAITigger, aiTiggerDic);
        }

        // Starts the lock countdown; Update releases isClick once time drops below zero.
        time = 1;
    }

    private void Update()
    {
        //loop_timer
        if (time > 0)
        {
            time -= Time.deltaTime;
        }
        else if (time < 0 && time > -1f)
        {
            //1秒重置 
            Reset();
            // Parking time at -1 keeps the else branch from resetting again until the next click
            // restarts the countdown.
            time = -1f;
        }
    }

    /// <summary>
    /// 重置雨傘點擊狀態
    /// </summary>
    private void Reset()
    {
        isClick = false;
    }

    /// <summary>
    /// 記低觸發過雨傘開關嘅AI（入到個傘啲人）
    /// </summary>
    /// <param name="aiID"></param>
    public void UpdateAIEnterTigger(int aiID)
    {
        if (aiTiggerDic.ContainsKey(aiID))
        {
            aiTiggerDic.Remove(aiID);
        }
        else
        {
            // Only the keys matter, so the dictionary works as a set: a second call with the same
            // id removes it again.
            aiTiggerDic.Add(aiID, null);
        }
    }
}
