using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The thief task of a mission map (task 18: find the 9 hidden cats), on the map's root object.
/// While the task is taken and not finished (isTask), every cat clicked for the first time counts:
/// the HUD shows "n/9" (UIEvent.UpdateThieftask), a happiness star flies from the cat
/// (GameEvent.AddHappinessValueWithObj, catReward each) and the ninth cat ends the task
/// (UIEvent.ThiefTaskFinish). While the game runs and cats are missing, a hint with a 20 s
/// countdown (UIEvent.ShowThiefTip 0) comes firstHintDelay seconds after the task starts and
/// again after every hintInterval seconds without a find; a find or a pause hides it
/// (ShowThiefTip 1). The game runs from the start; camera locks and transitions pause it.
/// Found cats are saved under "Player_task_thief" + mission id, so a reload keeps the count.
/// </summary>
public class ThiefGameControl : MonoBehaviour
{
    public int taskId = 18;
    public int catTotal = 9;
    public int catReward = 1;
    public float firstHintDelay = 5f;
    public float hintInterval = 60f;
    public float hintTime = 20f;

    /// <summary>Paths (below this object) of the cats found so far.</summary>
    private readonly List<string> foundCats = new List<string>();
    private bool running = true;
    private bool hintActive;
    private float hintLeft;
    private float waitLeft;
    private bool waitStarted;
    private bool recoverPending;

    /// <summary>
    /// True while the thief task is taken (it has a step in StoryManager) and not finished.
    /// </summary>
    public bool isTask
    {
        get
        {
            StoryManager story = MSingleton<StoryManager>.Ins;
            if (story.taskDic == null || !story.taskDic.ContainsKey(taskId))
                return false;
            if (story.finishTaskDic != null && story.finishTaskDic.ContainsKey(taskId))
                return false;
            List<int> finished = MSingleton<TaskDataManaer>.Ins.taskFinishedList;
            return finished == null || !finished.Contains(taskId);
        }
    }

    private void Awake()
    {
        EventDispatcher.Add(Events.GameEvent.RecoverMissionByData, OnRecover);
    }

    private void OnDestroy()
    {
        EventDispatcher.Remove(Events.GameEvent.RecoverMissionByData, OnRecover);
    }

    public void StartGame()
    {
        running = true;
    }

    /// <summary>
    /// Stops the hint clock and hides a hint that is showing.
    /// </summary>
    public void PauseGame()
    {
        running = false;
        if (hintActive)
            HideHint();
    }

    /// <summary>
    /// Forgets the cats found in this session and the hint state (the save stays).
    /// </summary>
    public void Reset()
    {
        foundCats.Clear();
        running = true;
        hintActive = false;
        waitStarted = false;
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
        if (cat == null || !isTask || foundCats.Count >= catTotal)
            return;
        string path = PathOf(cat.transform);
        if (foundCats.Contains(path))
            return;

        foundCats.Add(path);
        Save();
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickThief);
        if (hintActive)
            HideHint();
        waitLeft = hintInterval;

        EventDispatcher.Trigger<int>(Events.UIEvent.UpdateThieftask, foundCats.Count);
        if (catReward > 0)
        {
            TaskDataManaer data = MSingleton<TaskDataManaer>.Ins;
            data.nowGrad += catReward;
            data.SaveNowGrad();
            EventDispatcher.Trigger<int, GameObject>(Events.GameEvent.AddHappinessValueWithObj, catReward, cat);
        }
        if (foundCats.Count >= catTotal)
            EventDispatcher.Trigger(Events.UIEvent.ThiefTaskFinish);
    }

    private void Update()
    {
        if (recoverPending)
        {
            recoverPending = false;
            LoadSaved();
        }
        if (!running)
            return;
        if (foundCats.Count >= catTotal || !isTask)
        {
            if (hintActive)
                HideHint();
            return;
        }
        if (!waitStarted)
        {
            waitStarted = true;
            waitLeft = firstHintDelay;
        }
        if (hintActive)
        {
            hintLeft -= Time.deltaTime;
            if (hintLeft <= 0)
            {
                hintActive = false;
                waitLeft = hintInterval;
            }
            return;
        }
        waitLeft -= Time.deltaTime;
        if (waitLeft <= 0)
        {
            hintActive = true;
            hintLeft = hintTime;
            EventDispatcher.Trigger<int>(Events.UIEvent.ShowThiefTip, 0);
        }
    }

    private void HideHint()
    {
        hintActive = false;
        EventDispatcher.Trigger<int>(Events.UIEvent.ShowThiefTip, 1);
    }

    /// <summary>
    /// The load waits for the next frame, when StoryManager has restored the task steps.
    /// </summary>
    private void OnRecover()
    {
        recoverPending = true;
    }

    /// <summary>
    /// Saved progress comes back with the mission's; a save left from before a restart of the
    /// mission (task not taken) is dropped.
    /// </summary>
    private void LoadSaved()
    {
        foundCats.Clear();
        string key = SaveKey();
        List<int> finished = MSingleton<TaskDataManaer>.Ins.taskFinishedList;
        if (!isTask && (finished == null || !finished.Contains(taskId)))
        {
            PlayerPrefs.DeleteKey(key);
            return;
        }
        string saved = PlayerPrefs.GetString(key, string.Empty);
        if (saved == string.Empty)
            return;
        foreach (string one in saved.Split('|'))
        {
            if (one != string.Empty && !foundCats.Contains(one) && foundCats.Count < catTotal)
                foundCats.Add(one);
        }
    }

    private void Save()
    {
        PlayerPrefs.SetString(SaveKey(), string.Join("|", foundCats.ToArray()));
    }

    private string SaveKey()
    {
        return "Player_task_thief" + MSingleton<MissionManager>.Ins.NowMissionID;
    }

    /// <summary>
    /// "a/b/c" from below this object to the cat (the cat's name alone when it lies elsewhere).
    /// </summary>
    private string PathOf(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null && p != transform; p = p.parent)
            path = p.name + "/" + path;
        return path;
    }
}
