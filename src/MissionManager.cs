/*
 * Drives the life of a mission. LoadMission starts a coroutine that shows a loading panel, loads
 * the mission's data tables and map prefab, restores saved task state, then opens the mission UI,
 * with short waits between stages. Assets are found by appending the id to base names, so mission
 * 3 loads CharactData3 and MissionRoot3. Mission 0 skips task loading, saving, recovery, BGM,
 * mini-game data and task icons. Mini games load over a hidden mission and return to it.
 */
using UnityEngine;
using System.Collections;
using Game.UI;
public class MissionManager : MSingleton<MissionManager> {

    /// <summary>
    /// -1 means no mission is loaded; resetting to it lets any id, including 0, load next.
    /// </summary>
    private int nowMission = -1;

    private MissionData mMissionData;
    public MissionData.Param nowMissionData;

    public CharactData mCharactData;
    public RoleTypeData mRoleTypeData;
    public SceneStoryData mSceneStoryData;
    public UIStoryData mUIStoryData;
    public ClickMsgsData mClickMsgData;
    public LanguageData mLanguageData;
    public LittleGameData mLittleGameData;
    public TaskData mTaskData;
    public SpriteResources taskIconSpriteRes;
    public SpriteResources uiStorySpriteRes;

    Transform sceneUIRoot;

    public GameObject mMissionRoot;

    public int NowMissionID
    {
        get { return nowMission; }
    }

    /// <summary>
    /// 0 means no mini game is running; because this starts at 0, LoadLittleGame(0) returns at
    /// once.
    /// </summary>
    int nowLittleGame;
    bool isInLoading;
    public bool IsInLoading
    {
        get { return isInLoading; }
    }

    public override void Init()
    {
        base.Init();
        mMissionData = MSingleton<ResourceManager>.Ins.Load<MissionData>(ResType.Data,"MissionData");
        sceneUIRoot = GameObject.Find("SceneUIRoot").transform;

        
        // Object.Destroy is deferred to the end of the frame, so childCount stays fixed during the
        // loop and every existing child is removed.
        if (sceneUIRoot.childCount > 0)
        {
            for (int i = 0;i< sceneUIRoot.childCount;i++)
                GameObject.Destroy(sceneUIRoot.GetChild(i).gameObject);
        }

    }

    void TestLoadAfterMap(int id)
    {
        LoadLittleGame(8);
       
    }

    public void LoadMission(int id)
    {
        // A request for the current id is ignored, so a mission must be quit before the same id
        // loads again.
        if (id == nowMission)
            return;

        nowMission = id;

        isInLoading = true;
        StartCoroutine("StartLoading");
    }



    IEnumerator StartLoading()
    {
        // The mission id is used directly as an index into the first sheet's list, so ids must be
        // valid indexes there.
        nowMissionData = mMissionData.sheets[0].list[nowMission];
        MSingleton<UIManager>.Ins.Open(PanelName.LoadingPanel);

        //播放BGM
        PlayNowMissionBGM();

        // Runs synchronously before the first wait and also builds the mission text lookup.
        LoadMissionData(nowMission);
        yield return new WaitForSeconds(0.3f);

        if (nowMission != 0)
        {
            MSingleton<TaskDataManaer>.Ins.LoadMissionData();
            MSingleton<PlayerDataManager>.Ins.SaveNowPlayLv();
            yield return new WaitForSeconds(0.2f);
        }

        // The map is created after task data loads and the level is saved. Loading it also
        // initialises the scene, story, chat and click-effect managers.
        LoadMap(nowMission);
        

        yield return new WaitForSeconds(0.5f);

        //恢复任务数据
        if (nowMission != 0&& !MSingleton<PlayerDataManager>.Ins.isNewbie)
        {
            EventDispatcher.Trigger(Events.GameEvent.RecoverMissionByData);
        }
        yield return new WaitForSeconds(0.2f);


        //注意 如果这个顺序不对 UI任务恢复会有语言不对BUG
        isInLoading = false;
        MSingleton<UIManager>.Ins.Close(PanelName.LoadingPanel);
        MSingleton<UIManager>.Ins.Open(PanelName.MissionMainPanel,true);

        if (nowMission != 0 && !MSingleton<PlayerDataManager>.Ins.isNewbie)
        {
            EventDispatcher.Trigger(Events.GameEvent.RecoverMissionUIByData);

            MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(true);
        }

        // Sent last, after the main panel is open, with the mission id as payload.
        EventDispatcher.Trigger<int>(Events.GameEvent.MissionLoaded, nowMission);
    }

    /// <summary>
    /// For mission 1 with a returning player, the scene is hidden while the camera gets a fixed
    /// position and zoom, then shown again.
    /// </summary>
    void SetCameraStartInfo()
    {
        //手动设置场景1的初始位置
        if (this.NowMissionID == 1&&!MSingleton<PlayerDataManager>.Ins.isNewbie)
        {
            HideMission();
            MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform.position = new Vector3(-1340, 218, -100);
            MSingleton<GameMainManager>.Ins.mSceneMainCamera.orthographicSize = 450;


            ShowMission();
        }
    }



    public void PlayNowMissionBGM()
    {
        if (nowMissionData.BGM != string.Empty && this.NowMissionID != 0)
        {
          // The BGM column must hold an AudioName member name; Enum.Parse throws on any other
          // text.
          var audio = (AudioName)System.Enum.Parse(typeof(AudioName),nowMissionData.BGM);
          MSingleton<AudioManager>.Ins.PlayBGM(audio);
          
        }
    }

    public void ShowMission()
    {
        sceneUIRoot.gameObject.SetActive(true);
        MSingleton<GameMainManager>.Ins.mSceneMainCamera.gameObject.SetActive(true);
    }

    public void HideMission()
    {
        sceneUIRoot.gameObject.SetActive(false);
        MSingleton<GameMainManager>.Ins.mSceneMainCamera.gameObject.SetActive(false);
    }


    /// <summary>
    /// Saves only a non-zero mission and pauses auto-save before panels close and other managers
    /// clear; unloading happens last.
    /// </summary>
    public void QuitMission()
    {

        if (nowMission != 0)
        {
            MSingleton<TaskDataManaer>.Ins.SaveNowMissionData();
        }
        MSingleton<TaskDataManaer>.Ins.autoSavePause = true;

        
        
        MSingleton<UIManager>.Ins.Close(PanelName.MissionMainPanel);

        MSingleton<UIManager>.Ins.Close(PanelName.UIStoryPanel);
        MSingleton<UIManager>.Ins.Close(PanelName.RateUsPanel);
        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel);

        MSingleton<AIChatManager>.Ins.DestroyItem();
        MSingleton<ScenesManager>.Ins.ClearAIDic();
        MSingleton<StoryManager>.Ins.ClearData();
        MSingleton<UIStoryManager>.Ins.ClearData();
        MSingleton<SkinManage>.Ins.ClearData();

        nowMission = -1;
        nowMissionData = null;
        UnLoadMissionData();

        MSingleton<AudioManager>.Ins.StopBGM();
        MSingleton<AudioManager>.Ins.CloseAllAudios();
    }



    public void LoadMissionData(int id)
    {
        var missionId = id.ToString();

        mCharactData = MSingleton<ResourceManager>.Ins.Load<CharactData>(ResType.Data, "CharactData" + missionId);
        mRoleTypeData = MSingleton<ResourceManager>.Ins.Load<RoleTypeData>(ResType.Data, "RoleTypeData" + missionId);
        mSceneStoryData = MSingleton<ResourceManager>.Ins.Load<SceneStoryData>(ResType.Data, "SceneStory" + missionId);
        mUIStoryData = MSingleton<ResourceManager>.Ins.Load<UIStoryData>(ResType.Data, "UIStoryData" + missionId);
        mClickMsgData = MSingleton<ResourceManager>.Ins.Load<ClickMsgsData>(ResType.Data, "ClickMsgsData" + missionId);
        mLanguageData = MSingleton<ResourceManager>.Ins.Load<LanguageData>(ResType.Data, "LanguageData" + missionId);

        // Mini-game data and task icons load only for ids above 0; story icons load for every id.
        if(id>0)
            mLittleGameData = MSingleton<ResourceManager>.Ins.Load<LittleGameData>(ResType.Data, "LittleGameData" + missionId);
        mTaskData = MSingleton<ResourceManager>.Ins.Load<TaskData>(ResType.Data, "TaskData" + missionId);

        //资源加载
        if (id > 0)
        {
            var gameObj = MSingleton<ResourceManager>.Ins.Load<GameObject>(ResType.Prefab, "TaskHeadIconRes"+missionId);
            taskIconSpriteRes = gameObj.GetComponent<SpriteResources>();
        }

        {
            var gameObj = MSingleton<ResourceManager>.Ins.Load<GameObject>(ResType.Prefab, "UIStoryHeadIconRes" + missionId);
            uiStorySpriteRes = gameObj.GetComponent<SpriteResources>();
        }
        // Must follow the mLanguageData load above, because the language manager reads that field.
        MSingleton<LanguageManger>.Ins.InitMissionLanData();

    }
    public void LoadMap(int id)
    {
        var mapName = "MissionRoot" + id.ToString();

        mMissionRoot = MSingleton<ResourceManager>.Ins.LoadAndCreatGameObj(
            ResType.Prefab, mapName);
        // Parenting under the scene UI root lets ShowMission and HideMission toggle the map with
        // that root.
        mMissionRoot.transform.SetParent(sceneUIRoot);
        MSingleton<ScenesManager>.Ins.Init();
        MSingleton<StoryManager>.Ins.Init();
        MSingleton<AIChatManager>.Ins.Init();
        MSingleton<UIClickEffectManager>.Ins.Init();
    }


    public void LoadLittleGame(int id)
    {
        Debug.Log("----------------------LoadLittleGame id:" + id);
        // Repeat requests for the running mini game are ignored until QuitLittleGame resets the id
        // to 0.
        if (id == nowLittleGame)
            return;

        MSingleton<UIManager>.Ins.Open(PanelName.LoadingPanel,PanelRootLv.Top);

        MSingleton<UIManager>.Ins.Close(PanelName.MissionMainPanel);
        this.HideMission();

        // The coroutine runs up to its first wait immediately, loading the prefab before
        // nowLittleGame is updated.
        this.StartCoroutine(StartLoadingLittleGame(id));

        nowLittleGame = id;

        MSingleton<TaskDataManaer>.Ins.autoSavePause = true;
    }

    IEnumerator StartLoadingLittleGame(int id)
    {

        var prefab = MSingleton<ResourceManager>.Ins.Load<GameObject>(ResType.Prefab, "LittleGame" + id);
        
        yield return new WaitForSeconds(0.5f);

        var panel = MSingleton<UIManager>.Ins.Open(PanelName.LittleGamePanel, id, prefab) as LittleGamePanel;

        yield return new WaitForSeconds(0.5f);

        MSingleton<UIManager>.Ins.Close(PanelName.LoadingPanel);
        panel.StartGame();
    }

    public void QuitLittleGame(int id)
    {
        nowLittleGame = 0;
        MSingleton<UIManager>.Ins.Open(PanelName.MissionMainPanel);
        PlayNowMissionBGM();
        this.ShowMission();

        MSingleton<TaskDataManaer>.Ins.autoSavePause = false;
    }

    public void UnLoadMissionData()
    {
        mCharactData = null;
        mRoleTypeData = null;
        mSceneStoryData = null;
        mUIStoryData = null;
        mClickMsgData = null;
        mLittleGameData = null;
        mTaskData = null;
        taskIconSpriteRes = null;
        uiStorySpriteRes = null;
        MSingleton<LanguageManger>.Ins.UnloadMissionLanData();
        // The map root is handed back to the resource manager instead of being destroyed directly.
        MSingleton<ResourceManager>.Ins.RecycleGameObject(mMissionRoot, true);
    }

    public CharactData.Param FindCharacterDataByID(int id)
    {
        if (mCharactData == null)
            return null;

        // List.Find returns null when no row matches, the same result as when no table is loaded.
        return mCharactData.param.Find(obj => { return obj.id == id; });
    }

    public RoleTypeData.Param FindRoleDataByID(int id)
    {
        if (mRoleTypeData == null)
            return null;

        return mRoleTypeData.param.Find((obj) => { return obj.id == id; });
    }
}
