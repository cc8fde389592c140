/*
 * Stores one flag's group, current slot and colour, and fills rectTrans in Awake when unset.
 */
using UnityEngine;
using DG.Tweening;

public class SceneFlagGameItem : MonoBehaviour
{
    public int group;
    public int nowIndex;

    public SceneFlagGameCtrl.FlagColor color;

    public RectTransform rectTrans;

    public void Awake()
    {
        if (rectTrans == null)
            rectTrans = GetComponent<RectTransform>();
    }
}
