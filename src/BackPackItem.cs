/*
 * Holds one clickable item's start position, its current and target pack index, and whether it is
 * packed.
 */
using UnityEngine;

public class BackPackItem : MonoBehaviour
{
    public Vector2 oldPos;
    public int nowIndex = -1;
    public int shouldBeIndex;
    public bool inPack;
    public RectTransform rectTrans;

    public void Init() {
        rectTrans = transform.GetComponent<RectTransform>();
        oldPos = rectTrans.anchoredPosition;
    }

}
