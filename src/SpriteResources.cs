using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of sprites carried by a prefab (emoji for chat bubbles, task icons, story portraits).
/// </summary>
public class SpriteResources : MonoBehaviour
{
    public List<Sprite> phizList = new List<Sprite>();

    /// <summary>
    /// The sprite at index, or null when the index is outside the list.
    /// </summary>
    public Sprite GetPhizSprite(int index)
    {
        if (index < 0 || index >= phizList.Count)
            return null;
        return phizList[index];
    }
}
