using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The thief task of a mission map (task 18: find the 9 hidden cats), on the map's root object.
/// While the task is taken and not finished (isTask), every cat clicked for the first time counts:
/// the HUD shows "n/9" (UIEvent.UpdateThieftask), a happiness star flies from the cat
/// (GameEvent.AddHappinessValueWithObj, CatReward each) and the last cat ends the task
/// (UIEvent.ThiefTaskFinish) once its star has landed, so that the grade saved at the finish
/// holds every cat's reward. While the game runs and cats are missing, the HUD's tip and 20 s
/// countdown (UIEvent.ShowThiefTip 0) come HintDelay seconds after the task is taken and again
/// HintInterval seconds after the last hint or find; a find or a pause hides them (ShowThiefTip 1).
/// Camera locks and transitions pause the game. Found cats are kept for the session only.
/// </summary>
public class ThiefGameControl : MonoBehaviour
{
    private const int TaskId = 18;
    private const int CatTotal = 9;
    private const int CatReward = 1;
    private const float HintDelay = 5f;
    private const float HintInterval = 60f;
    private const float HintTime = 20f;
    /// <summary>A star flies one second (MissionMainPanel) before its happiness is added.</summary>
    private const float StarFlightTime = 1.1f;

    private readonly List<GameObject> foundCats = new List<GameObject>();
    private bool paused;
    /// <summary>Time to the next hint; it runs only while the game runs during the task.</summary>
    private float waitLeft = HintDelay;
    private float hintLeft;

    /// <summary>
    /// True while the thief task is taken (it has a step in StoryManager) and not finished.
    /// </summary>
    public bool isTask
    {
        get
        {
            return MSingleton<StoryManager>.Ins.taskDic.ContainsKey(TaskId)
                && !MSingleton<TaskDataManaer>.Ins.taskFinishedList.Contains(TaskId);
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
        waitLeft = HintDelay;
        hintLeft = 0;
    }

    public int GetCatCount()
    {
        return foundCats.Count;
    }

    /// <summary>
    /// A cat was clicked. It counts only during the task, once per cat, up to CatTotal.
    /// </summary>
    public void UpdateCatCount(GameObject cat)
    {
        if (!isTask || foundCats.Count >= CatTotal || foundCats.Contains(cat))
            return;
        foundCats.Add(cat);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickThief);
        HideHint();
        waitLeft = HintInterval;
        EventDispatcher.Trigger<int>(Events.UIEvent.UpdateThieftask, foundCats.Count);
        EventDispatcher.Trigger<int, GameObject>(Events.GameEvent.AddHappinessValueWithObj, CatReward, cat);
        if (foundCats.Count == CatTotal)
            Invoke("FinishTask", StarFlightTime);
    }

    private void FinishTask()
    {
        EventDispatcher.Trigger(Events.UIEvent.ThiefTaskFinish);
    }

    private void Update()
    {
        if (paused || foundCats.Count >= CatTotal || !isTask)
            return;
        if (hintLeft > 0)
        {
            hintLeft -= Time.deltaTime;
            if (hintLeft <= 0)
                waitLeft = HintInterval;
            return;
        }
        waitLeft -= Time.deltaTime;
        if (waitLeft <= 0)
        {
            hintLeft = HintTime;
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
