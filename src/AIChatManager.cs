/*
 * Shows speech and emoticon bubbles above characters, using two pools: a list of reusable bubbles
 * matched by type, and a dictionary holding one trigger emoticon bubble per target object.
 * ShowChat and ShowAnimalChat take a bubble from the list, fill in its text or sprite, place it at
 * the target plus an offset and activate it. ShowTiggerChat does the same through the dictionary
 * and hides the target's list bubbles while it shows. Every frame Update counts down each active
 * bubble, keeps it on its target facing the target's direction, and releases it when its time runs
 * out. Init must run before any other call, since it creates both pools.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// 气泡显示管理器
/// 
/// </summary>
public class AIChatManager : MSingleton<AIChatManager>
{
    /// <summary>
    /// Only DestroyItem removes bubbles from this list; a released bubble stays here with use false
    /// and is handed out again to the next request of the same type.
    /// </summary>
    public List<ChatItem> chatItems;                        //气泡池
    /// <summary>
    /// Keyed by the target object, so each target has at most one trigger bubble, created on its
    /// first ShowTiggerChat and reused afterwards.
    /// </summary>
    public Dictionary<GameObject, ChatItem> tiggerChatDic;  //tigger气泡池

    /// <summary>
    /// Offsets are added to the target's world position every frame, so a kid's bubble sits 40
    /// units above its target instead of 70.
    /// </summary>
    private Vector3 childPos = new Vector3(0, 40, 0);       //小孩子气泡偏移
    private Vector3 normalPos = new Vector3(0, 70, 0);      //正常气泡偏移
    /// <summary>
    /// Used by ShowAnimalChat for every type except its fallback branch, which sets 70 instead.
    /// </summary>
    private Vector3 animalPos = new Vector3(0, 40, 0);      //动物偏移

    public override void Init()
    {
        base.Init();
        chatItems = new List<ChatItem>();
        tiggerChatDic = new Dictionary<GameObject, ChatItem>();

        // Init sends 0 on this event and Reset sends 1, so listeners get one 0 when the manager
        // starts and a 1 for each list bubble released.
        EventDispatcher.Trigger<int>(Events.SceneStoryEvent.SendAIChatManager, 0);//添加 场景剧情播放管理器--气泡，该管理类为单例
    }

    private void Update()
    {
        UpdateChat();
    }

    /// <summary>
    /// 更新气泡方向，跟随
    /// </summary>
    private void UpdateChat()
    {
        // Trigger bubbles go first: while time remains they count down and follow the target, and
        // once it reaches zero ResetTigger hides them and shows again the target's list bubbles
        // that ShowTiggerChat hid.
        foreach (KeyValuePair<GameObject, ChatItem> item in tiggerChatDic)
        {
            ChatItem chatItem = item.Value;

            if (chatItem.use)
            {
                if (chatItem.time > 0)
                {
                    // Example: a 3 s bubble at 60 frames per second loses about 0.0167 each frame
                    // and is released after roughly 180 frames.
                    chatItem.time -= Time.deltaTime;

                    SetDirection(chatItem);

                    chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + chatItem.pos;
                    continue;
                }
                if (chatItem.time <= 0)
                {
                    ResetTigger(chatItem);
                }
            }
        }

        for (int i = 0, max = chatItems.Count; i < max; i++)
        {
            ChatItem chatItem = chatItems[i];

            // Non-resident bubbles (awake 0) count down only while their object is active, so a
            // bubble hidden by a trigger bubble keeps its remaining time until it is shown again.
            if (chatItem.awake == 0)
            {
                if (chatItem.use)
                {
                    if (chatItem.time > 0)
                    {
                        if (chatItem.chatObj.activeSelf)
                        {
                            chatItem.time -= Time.deltaTime;
                            SetDirection(chatItem);
                            chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + chatItem.pos;
                        }
                        continue;
                    }
                    if (chatItem.time <= 0)
                    {
                        Reset(chatItem);
                    }
                }
            }
            else
            {
                // Resident bubbles never count down; they follow their target until CloseChat or
                // HaveChatItem releases them.
                if (chatItem.use)
                {
                    SetDirection(chatItem);
                    chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + chatItem.pos;
                }
            }



        }
    }

    /// <summary>
    /// 设置方向
    /// </summary>
    public void SetDirection(ChatItem chatItem)
    {

        // Bubbles of type 4 keep whatever orientation they have and are never mirrored.
        if (chatItem.type == 4)
        {
            return;
        }

        Transform imgText;
        Vector3 contentScale;

        // Text bubbles mirror their Text child and every other type its Image child; that child
        // must exist, or reading its scale throws.
        if (chatItem.type == AIChatType.HeartText || chatItem.type == AIChatType.Text)
        {
            imgText = chatItem.chatObj.transform.Find("Text");
            contentScale = imgText.localScale;
        }
        else
        {
            imgText = chatItem.chatObj.transform.Find("Image");
            contentScale = imgText.localScale;

        }

        // Facing comes from the target's "Child" transform; a target without one leaves the bubble
        // as it is.
        Transform child = chatItem.targetObj.transform.Find("Child");
        if (child == null)
        {
            return;
        }

        // Both branches change only the sign, never the size. Example: Child x -1 with bubble x 1
        // and text x 1 gives bubble -1 and text -1; the two mirrors cancel on the text, so the
        // frame points the target's way while the words still read normally. A Child x of exactly
        // 0 changes nothing.
        if (child.localScale.x > 0)
        {
            float x = chatItem.chatObj.transform.localScale.x;
            if (chatItem.chatObj.transform.localScale.x < 0)
            {
                x *= -1f;
            }
            chatItem.chatObj.transform.localScale = new Vector3(x, chatItem.chatObj.transform.localScale.y, chatItem.chatObj.transform.localScale.z);
            float contentX = contentScale.x;
            if (contentScale.x < 0)
            {
                contentX *= -1f;
            }
            imgText.localScale = new Vector3(contentX, contentScale.y, contentScale.z);
        }
        else if (child.localScale.x < 0)
        {
            float x = chatItem.chatObj.transform.localScale.x;
            if (chatItem.chatObj.transform.localScale.x > 0)
            {
                x *= -1f;
            }
            chatItem.chatObj.transform.localScale = new Vector3(x, chatItem.chatObj.transform.localScale.y, chatItem.chatObj.transform.localScale.z);
            float contentX = contentScale.x;
            if (contentScale.x > 0)
            {
                contentX *= -1f;
            }
            imgText.localScale = new Vector3(contentX, contentScale.y, contentScale.z);
        }
    }

    /// <summary>
    /// 显示气泡--NPC
    /// </summary>
    /// <param name="targetObj">目标对象</param>
    /// <param name="type">气泡类型</param>
    /// <param name="awake">是否常驻气泡</param>
    /// <param name="coexist">是否共存</param>
    public void ShowChat(GameObject targetObj, int type, int msgID, int awake = 0, int coexist = 0)
    {
        // A non-resident request first clears conflicting bubbles through HaveChatItem; a resident
        // request skips this and closes nothing.
        if (awake == 0)
        {
            HaveChatItem(targetObj);
        }


        // The item comes back marked in use with a fresh lifetime but still inactive. Text types
        // then get the string for msgID from LanguageManger, and the other types get the sprite
        // for msgID from the scene's sprite set.
        ChatItem chatItem = GetChatItem(type, awake, coexist);
        //根据气泡类型显示对应信息或者表情
        if (type == AIChatType.HeartText) //心情气泡
        {
            chatItem.chatObj.transform.Find("Text").GetComponent<Text>().text = GetMasage(msgID);
        }
        else if (type == AIChatType.Text) // 普通文字气泡
        {
            chatItem.chatObj.transform.Find("Text").GetComponent<Text>().text = GetMasage(msgID);
        }
        else if (type == AIChatType.Phiz) //表情气泡
        {
            chatItem.chatObj.transform.Find("Image").GetComponent<Image>().sprite = ScenesManager.Ins.spriteRes.GetPhizSprite(msgID);
        }
        else // 心情表情气泡
        {
            // Every type other than HeartText, Text and Phiz lands here and is also resized to the
            // sprite's native size.
            chatItem.chatObj.transform.Find("Image").GetComponent<Image>().sprite = ScenesManager.Ins.spriteRes.GetPhizSprite(msgID);
            chatItem.chatObj.transform.Find("Image").GetComponent<Image>().SetNativeSize();
        }

        chatItem.targetObj = targetObj;
        // The target must carry an AISpineControl; its id is looked up in MissionManager's
        // character data to choose the offset.
        int id = targetObj.GetComponent<AISpineControl>().id;
        bool isFind = false;
        // Linear search where the first matching id decides; only a body type of exactly "Kid"
        // (case-sensitive) gets childPos.
        for (int i = 0, max = MissionManager.Ins.mCharactData.param.Count; i < max; i++)
        {
            if (MissionManager.Ins.mCharactData.param[i].id == id)
            {

                if (MissionManager.Ins.mCharactData.param[i].bodyType.Equals("Kid"))
                {
                    chatItem.pos = childPos;
                    chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + childPos;
                }
                else
                {
                    chatItem.pos = normalPos;
                    chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + normalPos;
                }
                isFind = true;
                break;
            }
        }
        // An id missing from the character data falls back to the 70-unit offset.
        if (!isFind)
        {
            chatItem.pos = normalPos;
            chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + normalPos;
        }
        // Position and facing are set before SetActive so the bubble appears already in place.
        SetDirection(chatItem);
        chatItem.chatObj.SetActive(true);
    }


    /// <summary>
    /// 关闭气泡--NPC
    /// </summary>
    public void CloseChat(GameObject targetObj)
    {
        // Bubbles bound to the target are closed in both pools.
        foreach (KeyValuePair<GameObject, ChatItem> item in tiggerChatDic)
        {
            ChatItem chatItem = item.Value;
            if (chatItem.targetObj == targetObj)
            {
                // ResetTigger shows the target's in-use list bubbles again, and the loop below
                // then releases them, so nothing for this target stays visible.
                ResetTigger(chatItem);
            }
        }
        for (int i = 0, max = chatItems.Count; i < max; i++)
        {
            ChatItem chatItem = chatItems[i];
            if (chatItem.targetObj == targetObj)
            {
                Reset(chatItem);
            }
        }
    }
    /// <summary>
    /// 触发器触发表情气泡--NPC
    /// </summary>
    public void ShowTiggerChat(GameObject targetObj, int type, int msgID)
    {
        Debug.Log("ShowTiggerChat");
        // The target's list bubbles are only hidden, not released, so they return when the trigger
        // bubble ends; their countdown pauses while hidden.
        HaveChatItemTigger(targetObj);
        // A repeat trigger on the same target reuses its bubble and restarts its lifetime at 3 s.
        ChatItem chatItem = GetTiggerChatItem(targetObj);
        // Trigger bubbles are always PhizChat objects and always show the sprite for msgID.
        chatItem.chatObj.transform.Find("Image").GetComponent<Image>().sprite = ScenesManager.Ins.spriteRes.GetPhizSprite(msgID);
        chatItem.targetObj = targetObj;
        int id = targetObj.GetComponent<AISpineControl>().id;
        bool isFind = false;
        // Same offset lookup as ShowChat: "Kid" gets 40 units, any other body type or an unknown
        // id gets 70.
        for (int i = 0, max = MissionManager.Ins.mCharactData.param.Count; i < max; i++)
        {
            if (MissionManager.Ins.mCharactData.param[i].id == id)
            {
                if (MissionManager.Ins.mCharactData.param[i].bodyType.Equals("Kid"))
                {
                    chatItem.pos = childPos;
                    chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + childPos;
                }
                else
                {
                    chatItem.pos = normalPos;
                    chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + normalPos;
                }
                isFind = true;
                break;
            }
        }
        if (!isFind)
        {
            chatItem.pos = normalPos;
            chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + normalPos;
        }
        SetDirection(chatItem);
        chatItem.chatObj.SetActive(true);
    }

    /// <summary>
    /// 显示动物聊天
    /// </summary>
    public void ShowAnimalChat(GameObject targetObj, int type, int msgID, int awake, int coexist = 0)
    {
        // Clearing and pooling work as in ShowChat, but the offset is animalPos for the handled
        // types, set before the content, with no character-data lookup.
        if (awake == 0)
        {
            HaveChatItem(targetObj);
        }

        ChatItem chatItem = GetChatItem(type, awake, coexist);
        chatItem.targetObj = targetObj;
        chatItem.pos = animalPos;
        chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + animalPos;
        //根据气泡类型显示对应信息或者表情
        if (type == AIChatType.HeartText) //心情气泡
        {
            chatItem.chatObj.transform.Find("Text").GetComponent<Text>().text = GetMasage(msgID);
        }
        else if (type == AIChatType.Text) // 普通文字气泡
        {
            chatItem.chatObj.transform.Find("Text").GetComponent<Text>().text = GetMasage(msgID);
        }
        else if (type == AIChatType.Phiz) //表情气泡
        {
            chatItem.chatObj.transform.Find("Image").GetComponent<Image>().sprite = ScenesManager.Ins.spriteRes.GetPhizSprite(msgID);
        }
        else if (type == 3) // 心情表情气泡
        {
            chatItem.chatObj.transform.Find("Image").GetComponent<Image>().sprite = ScenesManager.Ins.spriteRes.GetPhizSprite(msgID);
            chatItem.chatObj.transform.Find("Image").GetComponent<Image>().SetNativeSize();
        }
        else
        {
            // Any other type gets no content of its own and moves up to 70 units, overriding the
            // animalPos set above.
            chatItem.pos = new Vector3(0, 70, 0);
            chatItem.chatObj.transform.position = chatItem.targetObj.transform.position + chatItem.pos;
        }

        SetDirection(chatItem);
        chatItem.chatObj.SetActive(true);
    }


    private void HaveChatItem(GameObject targetObj)
    {
        // Makes room for a new non-resident bubble. Every in-use list bubble that isn't Phiz is
        // released, on any target and resident or not. A Phiz bubble is released only when it
        // belongs to this target and its coexist is 0. Example: target A shows a Phiz bubble with
        // coexist 1 and target B a Text bubble; a new request for A keeps A's Phiz and releases
        // B's Text.
        for (int i = 0, max = chatItems.Count; i < max; i++)
        {
            if (chatItems[i].use)
            {
                if (chatItems[i].type != AIChatType.Phiz)
                {
                    Reset(chatItems[i]);
                }
                else
                {
                    if (targetObj == chatItems[i].targetObj)
                    {
                        if (chatItems[i].coexist == 0)//如果不是共存的关掉
                        {
                            Reset(chatItems[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides, without releasing, every in-use list bubble on the target so the trigger bubble shows
    /// alone; ResetTigger undoes this.
    /// </summary>
    private void HaveChatItemTigger(GameObject targetObj)
    {
        for (int i = 0, max = chatItems.Count; i < max; i++)
        {
            if (chatItems[i].use)
            {
                if (chatItems[i].targetObj == targetObj)
                {
                    Debug.Log("HaveChatItemTigger");
                    chatItems[i].chatObj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 获取气泡
    /// </summary>
    /// <param name="type">气泡类型</param>
    /// <param name="awake">是否常驻（只要常驻还在用，被禁用的不会被取走）</param>
    /// <param name="coexist">管理共存气泡种类（气泡1 信息 2 表情 ；共存普通一共6种）</param>

    private ChatItem GetChatItem(int type, int awake, int coexist)
    {
        // Reuse needs an idle bubble of exactly this type, and the first one found is taken. Type
        // 4 gets a 1 s lifetime, every other type 3 s.
        for (int i = 0, max = chatItems.Count; i < max; i++)
        {
            ChatItem chatItem = chatItems[i];
            if (chatItem.use == false && chatItem.type == type)
            {
                chatItem.use = true;
                if (chatItem.type == 4)
                {
                    chatItem.time = 1f;
                }
                else
                {
                    chatItem.time = 3f;
                }
                // Being the last sibling draws the bubble above the others under the same parent.
                chatItem.chatObj.transform.SetAsLastSibling();
                chatItem.awake = awake;
                chatItem.coexist = coexist;
                return chatItem;
            }
        }

        //没有那就创建
        GameObject go = null;

        // A new bubble's prefab is picked by type; types outside HeartText, Text, Phiz and 3 load
        // LightBulbChat with a 1 s lifetime. The object is parented to the scene's top layer and
        // left inactive, and its target and offset are left for the caller to set.
        ChatItem chatItemNew = new ChatItem();
        chatItemNew.time = 3f;

        if (type == AIChatType.HeartText)//心情气泡
        {
            go = ResourceManager.Ins.LoadAndCreatGameObj(ResType.Chat, "HeartChat");
        }
        else if (type == AIChatType.Text)// 普通文字气泡 
        {
            go = ResourceManager.Ins.LoadAndCreatGameObj(ResType.Chat, "Chat");
        }
        else if (type == AIChatType.Phiz)//表情气泡 
        {
            go = ResourceManager.Ins.LoadAndCreatGameObj(ResType.Chat, "PhizChat");
        }
        else if (type == 3)// 心情表情气泡  
        {
            go = ResourceManager.Ins.LoadAndCreatGameObj(ResType.Chat, "HeartPhizChat");
        }
        else
        {
            go = ResourceManager.Ins.LoadAndCreatGameObj(ResType.Chat, "LightBulbChat");
            chatItemNew.time = 1f;
        }

        go.transform.SetParent(ScenesManager.Ins.pMostTop.transform);
        go.transform.SetAsLastSibling();
        go.SetActive(false);

        chatItemNew.type = type;
        chatItemNew.use = true;
        chatItemNew.chatObj = go;
        chatItemNew.awake = awake;
        chatItemNew.coexist = coexist;
        chatItems.Add(chatItemNew);
        return chatItemNew;
    }

    private ChatItem GetTiggerChatItem(GameObject target)
    {
        // A known target gets its bubble back in use with 3 s and brought to the front; its target
        // field already matches the key.
        if (tiggerChatDic.ContainsKey(target))
        {
            tiggerChatDic[target].use = true;
            tiggerChatDic[target].time = 3f;
            tiggerChatDic[target].chatObj.transform.SetAsLastSibling();
            return tiggerChatDic[target];
        }
        else
        {
            //没有那就创建
            ChatItem chatItemNew = new ChatItem();
            GameObject go = ResourceManager.Ins.LoadAndCreatGameObj(ResType.Chat, "PhizChat");
            go.transform.SetParent(ScenesManager.Ins.pMostTop.transform);
            go.transform.SetAsLastSibling();
            go.SetActive(false);
            chatItemNew.type = AIChatType.Phiz;
            chatItemNew.use = true;
            chatItemNew.chatObj = go;
            chatItemNew.time = 3f;
            chatItemNew.awake = 0;
            chatItemNew.coexist = 0;

            // The target is stored both as the key and in the item, which UpdateChat and
            // ResetTigger read.
            chatItemNew.targetObj = target;
            tiggerChatDic.Add(target, chatItemNew);
            return chatItemNew;
        }
    }



    /// <summary>
    /// 重置气泡信息
    /// </summary>
    private void Reset(ChatItem chatItem)
    {
        // Releasing clears target and coexist, so an idle item matches no target in CloseChat or
        // HaveChatItem; awake and type stay, and GetChatItem overwrites awake on reuse.
        chatItem.use = false;
        chatItem.time = 0f;
        chatItem.chatObj.SetActive(false);
        chatItem.targetObj = null;
        chatItem.coexist = 0;
        //添加气泡播放完毕
        EventDispatcher.Trigger<int>(Events.SceneStoryEvent.SendAIChatManager, 1);
    }

    /// <summary>
    /// The trigger bubble keeps its target after release; every in-use list bubble on that target
    /// is then shown again, undoing HaveChatItemTigger.
    /// </summary>
    private void ResetTigger(ChatItem chatItem)
    {
        chatItem.use = false;
        chatItem.time = 0f;
        chatItem.chatObj.SetActive(false);

        for (int i = 0, max = chatItems.Count; i < max; i++)
        {
            if (chatItems[i].use)
            {
                if (chatItems[i].targetObj == chatItem.targetObj)
                {
                    chatItems[i].chatObj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every bubble object in both pools and empties them; the collections stay, so later
    /// Show calls build new bubbles.
    /// </summary>
    public void DestroyItem()
    {
        for (int i = 0, max = chatItems.Count; i < max; i++)
        {
            ChatItem chatItem = chatItems[i];
            if (chatItem.chatObj!=null)
            {
                GameObject.Destroy(chatItem.chatObj);
            }
        }
        chatItems.Clear();
        foreach (ChatItem chatItem in tiggerChatDic.Values)
        {
            if (chatItem.chatObj != null)
                GameObject.Destroy(chatItem.chatObj);
        }
        tiggerChatDic.Clear();
    }

    private string GetMasage(int msgID)
    {
        return LanguageManger.Ins.GetText(msgID);
    }
}


/// <summary>
/// 气泡信息类型
/// </summary>
public class ChatItem
{
    /// <summary>
    /// 是否可以使用
    /// </summary>
    public bool use;
    /// <summary>
    /// Offset from the target's world position, reapplied every frame while the bubble is in use.
    /// </summary>
    public Vector3 pos;
    /// <summary>
    /// Selects the prefab and content child; GetChatItem reuses a bubble only for the same type.
    /// </summary>
    public int type;
    /// <summary>
    /// 是否常驻
    /// </summary>
    public int awake;
    /// <summary>
    /// Nonzero keeps a Phiz bubble alive when another non-resident bubble is requested for the same
    /// target; only Phiz bubbles read it.
    /// </summary>
    public int coexist;
    public GameObject chatObj;
    /// <summary>
    /// Followed every frame while in use; Reset sets it to null.
    /// </summary>
    public GameObject targetObj;
    /// <summary>
    /// Remaining lifetime in seconds, counted down in UpdateChat; resident bubbles ignore it.
    /// </summary>
    public float time;
}
