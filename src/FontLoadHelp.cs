using UnityEngine;

/// <summary>
/// Carries a font in a prefab (the "EnglishFont" asset) so LanguageManger can load it.
/// </summary>
public class FontLoadHelp : MonoBehaviour
{
    public Font font;
}
