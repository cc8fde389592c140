/*
 * Level result screen, opened with the score as its first argument. It shows the score, plays a
 * star animation for the score band and plays the pass sound. It also raises the best score and
 * the highest played mission in both the player data and PlayerPrefs. Scene touch is blocked while
 * it is open and restored on close. Cancel closes the panel and raises a cancel event; sure
 * returns to mission selection and quits the mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettlementPanel : BaseUIPanel
{
    private GameObject m_btnCancle;

    private GameObject m_btnSure;

    private Image m_imgStar1;

    private Image m_imgStar2;

    private Image m_imgStar3;

    private Text m_textMainName;

    private Text m_textValue;

    private Animator mAnim;

    public override void OnCreat()
    {
        base.OnCreat();
        m_btnCancle = GetGameObject("All/BottomBG/BtnGrid/BtnCancle");
        m_btnSure = GetGameObject("All/BottomBG/BtnGrid/BtnSure");
        m_textMainName = GetComponent<Text>("All/Main/TextMainName");
        m_textValue = GetComponent<Text>("All/Main/ValueStr/TextValue");
        mAnim = base.transform.GetComponent<Animator>();
        UIEventListener.Get(m_btnCancle).onClick += OnEventListener;
        UIEventListener.Get(m_btnSure).onClick += OnEventListener;
    }

    /// <summary>
    /// objs[0] must be a boxed int, because unboxing any other type throws. Score bands: 60 to 79
    /// plays A, 80 to 99 plays B, and 100 or more plays C. Below 60 no animation is played, e.g. a
    /// score of 85 plays B.
    /// </summary>
    public override void Open(params object[] objs)
    {
        base.Open(objs);
        int score = (int)objs[0];
        m_textValue.text = score + "/100";
        if (score >= 60 && score < 80)
        {
            mAnim.Play("A");
        }
        else if (score >= 80 && score < 100)
        {
            mAnim.Play("B");
        }
        else if (score >= 100)
        {
            mAnim.Play("C");
        }
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.levelPass);
        // The best score is only ever raised, e.g. a stored 70 and a new score of 65 leaves 70 in
        // place. The highest played mission below follows the same rule.
        if (score > MSingleton<PlayerDataManager>.Ins.maxGetInLv1)
        {
            MSingleton<PlayerDataManager>.Ins.maxGetInLv1 = score;
            PlayerPrefs.SetInt("Player_maxGetInOne", MSingleton<PlayerDataManager>.Ins.maxGetInLv1);
        }
        MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(false);
        if (MSingleton<MissionManager>.Ins.NowMissionID > MSingleton<PlayerDataManager>.Ins.playedLv)
        {
            MSingleton<PlayerDataManager>.Ins.playedLv = MSingleton<MissionManager>.Ins.NowMissionID;
            PlayerPrefs.SetInt("Player_maxPlayedLv", MSingleton<PlayerDataManager>.Ins.playedLv);
        }
    }

    protected override void Release()
    {
        base.Release();
    }

    public override void Close()
    {
        base.Close();
        MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(true);
    }

    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnCancle)
        {
            MSingleton<UIManager>.Ins.Close(PanelName.SettlementPanel);
            EventDispatcher.Trigger(Events.UIEvent.SettlementCancleClick);
        }
        else if (obj == m_btnSure)
        {
            // The story panel is closed only if it is open. Mission selection is opened before the
            // mission is quit.
            MSingleton<UIManager>.Ins.Close(PanelName.SettlementPanel);
            MSingleton<UIManager>.Ins.CloseIfOpen(PanelName.UIStoryPanel);
            MSingleton<UIManager>.Ins.Open(PanelName.MissionChoosePanel);
            MSingleton<MissionManager>.Ins.QuitMission();
        }
    }
}
