using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The thief task of a mission map (task 18: find the 9 hidden cats), on the map's root object.
/// While the task is taken and not finished (isTask), every cat clicked for the first time counts:
/// the HUD shows "n/9" (UIEvent.UpdateThieftask), a happiness star flies from the cat
/// (GameEvent.AddHappinessValueWithObj, catReward each) and the last cat ends the task
/// (UIEvent.ThiefTaskFinish). While the game runs and cats are missing, the HUD's tip and 20 s
/// countdown (UIEvent.ShowThiefTip 0) come hintDelay seconds after the task is taken and again
/// hintInterval seconds after the last hint or find; a find or a pause hides them (ShowThiefTip 1).
/// Camera locks and transitions pause the game. Found cats are kept for the session only.
/// </summary>
public class ThiefGameControl : MonoBehaviour
{
    public int taskId = 18;
    public int catTotal = 9;
    public int catReward = 1;
    public float hintDelay = 5f;
    public float hintInterval = 60f;
    public float hintTime = 20f;

    private readonly List<GameObject> foundCats = new List<GameObject>();
    private bool paused;
    /// <summary>The task has been seen taken, so the wait for the next hint runs.</summary>
    private bool waiting;
    private float waitLeft;
    private float hintLeft;

    /// <summary>
    /// True while the thief task is taken (it has a step in StoryManager) and not finished.
    /// </summary>
    public bool isTask
    {
        get
        {
            StoryManager story = MSingleton<StoryManager>.Ins;
            if (story.taskDic == null || !story.taskDic.ContainsKey(taskId) || story.finishTaskDic.ContainsKey(taskId))
                return false;
            List<int> finished = MSingleton<TaskDataManaer>.Ins.taskFinishedList;
            return finished == null || !finished.Contains(taskId);
        }
    }

    public void StartGame()
    {
        paused = false;
    }

    public void PauseGame()
    {
        paused = true;
        HideHint();
    }

    public void Reset()
    {
        foundCats.Clear();
        paused = false;
        waiting = false;
        hintLeft = 0;
    }

    public int GetCatCount()
    {
        return foundCats.Count;
    }

    /// <summary>
    /// A cat was clicked. It counts only during the task, once per cat, up to catTotal.
    /// </summary>
    public void UpdateCatCount(GameObject cat)
    {
        if (cat == null || !isTask || foundCats.Count >= catTotal || foundCats.Contains(cat))
            return;
        foundCats.Add(cat);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickThief);
        HideHint();
        waitLeft = hintInterval;
        EventDispatcher.Trigger<int>(Events.UIEvent.UpdateThieftask, foundCats.Count);
        EventDispatcher.Trigger<int, GameObject>(Events.GameEvent.AddHappinessValueWithObj, catReward, cat);
        if (foundCats.Count == catTotal)
            EventDispatcher.Trigger(Events.UIEvent.ThiefTaskFinish);
    }

    private void Update()
    {
        if (paused || foundCats.Count >= catTotal || !isTask)
            return;
        if (!waiting)
        {
            waiting = true;
            waitLeft = hintDelay;
        }
        if (hintLeft > 0)
        {
            hintLeft -= Time.deltaTime;
            if (hintLeft <= 0)
                waitLeft = hintInterval;
            return;
        }
        waitLeft -= Time.deltaTime;
        if (waitLeft <= 0)
        {
            hintLeft = hintTime;
            EventDispatcher.Trigger<int>(Events.UIEvent.ShowThiefTip, 0);
        }
    }

    private void HideHint()
    {
        if (hintLeft <= 0)
            return;
        hintLeft = 0;
        EventDispatcher.Trigger<int>(Events.UIEvent.ShowThiefTip, 1);
    }
}
