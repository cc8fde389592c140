/*
 * Runs a street-stall scene in which a hot dog is knocked down and then collected. Clicking the
 * hot dog plays its fall, and two seconds later either a beggar or the stall owner walks over to
 * take it, depending on whether the owner is away fetching a coconut. Two flags tie the branches
 * together: hotDogDown blocks repeat clicks until the owner carries the hot dog back, and
 * bossPickCoconut sends the fall to the beggar. Each walk is a two-node path passed to
 * AIStoryControl.ScenceStartMove, and the timed steps are chained with Invoke by method name, so
 * renaming those methods breaks the chain.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HotDogStallControl : MonoBehaviour
{
    GameObject hotDog;
    Animator hotDogAnim;
    GameObject hotDogBoss;
    GameObject begger;
    public bool bossPickCoconut = false;
    public bool hotDogDown = false;
    private void Start()
    {
        // The hot dog is expected as a direct child named regou.
        hotDog = transform.Find("regou").gameObject;
        hotDogAnim = hotDog.GetComponent<Animator>();
        UIEventListener.Get(hotDog).onClick += OnHotDogClick;
    }
    private void OnHotDogClick(GameObject obj)
    {
        if (hotDogDown)
        {
            return;
        }
        hotDogDown = true;
        hotDogAnim.SetTrigger("start");
        // Invoke calls PickHotDog by name two seconds after the fall animation is triggered.
        Invoke("PickHotDog", 2f);
    }

    /// <summary>
    /// bossPickCoconut is read at the moment of the call, not at the time of the click.
    /// </summary>
    private void PickHotDog()
    {
        if (bossPickCoconut)
        {
            StartBeggerPickHotDog();
        }
        else
        {
            HotDogBossPickHotDog();
        }
    }

    #region 乞丐拿热狗
    /// <summary>
    /// The beggar is ai 80; he walks from StreetStall7 to StreetStall11 with reciprocat turned off
    /// on his path data.
    /// </summary>
    private void StartBeggerPickHotDog()
    {
        if(begger==null)
        {
            begger = MSingleton<ScenesManager>.Ins.aiDic[80];
        }

        List<GameObject> moveNodeList = new List<GameObject>();
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall7").gameObject);
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall11").gameObject);

        begger.GetComponent<AIPathData>().reciprocat = false;
        begger.GetComponent<AIStoryControl>().ScenceStartMove(moveNodeList);
    }

    /// <summary>
    /// Does nothing unless the hot dog is down. When the owner is not away for a coconut, it also
    /// needs the beggar's AIPathControl speed to be at least 100. It then hides the hot dog, sends
    /// the beggar back and reports task 12, step 0 finished with the beggar.
    /// </summary>
    public void BeggerPickHotDog()
    {
        if (!hotDogDown)
        {
            return;
        }
        if (!bossPickCoconut && MSingleton<ScenesManager>.Ins.aiDic[80].GetComponent<AIPathControl>().speed < 100)
        {
            return;
        }

        if (begger == null)
        {
            begger = MSingleton<ScenesManager>.Ins.aiDic[80];
        }
        hotDog.SetActive(false);
        begger.GetComponent<AIStoryControl>().ScenceBackMove();
        MSingleton<StoryManager>.Ins.TaskFinish(12, 0, begger);
    }
    #endregion

    #region 摊位老板 看到热狗去拿热狗
    //热狗摊位老板
    public void HotDogBossPickHotDog()
    {
        if (hotDogBoss == null)
        {
            hotDogBoss = MSingleton<ScenesManager>.Ins.aiDic[82];
        }
        // The owner, ai 82, shows text chat 108 and then walks from StreetStall1 to StreetStall11.
        MSingleton<AIChatManager>.Ins.ShowChat(hotDogBoss, AIChatType.Text, 108, 0, 0);
        List<GameObject> moveNodeList = new List<GameObject>();
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall1").gameObject);
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall11").gameObject);
        hotDogBoss.GetComponent<AIStoryControl>().ScenceStartMove(moveNodeList);

    }

    //热狗摊位老板 拿椰汁
    public void HotDogBossPickCoconut()
    {
        if (hotDogBoss == null)
        {
            hotDogBoss = MSingleton<ScenesManager>.Ins.aiDic[82];
        }
        List<GameObject> moveNodeList = new List<GameObject>();
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall1").gameObject);
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall5").gameObject);
        hotDogBoss.GetComponent<AIStoryControl>().ScenceStartMove(moveNodeList);
    }

    #endregion

    #region 热狗摊位遗产摊 摊位位置互换
    //热狗摊位遗产摊 摊位位置互换 老板 看到椰汁掉下来
    public void SeeCoconut()
    {
        if (hotDogDown)
        {
            return;
        }
        if (hotDogBoss == null)
        {
            hotDogBoss = MSingleton<ScenesManager>.Ins.aiDic[82];
        }
        bossPickCoconut = true;
        hotDogBoss.GetComponent<AISpineControl>().SetAnim("surpris");
        hotDogBoss.GetComponent<AIPathControl>().SetStoryDirection(-1);
        Invoke("HotDogBossPickCoconut", 1f);
    }
    //热狗摊位遗产摊 摊位位置互换 热狗D高效拿到椰汁掉下来
    public void PickCoconut()
    {
        MSingleton<ScenesManager>.Ins.bCenter.transform.Find("Chaoshi/CoconutTree").GetComponent<TreeControl>().ResetCoconut();
        // The coconut on the Chaoshi tree is reset now, and the owner's return to his stall is
        // scheduled for five seconds later.
        Invoke("CoconutBackStall", 5f);
    }
    //椰汁摊位老板 拿热狗你
    public void BossPickHotDog()
    {
        // Plays regou_idleA on the hot dog after half a second and starts the owner's walk from
        // StreetStall11 back to StreetStall1 at two seconds.
        Invoke("PickingHotDog", 0.5f);
        Invoke("HotDogBackStall", 2f);
    }
    void PickingHotDog()
    {
        hotDogAnim.Play("regou_idleA");
    }


    // 椰汁摊位老板 拿完椰汁回椰汁摊
    public void CoconutBackStall()
    {
        // Cleared first, so a hot dog that falls from here on is fetched by the owner rather than
        // the beggar.
        bossPickCoconut = false;
        if (hotDogBoss == null)
        {
            hotDogBoss = MSingleton<ScenesManager>.Ins.aiDic[82];
        }
        List<GameObject> moveNodeList = new List<GameObject>();
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall5").gameObject);
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall1").gameObject);
        hotDogBoss.GetComponent<AIStoryControl>().ScenceStartMove(moveNodeList);
        // Four seconds later, ResetBossPickCoconut calls ResetCoconutStart on the tree.
        Invoke("ResetBossPickCoconut", 4f);
    }
    //热狗摊位老板 拿完热狗回热狗摊
    public void HotDogBackStall()
    {
        if (hotDogBoss == null)
        {
            hotDogBoss = MSingleton<ScenesManager>.Ins.aiDic[82];
        }
        List<GameObject> moveNodeList = new List<GameObject>();
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall11").gameObject);
        moveNodeList.Add(MSingleton<ScenesManager>.Ins.FindNode("StreetStall1").gameObject);
        hotDogBoss.GetComponent<AIStoryControl>().ScenceStartMove(moveNodeList);
        // Three seconds later, ResetHotDogBackStall checks coconutStart on the tree and, if it is
        // set, runs SeeCoconut again.
        Invoke("ResetHotDogBackStall", 3f);
        // Clearing hotDogDown re-enables clicks on the hot dog and lets SeeCoconut act again.
        hotDogDown = false;
    }


    public void ResetBossPickCoconut()
    {
        MSingleton<ScenesManager>.Ins.bCenter.transform.Find("Chaoshi/CoconutTree").GetComponent<TreeControl>().ResetCoconutStart();
    }
    public void ResetHotDogBackStall()
    {
        IsCoconutDown();
    }

    void IsCoconutDown()
    {
        if (MSingleton<ScenesManager>.Ins.bCenter.transform.Find("Chaoshi/CoconutTree").GetComponent<TreeControl>().coconutStart)
        {
            SeeCoconut();
        }
    }

    void IsHotDogDown()
    {
        if (hotDogDown)
        {
            HotDogBossPickHotDog();
        }
    }

    #endregion

}
