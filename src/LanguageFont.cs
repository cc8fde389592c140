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
        ApplyFont();
        EventDispatcher.Add<LanguageType>(Events.UIEvent.ChangedLanguade, OnLanguagChanged);
    }

    protected virtual void OnLanguagChanged(LanguageType lanType)
    {
        ApplyFont();
    }

    protected virtual void OnDestroy()
    {
        EventDispatcher.Remove<LanguageType>(Events.UIEvent.ChangedLanguade, OnLanguagChanged);
    }

    /// <summary>
    /// A missing font (none loaded yet) leaves the Text's own font.
    /// </summary>
    private void ApplyFont()
    {
        if (mText != null && mMgr != null && mMgr.nowFont != null)
            mText.font = mMgr.nowFont;
    }
}
