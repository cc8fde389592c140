using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Story side of a character, on its root beside AISpineControl, AIPathControl and (optionally)
/// AIPathData. It acts on the SceneStoryEvent.SendAI* events for its id, answers clicks with its
/// ClickMsgsData rows, walks for the scene code, tells the scene objects when it reaches them,
/// and saves and restores its step and story position through TaskDataManaer.
/// curStep is the story step the character is at: the step of the last story bubble it showed,
/// the output of its last click, or what a scene game sets. A click shows the ClickMsgsData row
/// of this character whose need is curStep (several such rows take turns).
/// </summary>
public class AIStoryControl : MonoBehaviour
{
    public int id;
    public int taskId;
    public int curStep;
    /// <summary>Emoji (SpriteResources index) shown when an umbrella the character is under is clicked.</summary>
    private const int TiggerPhizID = 4;

    /// <summary>The seeker of the school hide-and-seek (SchoolGameControl's AI 40).</summary>
    private const int SchoolSeekerID = 40;

    private AIPathControl mPath;
    private AIPathData mPathData;
    private AISpineControl mSpine;

    /// <summary>The walk is the character's own route (AIPathData), whose node indexes GetTogetherControl counts.</summary>
    private bool routeWalk;
    /// <summary>The walk was asked for by scene code (ScenceStartMove, ScenceMoveNode).</summary>
    private bool sceneWalk;
    /// <summary>Story step run when the current walk reaches its last node (0 = none).</summary>
    private int waitStep;
    private int waitTask;
    private bool savePosOnEnd;

    private bool clickBusy;
    private int clickTurn;
    private Dictionary<string, BaseDoorControl> doors;
    private GetTogetherControl together;

    void Awake()
    {
        mSpine = GetComponent<AISpineControl>();
        mPath = GetComponent<AIPathControl>();
        mPathData = GetComponent<AIPathData>();
        id = mSpine.id;
        taskId = MSingleton<StoryManager>.Ins.GetTaskID(id);
        if (mPath != null)
            mPath.NodeReached += OnNodeReached;

        UIEventListener.Get(gameObject).onClick += OnClick;
        EventDispatcher.Add<AIStorySendMsg>(Events.SceneStoryEvent.SendAIChat, OnSendAIChat);
        EventDispatcher.Add<int, string>(Events.SceneStoryEvent.SendAIAnim, OnSendAIAnim);
        EventDispatcher.Add<int, string, int>(Events.SceneStoryEvent.SendAIMove, OnSendAIMove);
        EventDispatcher.Add<int, string, int>(Events.SceneStoryEvent.SendAIReciprocat, OnSendAIReciprocat);
        EventDispatcher.Add<int, string, int>(Events.SceneStoryEvent.SendAISetPos, OnSendAISetPos);
        EventDispatcher.Add<int, int, int>(Events.SceneStoryEvent.SendAISetDirection, OnSendAISetDirection);
        EventDispatcher.Add<Dictionary<int, string>>(Events.SceneStoryEvent.SendAITigger, OnSendAITigger);
    }

    void OnDestroy()
    {
        EventDispatcher.Remove<AIStorySendMsg>(Events.SceneStoryEvent.SendAIChat, OnSendAIChat);
        EventDispatcher.Remove<int, string>(Events.SceneStoryEvent.SendAIAnim, OnSendAIAnim);
        EventDispatcher.Remove<int, string, int>(Events.SceneStoryEvent.SendAIMove, OnSendAIMove);
        EventDispatcher.Remove<int, string, int>(Events.SceneStoryEvent.SendAIReciprocat, OnSendAIReciprocat);
        EventDispatcher.Remove<int, string, int>(Events.SceneStoryEvent.SendAISetPos, OnSendAISetPos);
        EventDispatcher.Remove<int, int, int>(Events.SceneStoryEvent.SendAISetDirection, OnSendAISetDirection);
        EventDispatcher.Remove<Dictionary<int, string>>(Events.SceneStoryEvent.SendAITigger, OnSendAITigger);
    }

    void Start()
    {
        if (mPathData != null && mPathData.autoMove)
            Walk(ToNodes(mPathData.nodes), mPathData.reciprocat, true, false);
        ShowHint();
    }

    void OnDisable()
    {
        // A click wait stopped by hiding the character would otherwise lock its clicks.
        clickBusy = false;
    }

    #region 剧情事件
    /// <summary>Only the character registered in aiDic under the id takes story events.</summary>
    private bool IsMine(int aiID)
    {
        GameObject go;
        return aiID == id && MSingleton<ScenesManager>.Ins.aiDic.TryGetValue(id, out go) && go == gameObject;
    }

    private void OnSendAIChat(AIStorySendMsg msg)
    {
        if (!IsMine(msg.aiID))
            return;
        SetStep(msg.need);
        MSingleton<AIChatManager>.Ins.ShowChat(gameObject, msg.type, msg.msgID, msg.awake);
    }

    private void OnSendAIAnim(int aiID, string anim)
    {
        if (IsMine(aiID))
            mSpine.SetAnim(anim);
    }

    /// <summary>Walks through the nodes ("A" or "A,B,..."); at the last one it stays, saves its place and runs nextStep.</summary>
    private void OnSendAIMove(int aiID, string nodeNames, int nextStep)
    {
        if (IsMine(aiID))
            StoryWalk(nodeNames, false, nextStep);
    }

    /// <summary>Walks back and forth between "A,B"; the first arrival at B runs nextStep.</summary>
    private void OnSendAIReciprocat(int aiID, string nodeNames, int nextStep)
    {
        if (IsMine(aiID))
            StoryWalk(nodeNames, true, nextStep);
    }

    private void OnSendAISetPos(int aiID, string node, int nextStep)
    {
        if (IsMine(aiID))
            SetAIPos(node);
    }

    private void OnSendAISetDirection(int aiID, int direction, int nextStep)
    {
        if (IsMine(aiID))
            mPath.SetStoryDirection(direction);
    }

    /// <summary>An umbrella the character is under was clicked.</summary>
    private void OnSendAITigger(Dictionary<int, string> ids)
    {
        if (ids.ContainsKey(id) && IsMine(id))
            MSingleton<AIChatManager>.Ins.ShowTiggerChat(gameObject, AIChatType.Phiz, TiggerPhizID);
    }

    /// <summary>
    /// nextStep belongs to the task of the story row that sent the walk: this character's row
    /// with that output.
    /// </summary>
    private void StoryWalk(string nodeNames, bool reciprocat, int nextStep)
    {
        EnsureSpeed();
        Walk(FindNodes(nodeNames), reciprocat, false, false);
        waitTask = MSingleton<MissionManager>.Ins.mSceneStoryData.param.Find(p => p.aiID == id && p.output == nextStep).taskID;
        waitStep = nextStep;
        savePosOnEnd = !reciprocat;
    }
    #endregion

    #region 场景移动
    /// <summary>Puts the character on the node at once, where it stays, and saves the place.</summary>
    public void SetAIPos(string node)
    {
        transform.position = FindNode(node).position;
        Hold();
        MSingleton<TaskDataManaer>.Ins.UpdateAIPosStep(id, transform.position);
    }

    /// <summary>Walks back and forth between the two nodes of "A,B" until told otherwise.</summary>
    public void AIReciprocat(string nodeNames)
    {
        EnsureSpeed();
        Walk(FindNodes(nodeNames), true, false, false);
    }

    /// <summary>Walks to one node and stays there.</summary>
    public void ScenceMoveNode(string node)
    {
        EnsureSpeed();
        Walk(FindNodes(node), false, false, true);
    }

    /// <summary>
    /// Goes on with a walk paused by Stop; otherwise walks its own route (AIPathData) from the
    /// first node.
    /// </summary>
    public void ScenceStartMove()
    {
        mPath.SetDefaultSpeed();
        if (mPath.IsWalking)
            return;
        Walk(ToNodes(mPathData.nodes), mPathData.reciprocat, true, true);
    }

    /// <summary>Walks the nodes in order (back and forth when AIPathData.reciprocat is set).</summary>
    public void ScenceStartMove(List<GameObject> nodeList)
    {
        mPath.SetDefaultSpeed();
        Walk(ToNodes(nodeList), mPathData != null && mPathData.reciprocat, false, true);
    }

    /// <summary>Turns round and walks the current nodes back to the first.</summary>
    public void ScenceBackMove()
    {
        mPath.SetDefaultSpeed();
        waitStep = 0;
        mPath.MoveBack();
    }

    private void Walk(List<Transform> list, bool reciprocat, bool route, bool scene)
    {
        routeWalk = route;
        sceneWalk = scene;
        waitStep = 0;
        mPath.MoveAlong(list, reciprocat);
    }

    /// <summary>Ends any walk; the character stands where it is.</summary>
    private void Hold()
    {
        routeWalk = false;
        sceneWalk = false;
        waitStep = 0;
        mPath.Park();
    }

    /// <summary>A character stopped by scene code is set going again before a new walk.</summary>
    private void EnsureSpeed()
    {
        if (mPath.speed <= 0)
            mPath.SetDefaultSpeed();
    }

    /// <summary>
    /// Tells the scene objects at the node: GetTogetherControl counts the node index of the own
    /// route; a node named like a door (BaseDoorControl) takes the character in; at the last node
    /// of a scene walk CashMachine1 counts a runner (for the machine that sent the runners, the one
    /// without canPick), StreetStall11 and StreetStall5 go on with the hot-dog stall; then a story
    /// walk runs its next step.
    /// </summary>
    private void OnNodeReached(int index, Transform node, bool end)
    {
        ScenesManager scenes = MSingleton<ScenesManager>.Ins;
        if (routeWalk)
        {
            if (together == null)
                together = scenes.missionRoot.GetComponentInChildren<GetTogetherControl>();
            together.UpdateCount(id, index);
        }
        BaseDoorControl door = FindDoor(node.name);
        if (door != null)
            door.UpdateAIDoorInfo(id);
        if (!end)
            return;

        if (sceneWalk && node.name == "CashMachine1")
        {
            foreach (CashmachineControl cash in scenes.missionRoot.GetComponentsInChildren<CashmachineControl>())
                if (!cash.canPick)
                    cash.UpdateCount();
        }
        else if (node.name == "StreetStall11" && id == 80)
            HotDog().BeggerPickHotDog();
        else if (sceneWalk && node.name == "StreetStall11" && id == 82)
            HotDog().BossPickHotDog();
        else if (sceneWalk && node.name == "StreetStall5" && id == 82)
            HotDog().PickCoconut();

        if (waitStep != 0)
        {
            int task = waitTask;
            int step = waitStep;
            waitStep = 0;
            if (savePosOnEnd)
                MSingleton<TaskDataManaer>.Ins.UpdateAIPosStep(id, transform.position);
            MSingleton<StoryManager>.Ins.UpdateTask(task, step);
        }
    }

    private static HotDogStallControl HotDog()
    {
        return MSingleton<ScenesManager>.Ins.missionRoot.GetComponentInChildren<HotDogStallControl>();
    }

    private BaseDoorControl FindDoor(string nodeName)
    {
        if (doors == null)
        {
            doors = new Dictionary<string, BaseDoorControl>();
            foreach (BaseDoorControl d in MSingleton<ScenesManager>.Ins.missionRoot.GetComponentsInChildren<BaseDoorControl>(true))
                doors[d.name] = d;
        }
        BaseDoorControl door;
        doors.TryGetValue(nodeName, out door);
        return door;
    }

    /// <summary>Path nodes first (ScenesManager.FindNode), then the story points.</summary>
    private Transform FindNode(string nodeName)
    {
        ScenesManager scenes = MSingleton<ScenesManager>.Ins;
        Transform t = scenes.FindNode(nodeName);
        return t != null ? t : scenes.storyNodes.Find(nodeName);
    }

    /// <summary>The nodes of "A" or "A,B,...".</summary>
    private List<Transform> FindNodes(string nodeNames)
    {
        return new List<string>(nodeNames.Split(',')).ConvertAll(FindNode);
    }

    private static List<Transform> ToNodes(List<GameObject> objs)
    {
        return objs.ConvertAll(go => go.transform);
    }
    #endregion

    #region 触发区域
    void OnTriggerEnter2D(Collider2D other)
    {
        OnArea(other, true);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        OnArea(other, false);
    }

    /// <summary>
    /// An umbrella's area records the character on entering and drops it on leaving; the school
    /// areas SchoolTiggerA/B/C let the seeker find the kid hidden there while it is inside.
    /// </summary>
    private void OnArea(Collider2D other, bool enter)
    {
        BaseUmbrellaControl umbrella = other.GetComponentInParent<BaseUmbrellaControl>();
        if (umbrella != null)
            umbrella.UpdateAIEnterTigger(id);
        if (id == SchoolSeekerID && other.name.StartsWith("SchoolTigger"))
        {
            if (enter)
                School().SetKidCanFind(other.name);
            else
                School().ResetKidCanFind();
        }
    }

    private SchoolGameControl School()
    {
        return MSingleton<ScenesManager>.Ins.bBottom.transform.Find("School").GetComponent<SchoolGameControl>();
    }
    #endregion

    #region 点击
    private List<ClickMsgsData.Param> FindRows(int step, bool awakeOnly)
    {
        return MSingleton<MissionManager>.Ins.mClickMsgData.param.FindAll(p => p.aiID == id && p.need == step && (!awakeOnly || p.awakeShow != 0));
    }

    private int TaskOf(ClickMsgsData.Param row)
    {
        return row.taskID != 0 ? row.taskID : taskId;
    }

    private void SetStep(int step)
    {
        if (step != curStep)
            clickTurn = 0;
        curStep = step;
        MSingleton<TaskDataManaer>.Ins.UpdateAIStep(id, step);
    }

    /// <summary>
    /// Shows the row's bubble (languageType is the bubble kind, languageID its text or emoji),
    /// records a text as a thought, then after nextTime seconds (the camera following the
    /// character meanwhile when lockCamera is set) moves to the row's output: the character takes
    /// it as its step and the task is started with it or advanced to it.
    /// </summary>
    private void OnClick(GameObject go)
    {
        if (clickBusy)
            return;
        List<ClickMsgsData.Param> rows = FindRows(curStep, false);
        if (rows.Count == 0)
            return;
        ClickMsgsData.Param row = rows[clickTurn % rows.Count];
        clickTurn++;
        MSingleton<AIChatManager>.Ins.ShowChat(gameObject, row.languageType, row.languageID, 0);
        if (row.languageType == AIChatType.HeartText || row.languageType == AIChatType.Text)
            AddRecord(row.languageID);
        StartCoroutine(ClickOutput(row));
    }

    private IEnumerator ClickOutput(ClickMsgsData.Param row)
    {
        if (row.nextTime > 0)
        {
            clickBusy = true;
            bool follow = row.lockCamera != 0;
            if (follow)
                MSingleton<ScenesManager>.Ins.LockOrFollowCamera(true, transform);
            yield return new WaitForSeconds(row.nextTime);
            if (follow)
                MSingleton<ScenesManager>.Ins.LockOrFollowCamera(false, transform);
            clickBusy = false;
        }
        int task = TaskOf(row);
        if (row.output != 0)
        {
            SetStep(row.output);
            StoryManager story = MSingleton<StoryManager>.Ins;
            if (story.taskDic.ContainsKey(task))
                story.UpdateTask(task, row.output);
            else
                story.AddNewTask(task, row.output);
        }
        // Talking to the school characters counts toward task 16.
        if (task == 16)
            School().AddKidTalkDic(id);
    }

    private void AddRecord(int languageID)
    {
        RecordItem item = new RecordItem();
        item.info = new RecordItemToJson();
        item.info.charactID = id;
        item.info.languageID = languageID;
        item.info.time = TimeUtil.GetTimeStamp().ToString();
        EventDispatcher.Trigger<RecordItem>(Events.GameEvent.AddThoughtRecord, item);
    }

    /// <summary>
    /// A row with awakeShow at the current step is shown as a lasting bubble while its task has
    /// not been started: the hint that the character has something to say.
    /// </summary>
    private void ShowHint()
    {
        if (!gameObject.activeInHierarchy)
            return;
        List<ClickMsgsData.Param> rows = FindRows(curStep, true);
        if (rows.Count == 0)
            return;
        int task = TaskOf(rows[0]);
        StoryManager story = MSingleton<StoryManager>.Ins;
        if (task != 0 && (story.taskDic.ContainsKey(task) || story.finishTaskDic.ContainsKey(task)))
            return;
        MSingleton<AIChatManager>.Ins.ShowChat(gameObject, rows[0].languageType, rows[0].languageID, 1);
    }
    #endregion

    /// <summary>
    /// Restores the saved step and story position (the character then stands there) and the hint
    /// bubble of that step.
    /// </summary>
    public void SetRecordInfo()
    {
        TaskDataManaer data = MSingleton<TaskDataManaer>.Ins;
        string key = id.ToString();
        int step;
        if (data.nowAIStepDic.TryGetValue(key, out step))
        {
            curStep = step;
            clickTurn = 0;
        }
        V3PosInfo pos;
        if (data.nowAIPosStepDic.TryGetValue(key, out pos))
        {
            transform.position = pos.GetV3Pos();
            Hold();
        }
        MSingleton<AIChatManager>.Ins.CloseChat(gameObject);
        ShowHint();
    }
}
