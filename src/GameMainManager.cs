/*
 * Boots the game from one persistent object. Awake sets global runtime options, finds the UI
 * camera, the scene camera and the UI root by object name, then initialises the manager singletons
 * in a fixed order. Start opens the main panel, and FixedUpdate drives the shared timer.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class GameMainManager : MSingleton<GameMainManager>
{
  public Camera mUICamera;
  public Camera mSceneMainCamera;

  public ProCamera2D proCamera2;
  public ProCamera2DPanAndZoom proCamera2DPanAnd;

  public Transform allUIRoot;

  void Awake()
  {
    Debug.unityLogger.logEnabled = false;
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    Application.targetFrameRate = 30;
   
    DontDestroyOnLoad(this.gameObject);
    mUICamera = GameObject.Find("UICamera").GetComponent<Camera>();
    mSceneMainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
    proCamera2 = mSceneMainCamera.GetComponent<ProCamera2D>();
    proCamera2DPanAnd = mSceneMainCamera.GetComponent<ProCamera2DPanAndZoom>();

    allUIRoot = GameObject.Find("UIRoot").transform;
    DontDestroyOnLoad(allUIRoot);
    MangerInit();
  }
  void MangerInit()
  {
    // ResourceManager is initialised before the managers whose Init loads assets through it.
    MSingleton<PlayerDataManager>.Ins.Init();
    MSingleton<ResourceManager>.Ins.Init();
    MSingleton<AudioManager>.Ins.Init();
    MSingleton<SceneMgr>.Ins.Init();
    MSingleton<UIManager>.Ins.Init();
    MSingleton<MissionManager>.Ins.Init();
    MSingleton<LanguageManger>.Ins.Init();
    MSingleton<TaskDataManaer>.Ins.Init();
  }

  void Start()
  {
    MSingleton<UIManager>.Ins.Open(PanelName.MainPanel, PanelRootLv.Bottom);
  }

  void FixedUpdate()
  {
    // Ticked on the fixed timestep, so timers follow physics rate, not the 30 fps render rate.
    TimerDispatcher.Tick();
  }

  public void OpenOrCloseTouch(bool state)
  {
    if (proCamera2DPanAnd == null)
      return;
    proCamera2DPanAnd.enabled = state;
    proCamera2.enabled = state;
  }

}
