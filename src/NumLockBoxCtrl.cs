/*
 * Runs a numeric keypad lock: Init hooks a click handler onto each Grid button, digit buttons
 * append to the Text display, "RE" clears it and "Sure" checks it against FinalNums. A match calls
 * OnCorrect; otherwise useSampleWrong clears the display with an error sound, or OnWrong is
 * called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DxLevelEditor;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class NumLockBoxCtrl : MonoBehaviour
{
    public int maxNum = 4;

    Transform btnsRoot;
    Text mText;

    public UnityAction OnCorrect;
    public bool useSampleWrong;
    public UnityAction OnWrong;
    public string FinalNums;

    public bool canClick = true;

    public void Init()
    {
        btnsRoot = transform.Find("Grid");
        mText = transform.Find("Text").GetComponent<Text>();
        mText.text = string.Empty;

        for (int i = 0; i < btnsRoot.childCount; i++)
        {
            var nBtn = btnsRoot.GetChild(i);
            var nBtnGo = nBtn.transform.Find("Image").gameObject;
            UIEventListener.Get(nBtnGo).onClick += OnNumBtnClick;
        }
        canClick = true;
    }

    public void CleanText()
    {
        mText.text = string.Empty;
    }

    void OnNumBtnClick(GameObject btn)
    {
        if (!canClick)
        {
            return;
        }
        // The button's type is the name of the Grid child that holds the clicked Image, so any
        // name other than "RE" or "Sure" is appended as digits.
        var typeStr = btn.transform.parent.name;

        if (typeStr == "RE")//重置数据
        {
            mText.text = string.Empty;
        }
        else if (typeStr == "Sure")//确认
        {
            // If the text matches but OnCorrect is null, control falls through to the wrong-answer
            // branches below.
            if (mText.text == FinalNums && OnCorrect != null)
            {
                OnCorrect();
            }
            else if (useSampleWrong)
            {
                mText.text = string.Empty;
                AudioManager.Ins.PlaySound(AudioName.errorWarning);//error
            }
            else if (OnWrong != null)
            {
                OnWrong();
            }
        }
        else
        {
            AudioManager.Ins.PlaySound(AudioName.enterPassword);//pwd
            // With FinalNums "1234", a fifth press is not appended, though the password sound
            // still plays.
            if (mText.text.Length < FinalNums.Length)
            {
                mText.text += typeStr;
            }
        }
    }


    void Start()
    {
    }
}
