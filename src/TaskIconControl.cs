/*
 * A clickable task icon that scales with the main camera's zoom. A click either moves task 16 on
 * directly or shows a tip box. Confirming the tip looks up the story entry for the task's current
 * step and loads mini game littleGameID only when that entry parses to a single showtaskicon item.
 */
using UnityEngine;

public class TaskIconControl : MonoBehaviour
{
    public int taskID;

    public int littleGameID;

    private Camera camera;
    private float minOrthographicSize = 400f;        //最小orthographicSize
    private float maxOrthographicSize = 900f;        //最大orthographicSize

    private void Awake()
    {
        camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        UIEventListener.Get(gameObject).onClick = (go) =>
        {
            OnClick();
        };
    }

    private void Update()
    {
        SetScale(camera.orthographicSize);
    }

    /// <summary>
    /// At an orthographic size of 400 or less the icon stays at scale 1; above that the scale is
    /// the size divided by 400, so a size of 600 gives 1.5. The equality checks skip the write when
    /// the scale is unchanged.
    /// </summary>
    private void SetScale(float curOrthographicSize)
    {
        if (curOrthographicSize <= minOrthographicSize)
        {
            if (transform.localScale.x == 1)
                return;
           
            transform.localScale = Vector3.one;
        }
        else //放大到一定程度以后跟随相机大小变化
        {
            float temScale = curOrthographicSize / minOrthographicSize * 1f;

            if (transform.localScale.x == temScale)
                return;

            transform.localScale = new Vector3(temScale, temScale, 1f);
        }
    }
    //-------------------------------------------------------------------
    public void OnClick()
    {
        // Task 16 skips the tip box: it moves to step 504 and hides the icon stored under key -1
        // in taskIconDic.
        if (taskID == 16)
        {
            MSingleton<StoryManager>.Ins.UpdateTask(taskID, 504);
            MSingleton<StoryManager>.Ins.taskIconDic[-1].SetActive(false);
        }
        else
        {
            ShowTipPanel();
        }
    }

    public void ShowTipPanel()
    {
        //获取相应故事data
        var param = MSingleton<MissionManager>.Ins.mLittleGameData.param.Find(obj => obj.id == littleGameID);

        string text = MSingleton<LanguageManger>.Ins.GetText(param.languageId);

        //开面板
        TipBoxPanel panel = MSingleton<UIManager>.Ins.Open(PanelName.TipBoxPanel, PanelRootLv.Bottom, text) as TipBoxPanel;

        panel.OnSure += OnSure;
    }

    private void OnSure()
    {
        int curStep = MSingleton<StoryManager>.Ins.GetCurTaskStep(taskID);

        SceneStoryData.Param storyData = GetStoryData(curStep);

        //进入小游戏

        var items = MSingleton<StoryManager>.Ins.AnalysisSceneStoryData(storyData.arrys);

        if (items.Count != 1)
        {
            return;
        }

        if (!items[0].type.Equals("showtaskicon"))
        {
            return;
        }

        MSingleton<StoryManager>.Ins.UpdateLittleGameDic(littleGameID, storyData);

        MSingleton<MissionManager>.Ins.LoadLittleGame(littleGameID);
    }


    /// <summary>
    /// Returns the first entry whose need equals the given step, or null when none matches.
    /// </summary>
    public SceneStoryData.Param GetStoryData(int need)
    {
        var dataList = MSingleton<MissionManager>.Ins.mSceneStoryData.param;
        SceneStoryData.Param param = null;
        for (int i = 0, imax = dataList.Count; i < imax; i++)
        {
            var cell = dataList[i];

            if (cell.need == need)
            {
                return dataList[i];
            }
        }
        return null;
    }
}
