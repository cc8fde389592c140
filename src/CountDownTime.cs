using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game clock shown on the Text it sits on, in whole seconds. Count_Up adds frame time to
/// timeIncrease; Count_Down takes it from timeRemaining and calls callBack once on reaching zero.
/// Nothing moves while isPaused.
/// </summary>
[RequireComponent(typeof(Text))]
public class CountDownTime : MonoBehaviour
{
    public enum TICK_TYPE
    {
        Count_Down,
        Count_Up,
    }

    public TICK_TYPE tickType = TICK_TYPE.Count_Down;
    public bool isPaused;
    public Action callBack;
    public float timeIncrease;
    public float timeRemaining;

    private Text mText;
    private bool calledBack;

    /// <summary>
    /// Sets the counted-up time (e.g. 0 to start over) and shows it.
    /// </summary>
    public void SetIncrease(float time)
    {
        timeIncrease = time;
        ShowTime();
    }

    /// <summary>
    /// Sets the time left, re-arms callBack and shows it.
    /// </summary>
    public void SetRemainTime(float time)
    {
        timeRemaining = time;
        calledBack = false;
        ShowTime();
    }

    private void Update()
    {
        if (isPaused)
            return;
        if (tickType == TICK_TYPE.Count_Up)
        {
            timeIncrease += Time.deltaTime;
        }
        else
        {
            if (calledBack)
                return;
            timeRemaining -= Time.deltaTime;
            if (timeRemaining <= 0)
            {
                timeRemaining = 0;
                calledBack = true;
                ShowTime();
                if (callBack != null)
                    callBack();
                return;
            }
        }
        ShowTime();
    }

    /// <summary>
    /// Counting up shows the whole seconds passed; counting down the seconds left rounded up, so
    /// "0" shows only at the end.
    /// </summary>
    private void ShowTime()
    {
        if (mText == null)
            mText = GetComponent<Text>();
        if (tickType == TICK_TYPE.Count_Up)
            mText.text = Mathf.FloorToInt(timeIncrease).ToString();
        else
            mText.text = Mathf.CeilToInt(timeRemaining).ToString();
    }
}
