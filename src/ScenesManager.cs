/*
 * Binds the running level's scene hierarchy for other managers. Init finds the mission root under
 * SceneUIRoot, caches its building and people layers and its path-node groups, loads the sprite
 * resource prefab and indexes characters by id in aiDic. FindNode looks names up in the node
 * groups that Init set, so Init must run first. The camera region switches between free dragging
 * and a locked view, either a plain lock or one that follows a character. It pauses the thief
 * mini-game while locked and restarts it on release.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

public class ScenesManager : MSingleton<ScenesManager>
{
    public Transform missionRoot;

    public GameObject bBottom;
    public GameObject bCenter;
    public GameObject bTop;
    public GameObject bMostTop;

    public GameObject pBottom;
    public GameObject pCenter;
    public GameObject pTop;
    public GameObject pMostTop;
    public GameObject pMostBottom;
 
    public GameObject aStar;

    public Transform aStarNodes;//地图上AStar上节点
    public Transform storyNodes;//案子的节点
    public Transform schoolNodes;//学校的节点
    /// <summary>
    /// Set only for mission 1, like schoolNodes; FindNode skips it while it is null.
    /// </summary>
    public Transform shopStreetNodes;

    /// <summary>
    /// Both camera components are taken from GameMainManager in Init and toggled by the follow and
    /// lock methods.
    /// </summary>
    ProCamera2D proCamera2;
    ProCamera2DPanAndZoom proCamera2DPanAnd;
    /// <summary>
    /// Created on the first follow and reused by every later one.
    /// </summary>
    CameraTarget target;

    public Dictionary<int, GameObject> aiDic;//角色列表
   
    private GameObject spriteResObj;
    public SpriteResources spriteRes;

    private void Awake()
    {
    }

    public override void Init()
    {
        base.Init();
        // The level's root is the first child of SceneUIRoot. Each Find below reads a fixed child
        // name, and a missing one makes .gameObject throw, so the level prefab must contain all of
        // them.
        missionRoot = GameObject.Find("SceneUIRoot").transform.GetChild(0);

        bBottom = missionRoot.Find("BuildingBottom").gameObject;
        bCenter = missionRoot.Find("BuildingCenter").gameObject;
        bTop = missionRoot.Find("BuildingTop").gameObject;
        bMostTop = missionRoot.Find("BuildingMostTop").gameObject;

        pBottom = missionRoot.Find("PeopleBottom").gameObject;
        pCenter = missionRoot.Find("PeopleCenter").gameObject;
        pTop = missionRoot.Find("PeopleTop").gameObject;
        pMostTop = missionRoot.Find("PeopleMostTop").gameObject;
        pMostBottom = missionRoot.Find("PeopleMostBottom").gameObject;

        aStar = missionRoot.Find("AStar").gameObject;

        aStarNodes = missionRoot.Find("AStar/PeopleNodes");
        // Only mission 1 looks up the school and shop-street groups. In other missions those
        // fields are not assigned here, and FindNode searches only groups that are not null.
        if (MissionManager.Ins.NowMissionID == 1)
        {
            schoolNodes = missionRoot.Find("AStar/SchoolNodes");
            shopStreetNodes = missionRoot.Find("AStar/ShopStreetNodes");
        }
        Transform storyTrans = missionRoot.Find("AStar/Points");
        // Points is optional; when it is absent, storyNodes keeps its earlier value rather than
        // becoming null.
        if (storyTrans != null)
        {
            storyNodes = storyTrans;
        }

        proCamera2 = GameMainManager.Ins.proCamera2;
        proCamera2DPanAnd = GameMainManager.Ins.proCamera2DPanAnd;

        spriteResObj = ResourceManager.Ins.LoadAndCreatGameObj(ResType.Prefab, "SpriteResources");
        spriteRes = spriteResObj.GetComponent<SpriteResources>();

        // Runs last because it reads the people layers and bTop assigned above.
        InitAIDic();
    }

    /// <summary>
    /// Searches the people node group first, then school, then shop street, and returns the first
    /// match, so a name present in several groups resolves to the people node. Returns null when no
    /// group has it. Transform.Find with a plain name checks only direct children.
    /// </summary>
    public Transform FindNode(string nodeName)
    {
        Transform target = null;
        target = aStarNodes.transform.Find(nodeName);
        if (target != null)
        {
            return target;
        }

        if (schoolNodes != null)
        {
            target = schoolNodes.transform.Find(nodeName);
            if (target != null)
            {
                return target;
            }
        }

        if (shopStreetNodes != null)
        {
            target = shopStreetNodes.transform.Find(nodeName);
            if (target != null)
            {
                return target;
            }
        }
        return null;
    }

    public void ClearAIDic()
    {
        // Empties the dictionary in place; InitAIDic replaces it with a new one.
        aiDic.Clear();
    }

    void Start()
    {
     
    }

    void Update()
    {
        
    }

    public void InitAIDic()
    {
        // A fresh dictionary on each call, so a rebuild drops earlier entries. Layers are scanned
        // bottom, center, top, most top, most bottom, then the bTop building layer; with
        // first-wins on duplicates, this order decides which object keeps a shared id.
        // GetComponentsInChildren without an argument returns only components on active objects,
        // so characters hidden at this point are not indexed.
        aiDic = new Dictionary<int, GameObject>();
        //底座层
        AISpineControl[] aISpinesBottom = pBottom.transform.GetComponentsInChildren<AISpineControl>();
        if (aISpinesBottom != null)
        {
            for (int i = 0, length = aISpinesBottom.Length; i < length; i++)
            {
                // A duplicate id is logged and skipped, so the character found first keeps the id.
                if (aiDic.ContainsKey(aISpinesBottom[i].id))
                {
                    Debug.LogWarning("AI列表重复 aISpinesBottom[i].id:" + aISpinesBottom[i].id);
                    continue;
                }
                aiDic.Add(aISpinesBottom[i].id, aISpinesBottom[i].gameObject);
            }
        }
        //中间层
        AISpineControl[] aISpinesCenter = pCenter.transform.GetComponentsInChildren<AISpineControl>();
        if (aISpinesCenter != null)
        {
            for (int i = 0, length = aISpinesCenter.Length; i < length; i++)
            {
                if (aiDic.ContainsKey(aISpinesCenter[i].id))
                {
                    Debug.LogWarning("AI列表重复 aISpinesCenter[i].id:" + aISpinesCenter[i].id);
                    continue;
                }
                aiDic.Add(aISpinesCenter[i].id, aISpinesCenter[i].gameObject);
            }
        }
        //上层
        AISpineControl[] aISpinesTop = pTop.transform.GetComponentsInChildren<AISpineControl>();
        if (aISpinesTop != null)
        {
            for (int i = 0, length = aISpinesTop.Length; i < length; i++)
            {
                if (aiDic.ContainsKey(aISpinesTop[i].id))
                {
                    Debug.LogWarning("AI列表重复 aISpinesTop[i].id:" + aISpinesTop[i].id);
                    continue;
                }
                aiDic.Add(aISpinesTop[i].id, aISpinesTop[i].gameObject);
            }
        }
        //最上层
        AISpineControl[] aISpinesMostTop = pMostTop.transform.GetComponentsInChildren<AISpineControl>();
        if (aISpinesMostTop != null)
        {
            for (int i = 0, length = aISpinesMostTop.Length; i < length; i++)
            {
                if (aiDic.ContainsKey(aISpinesMostTop[i].id))
                {
                    Debug.LogWarning("AI列表重复 aISpinesMTop[i].id:" + aISpinesMostTop[i].id);
                    continue;
                }
                aiDic.Add(aISpinesMostTop[i].id, aISpinesMostTop[i].gameObject);
            }
        }
        //最下层
        AISpineControl[] aISpinesMostBottom = pMostBottom.transform.GetComponentsInChildren<AISpineControl>();
        if (aISpinesMostBottom != null)
        {
            for (int i = 0, length = aISpinesMostBottom.Length; i < length; i++)
            {
                if (aiDic.ContainsKey(aISpinesMostBottom[i].id))
                {
                    Debug.LogWarning("AI列表重复 aISpinesMBottom[i].id:" + aISpinesMostBottom[i].id);
                    continue;
                }
                aiDic.Add(aISpinesMostBottom[i].id, aISpinesMostBottom[i].gameObject);
            }
        }

        AISpineControl[] aISpinesOther = bTop.transform.GetComponentsInChildren<AISpineControl>();
        if (aISpinesOther != null)
        {
            for (int i = 0, length = aISpinesOther.Length; i < length; i++)
            {
                if (aiDic.ContainsKey(aISpinesOther[i].id))
                {
                    Debug.LogWarning("AI列表重复 aISpinesOther[i].id:" + aISpinesOther[i].id);
                    continue;
                }
                aiDic.Add(aISpinesOther[i].id, aISpinesOther[i].gameObject);
            }
        }

        // Hidden after indexing, so it stays reachable through aiDic for a later SetActive(true).
        if (aiDic.ContainsKey(110))//默认隐藏搜牢病人
        {
            aiDic[110].SetActive(false);
        }
    }

    #region 锁屏
    /// <summary>
    /// 跟随或者解锁Ai
    /// </summary>
    /// <param name="state"></param>
    /// <param name="targetTransform"></param>
    public void CameraFollowAI(bool state,Transform targetTransform)
    {
        //记录锁屏状态
        EventDispatcher.Trigger(Events.SceneStoryEvent.SendLockCamera, !state);
        // The lock event gets the inverse of state: following sends false, releasing sends true.
        // Following swaps MissionMainPanel for LockPanel, turns off pan and zoom and pauses the
        // thief game. Releasing reverses these steps, with pan and zoom conditional as below.
        if (state)
        {
            MSingleton<UIManager>.Ins.Close(PanelName.MissionMainPanel);
            MSingleton<UIManager>.Ins.Open(PanelName.LockPanel);

            // The single CameraTarget is reused and added once, so a second follow only moves it
            // to the new transform and one unlock stops following.
            if (target == null)
            {
                target = new CameraTarget();
            }
            target.TargetTransform = targetTransform;
            if (!proCamera2.CameraTargets.Contains(target))
                proCamera2.CameraTargets.Add(target);

            proCamera2DPanAnd.enabled = false;
            StoryManager.Ins.thiefGame.PauseGame();
        }
        else
        {
            MSingleton<UIManager>.Ins.Close(PanelName.LockPanel);
            MSingleton<UIManager>.Ins.Open(PanelName.MissionMainPanel);
            // Pan and zoom come back only if the main panel ended on top, so a panel still open
            // above it keeps dragging off.
            if (MSingleton<UIManager>.Ins.IsTop(PanelName.MissionMainPanel)) //如果下面有主界面可以拖动
            {
                proCamera2DPanAnd.enabled = true;
            }

            // Stops following by taking the shared target out of the camera's target list.
            proCamera2.CameraTargets.Remove(target);
            StoryManager.Ins.thiefGame.StartGame();
        }
    }

    /// <summary>
    /// Defaults to true and only forwards to GameMainManager.
    /// </summary>
    public void OpenOrCloseTouch(bool state = true)//true 允许拖动 false 关闭拖动
    {
        GameMainManager.Ins.OpenOrCloseTouch(state);
    }

    /// <summary>
    /// 锁定或者解锁屏幕
    /// </summary>
    /// <param name="state"></param>
    public void LockOrUnLockCamera(bool state)
    {
        // Unlike CameraFollowAI, this leaves MissionMainPanel and the camera targets alone. It
        // switches dragging through GameMainManager instead of the pan-and-zoom component.
        if (state)
        {
            MSingleton<UIManager>.Ins.Open(PanelName.LockPanel);
            // The argument is inverted: locking passes false, which turns dragging off.
            OpenOrCloseTouch(!state);
            StoryManager.Ins.thiefGame.PauseGame();
        }
        else
        {
            MSingleton<UIManager>.Ins.Close(PanelName.LockPanel);
            OpenOrCloseTouch(!state);
            StoryManager.Ins.thiefGame.StartGame();
        }

    }

    /// <summary>
    /// A null transform means a plain lock; any other means a follow. Releasing a follow must pass
    /// a transform again: a null one routes to LockOrUnLockCamera, which does not remove the camera
    /// target.
    /// </summary>
    public void LockOrFollowCamera(bool state, Transform targetTransform = null)
    {
        if (targetTransform == null)
        {
            LockOrUnLockCamera(state);
        }
        else
        {
            CameraFollowAI(state, targetTransform);
        }
    }

    #endregion



}
