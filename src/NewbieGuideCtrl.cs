/*
 * Runs the first newbie-guide steps. When mission 0 loads, it opens the guide panel, turns off
 * scene touch and frames the main camera. Clicks on the kid and the hat are ignored until
 * kidCanClick or hatCanClick is set from elsewhere. Both handlers hide the panel's guide finger,
 * so they rely on OnMissionLoaded having set mPanel. A hat click plays the hat's drop, then lets
 * the kid walk to it and, on arrival, puts the hat skin on the kid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.UI;

public class NewbieGuideCtrl : MSingleton<NewbieGuideCtrl>
{
    NewbieGuidePanel mPanel;
    public AISpineControl kid;
    public bool kidCanClick = false;
    public bool hatCanClick = false;
    public Animator hatAnimator;

    GraphicRaycaster[] raycasters;

    int cameraSize = 312;
    Vector3 cameraPos = new Vector3(-1360, 1000, 0);

    List<string> languages = new List<string>();

    void Awake()
    {
        UIEventListener.Get(kid.gameObject).onClick += OnKidClick;
        // The clickable hat is the "hongmao" child of the hat animator's object, reached through
        // the singleton instance.
        Transform hat = MSingleton<NewbieGuideCtrl>.Ins.hatAnimator.transform.Find("hongmao");
        UIEventListener.Get(hat.gameObject).onClick += OnHatClick;
        raycasters = transform.GetComponentsInChildren<GraphicRaycaster>();

        EventDispatcher.Add<int>(Events.GameEvent.MissionLoaded, OnMissionLoaded);
    }
    void OnDestroy()
    {
        EventDispatcher.Remove<int>(Events.GameEvent.MissionLoaded, OnMissionLoaded);
    }

    void OnMissionLoaded(int missionID)
    {
        // Only mission 0 starts the guide; other missions are ignored.
        if (missionID == 0)
        {
            mPanel =(NewbieGuidePanel)MSingleton<UIManager>.Ins.Open(PanelName.NewbieGuidePanel,new object[] {  });
            MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(false);

            Camera camera = MSingleton<GameMainManager>.Ins.mSceneMainCamera;
            camera.orthographicSize = cameraSize;
            camera.transform.position = cameraPos;
        }
    }

    public void SetSceneCanClick(bool can)
    {
        foreach (GraphicRaycaster r in raycasters)
        {
            r.enabled = can;
        }
    }

    void OnKidClick(GameObject kidObj)
    {
        if (!kidCanClick)
        {
            return;
        }
        // The listener is removed so the kid's talk can start only once.
        UIEventListener.Remove(kidObj);
        kidCanClick = false;
        StartCoroutine(StartKidTalk());
    }

    IEnumerator StartKidTalk()
    {
        mPanel.HideGuideFinger();
        yield return new WaitForSeconds(2);
        MSingleton<UIStoryManager>.Ins.AddOutPut(4, true);
    }


    void OnHatClick(GameObject hatObj)
    {
        if (!hatCanClick)
        {
            return;
        }
        if (hatAnimator == null)
        {
            return;
        }
        // Moving the hat under bMostTop keeps it drawn above the scene during its animation.
        hatAnimator.transform.SetParent(MSingleton<ScenesManager>.Ins.bMostTop.transform);
        StartCoroutine(StartHatAnim());
    }

    IEnumerator StartHatAnim()
    {
        AnimatorStateInfo info = hatAnimator.GetCurrentAnimatorStateInfo(0);
        // The drop starts only from the idle state, and only then is further hat clicking
        // disabled.
        if (info.IsName("xiaohongmao_idleA"))
        {
            hatAnimator.SetBool("down", true);
            hatCanClick = false;
            mPanel.HideGuideFinger();
        }
        // The kid is released after 8.1 s even when the drop did not start.
        yield return new WaitForSeconds(8.1f);
        AIPathControl pathctrl = kid.GetComponent<AIPathControl>();
        pathctrl.canMove = true;
        pathctrl.OnTargetReachedAction += OnMovedToHat;
        MSingleton<StoryManager>.Ins.UpdateTask(1, 6);
    }

    void OnMovedToHat(GameObject go)
    {
        // Unsubscribes at once so later target arrivals do not hide the hat or change the skin
        // again.
        kid.GetComponent<AIPathControl>().OnTargetReachedAction -= OnMovedToHat;
        hatAnimator.gameObject.SetActive(false);
        SlotRegionPair hatSkin = new SlotRegionPair();
        hatSkin.slot = "head_hair";
        hatSkin.region = "head_hair_017";
        kid.ChangeSkin(hatSkin);
    }
}
