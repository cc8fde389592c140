using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a Text's font on the current language's font (LanguageManger.nowFont) and follows
/// language changes. Base of LanguageText, which also swaps the words.
/// </summary>
public class LanguageFont : MonoBehaviour
{
    protected Text mText;
    protected LanguageManger mMgr;

    protected virtual void Awake()
    {
        mText = GetComponent<Text>();
        mMgr = MSingleton<LanguageManger>.Ins;
        mText.font = mMgr.nowFont;
        EventDispatcher.Add<LanguageType>(Events.UIEvent.ChangedLanguade, OnLanguagChanged);
    }

    protected virtual void OnLanguagChanged(LanguageType lanType)
    {
        mText.font = mMgr.nowFont;
    }

    protected virtual void OnDestroy()
    {
        EventDispatcher.Remove<LanguageType>(Events.UIEvent.ChangedLanguade, OnLanguagChanged);
    }
}
