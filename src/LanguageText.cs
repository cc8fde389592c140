/*
 * Localises a UI Text by fetching its string from LanguageManger by id or key. It refreshes the
 * string when the language-change handler inherited from LanguageFont fires.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class LanguageText : LanguageFont
{
  public DicType mType;

  private int id;
  private string key;

  protected override void Awake()
  {
    base.Awake();

    // For UI tables, the text typed into the component is used as the key. If that key finds
    // nothing, the key is dropped and the text is blanked.
    if (mType == DicType.UILanData && mText.text != string.Empty)
    {
      key = mText.text;

      var word = mMgr.GetUIText(key);
      if (word == string.Empty)
        key = string.Empty;

      mText.text = word;
    }
  }

  protected override void OnLanguagChanged(LanguageType lanType)
  {
    base.OnLanguagChanged(lanType);

    if (id == 0 && key == string.Empty)
      return;
    
    // An id set through SetId takes priority over a key.
    if (id != 0)
      RefershTextById();
    else if (key != string.Empty && mType == DicType.UILanData)
      RefershTextByKey();
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
  }

  public void SetId(int value)
  {
    if (value <= 0)
      return;
    id = value;
    RefershTextById();
  }

  public void SetKey(string key)
  {
    if (key == string.Empty)
      return;

    this.key = key;
    RefershTextByKey();
  }


  void RefershTextById()
  {
    if (mType == DicType.UILanData)
      mText.text = mMgr.GetUIText(id);
    else
      mText.text = mMgr.GetText(id);
       
  }
  
  void RefershTextByKey()
  {
    mText.text = mMgr.GetUIText(key);
  }
}
