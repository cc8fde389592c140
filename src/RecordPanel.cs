/*
 * Shows the saved records in a scroll view and, for a clicked record, an info part with its text,
 * its time and a preview copy of the scene character. OnCreat binds the scroll view to
 * TaskDataManaer.Ins.records and registers UpdateItemUI as its per-row callback. Rows are
 * therefore redrawn from each record's info flags whenever UpdateData runs. A row click goes
 * through OnRecordItemClick, which keeps only one record selected and stores it in nowSelected,
 * and the tag toggle then writes to that record. Open turns scene touch off and Close turns it
 * back on.
 */
using MarchingBytes;
using System.Collections.Generic;
using UIextension;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RecordPanel : BaseUIPanel
{
    private GameObject m_btnMask;
    private GameObject m_btnPartClose;
    private Image m_imgIcon;
    private Text m_textDelet;
    private Text m_textInfo;
    private Text m_textNone;
    private Text m_textTag;
    private Text m_textTime;
    private Toggle m_toggleTag;

    private Animator mAnimator;
    private GameObject icon_up;
    private GameObject icon_down;
    private GameObject part_Info;
    private Transform charactRoot;
    /// <summary>
    /// normal and taged are the row background sprites, and UpdateItemUI picks one by the record's
    /// taged flag.
    /// </summary>
    public Sprite normal;
    public Sprite taged;

    private ScrollView mScrollView;
    /// <summary>
    /// Stays null until UpdateRecords runs, which is why OnScroll checks it. After that it is the
    /// same list object as TaskDataManaer.Ins.records, and OnRecordItemClick indexes into it.
    /// </summary>
    private List<RecordItem> records;

    /// <summary>
    /// Set by a row click and not cleared by the close button, so OnTag always acts on the last
    /// clicked record.
    /// </summary>
    private RecordItem nowSelected;
    private int nowMission = -1;

    public override void OnCreat()
    {
        base.OnCreat();
        m_btnMask = GetGameObject("BtnMask");
        m_btnPartClose = GetGameObject("Part_info/BtnPartClose");
        m_imgIcon = GetComponent<Image>("ScrollItem/ImageIcon");
        m_textDelet = GetComponent<Text>("Part_info/ToggleTag/Background/Checkmark/TextDelet");
        m_textInfo = GetComponent<Text>("Part_info/BG/TextInfo");
        m_textNone = GetComponent<Text>("BG/TextNone");
        m_textTag = GetComponent<Text>("Part_info/ToggleTag/Background/TextTag");
        // The tag label starts hidden, and OnTag shows it only while the toggle is off.
        m_textTag.gameObject.SetActive(false);
        m_textTime = GetComponent<Text>("Part_info/BG/TextTime");
        m_toggleTag = GetComponent<Toggle>("Part_info/ToggleTag");

        mAnimator = transform.GetComponent<Animator>();
        icon_up = GetGameObject("Up");
        icon_down = GetGameObject("Down");
        part_Info = GetGameObject("Part_info");
        // The info part stays hidden until a row is clicked.
        part_Info.SetActive(false);
        charactRoot = part_Info.transform.Find("CharactRoot");

        mScrollView = GetComponent<ScrollView>("BG/ScrollView");
        mScrollView.SetUpdateFuncCS(UpdateItemUI);
        mScrollView.Init(TaskDataManaer.Ins.records);

        mScrollView.verticalScrollbar.onValueChanged.AddListener(OnScroll);

        UIEventListener.Get(m_btnMask).onClick += OnEventListener;
        UIEventListener.Get(m_btnPartClose).onClick += OnEventListener;
        m_toggleTag.onValueChanged.AddListener(OnTag);

        EventDispatcher.Add(Events.UIEvent.UpdateRecords, UpdateRecords);
    }

    void OnDestroy()
    {
        UIEventListener.Get(m_btnMask).onClick -= OnEventListener;
        UIEventListener.Get(m_btnPartClose).onClick -= OnEventListener;
        EventDispatcher.Remove(Events.UIEvent.UpdateRecords, UpdateRecords);
    }

    /// <summary>
    /// Runs when the tag toggle's value changes, including when a row click or UpdateItemUI sets
    /// isOn to a different value, and it needs nowSelected to be set. With tag true the delete
    /// label shows and the tag label hides; the rows are then redrawn so the tagged sprite and
    /// colour apply.
    /// </summary>
    private void OnTag(bool tag)
    {
        m_textTag.gameObject.SetActive(!tag);
        m_textDelet.gameObject.SetActive(tag);
        nowSelected.info.taged = tag;
        mScrollView.UpdateData(TaskDataManaer.Ins.records);
    }
    private void OnScroll(float value)
    {
        // The up and down indicators change only when there are more than 10 records; with fewer,
        // they keep their last state.
        if (records != null && records.Count > 10)
        {
            // Example: value 0 shows only the up icon, 0.5 shows both icons, and 1 shows only the
            // down icon.
            if (value == 0)
            {
                icon_up.SetActive(true);
                icon_down.SetActive(false);
            }
            else if (value > 0 && value< 1)
            {
                icon_up.SetActive(true);
                icon_down.SetActive(true);
            }
            else
            {
                icon_up.SetActive(false);
                icon_down.SetActive(true);
            }
        }
    }
    public override void Open()
    {
        base.Open();
       
        // nowMission stays -1, so every open reloads the list, mission 0 included; that reload is
        // how records added after the first open show.
        if(nowMission!= MissionManager.Ins.NowMissionID)
        {
            UpdateRecords();
        }
        ScenesManager.Ins.OpenOrCloseTouch(false);
        // After the first open, this panel no longer receives UpdateRecords events, so the reload
        // check above is what keeps the list current.
        EventDispatcher.Remove(Events.UIEvent.UpdateRecords, UpdateRecords);
        mAnimator.Play("open");
    }

    protected override void Release()
    {
        base.Release();
    }

    public override void Close()
    {
        base.Close();
        // The preview is kept as the single child of charactRoot, so destroying the first child
        // removes it.
        if (charactRoot.childCount > 0)
        {
            Destroy(charactRoot.GetChild(0).gameObject);
        }
        ScenesManager.Ins.OpenOrCloseTouch(true);
        EventDispatcher.Trigger(Events.UIEvent.CheckRecordsTip);
    }
    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnMask)
        {
            // The mask first runs the close-button branch, so the info part hides and the
            // selection clears before the panel itself closes.
            OnEventListener(m_btnPartClose);
            UIManager.Ins.Close(PanelName.RecordPanel,false);
        }
        else if(obj == m_btnPartClose)
        {
            part_Info.SetActive(false);
            if(nowSelected!=null)
            {
                // Only the selection flag is cleared; nowSelected still refers to the record.
                nowSelected.info.isSelected = false;
                mScrollView.UpdateData(TaskDataManaer.Ins.records);
            }
        }
    }

    private void UpdateRecords()
    {
        // records is the manager's list object itself, so the flag changes made in this panel are
        // seen through TaskDataManaer.Ins.records as well.
        records = TaskDataManaer.Ins.records;
        mScrollView.UpdateData(records);
        if(records.Count>0)
        {
            m_textNone.gameObject.SetActive(false);
        }
        else
        {
            m_textNone.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 更新记录的UI
    /// </summary>
    private void UpdateItemUI(ScrollItem item, object data)
    {
        item.gameObject.SetActive(true);
        RecordItem rItem = (RecordItem)data;
        Text rowText = item.transform.Find("click/Text").GetComponent<Text>();
        rowText.text = LanguageManger.Ins.GetText(rItem.info.languageID);

        // The row object is renamed to the record index, and the click handler reads that name
        // back from the button's parent. The index must therefore match the record's position in
        // records.
        item.gameObject.name = rItem.info.index.ToString();
        Button btn = item.transform.Find("click").GetComponent<Button>();
        // Clearing the listeners first keeps exactly one click handler on the button when the same
        // row object is updated again.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener( () => { OnRecordItemClick(btn.transform.parent.name); });
        Image imgBg = item.transform.Find("click/image").GetComponent<Image>();
        Image imgIcon = item.transform.Find("ImageIcon").GetComponent<Image>();
        Image imgNew = item.transform.Find("ImageNew").GetComponent<Image>();
        Image imgSelect = item.transform.Find("ImageSelect").GetComponent<Image>();
        imgSelect.gameObject.SetActive(rItem.info.isSelected);
        imgNew.gameObject.SetActive(rItem.info.isNew);
        if (rItem.info.isSelected)
        {
            m_toggleTag.isOn = rItem.info.taged;
        }
        // Untagged rows get the normal sprite, no icon and a blue text colour (66, 80, 210 out of
        // 255). Tagged rows get the taged sprite, the icon and a reddish colour (161, 49, 11).
        if (!rItem.info.taged)
        {
            imgBg.sprite = normal;
            imgIcon.gameObject.SetActive(false);
            rowText.color = new Color(66f / 255f, 80f / 255f, 210f / 255f);
        }
        else
        {
            imgBg.sprite = taged;
             imgIcon.gameObject.SetActive(true);
            rowText.color = new Color(161f/ 255, 49f/ 255, 11f/ 255);
        }
    }

    private void OnRecordItemClick(string index)
    {
        AudioManager.Ins.PlaySound(AudioName.click);
        // The name parsed here was written by UpdateItemUI as the record index.
        int recordIndex = int.Parse(index);
        RecordItem rItem = records[recordIndex];
        rItem.info.isNew = false;
        rItem.info.isSelected = true;
        nowSelected = rItem;
        //只允许一个选中读取
        foreach (RecordItem item in records)
        {
            if (item.info.isSelected&&item.info.index!=nowSelected.info.index)
            {
                item.info.isSelected = false;
            }
        }
        // Setting isOn can call OnTag, which already sees the new nowSelected.
        m_toggleTag.isOn = rItem.info.taged;
        mScrollView.UpdateData(records);
        // The scene character for this record is looked up by charactID and serves as the source
        // for the preview copy.
        GameObject charact = ScenesManager.Ins.aiDic[rItem.info.charactID];
        AISpineControl spCtrl = charact.GetComponent<AISpineControl>();
        m_textInfo.text = LanguageManger.Ins.GetText(rItem.info.languageID);
        part_Info.SetActive(true);
        bool canCreatCharact = true;
        if (charactRoot.childCount > 0)
        {
            Transform last = charactRoot.GetChild(0);
            if (last.name == rItem.info.charactID.ToString())//如果是同一角色
            {
                canCreatCharact = false;
            }
        }
        // A new preview is built only when the character differs from the one already shown;
        // clicking another record of the same character keeps the existing preview.
        if (canCreatCharact)
        {
            if (charactRoot.childCount > 0)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old child still
                // exists while the new one is added.
                Destroy(charactRoot.GetChild(0).gameObject);
            }
            // Only the skeleton object is copied. A new AISpineControl then gets the source's
            // attachments, atlas, id and current skin, and randomed is set to true, before Init
            // runs.
            GameObject spObj =  GameObject.Instantiate(spCtrl.mSpineSkeleton.gameObject, charactRoot) ;
            AISpineControl newCtrl = spObj.AddComponent<AISpineControl>();
            newCtrl.attachments = spCtrl.attachments;
            newCtrl.atlasAsset = spCtrl.atlasAsset;
            newCtrl.id = spCtrl.id;
            newCtrl.randomed = true;
            newCtrl.nowSkinName = spCtrl.nowSkinName;
            newCtrl.Init();
            newCtrl.mSpineSkeleton.Skeleton.SetSkin(spCtrl.nowSkinName);
            spObj.name = rItem.info.charactID.ToString();
            RectTransform rect = spObj.GetComponent<RectTransform>();
            rect.anchoredPosition = Vector2.zero;
            Vector3 scaleVec = newCtrl.mSpineSkeleton.transform.localScale;
            // Forcing the x scale positive makes the preview face one way even when the scene
            // character is flipped. Example: a scale of (-1, 1, 1) becomes (1, 1, 1).
            scaleVec.x = Mathf.Abs(scaleVec.x);
            newCtrl.mSpineSkeleton.transform.localScale = scaleVec;
            // Loops the idle animation on track 0.
            newCtrl.mSpineSkeleton.AnimationState.SetAnimation(0, "idle", true);
        }
        long timeStamp;
        // If the time string is not a number, the time text keeps whatever the previous record
        // showed.
        if (long.TryParse(rItem.info.time, out timeStamp))
        {
            m_textTime.text = TimeUtil.GetTimeFormat(timeStamp, "{1:D2}/{2:D2} {3}:{4}");
        }
    }
}
