/*
 * Holds one grid cell's type, row/column index and selection flag, and shows its marker image when
 * selected.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class OneStrokeGameItem : MonoBehaviour
{
    public OneStrokeGameCtrl.ItemType type;
    public Vector2 posIndex;
    public bool selected;

    public GameObject mSelectObj;
    public Image mSelectObjImage;
    public RectTransform rectTrans;
    public void Init()
    {
        mSelectObj = transform.Find("Image").gameObject;
        mSelectObjImage = mSelectObj.GetComponent<Image>();
        rectTrans = transform.GetComponent<RectTransform>();
    }

    public void UpdateUI()
    {
        // The Start marker is never toggled here and stays as set in the scene.
        if (type!=OneStrokeGameCtrl.ItemType.Start)
        {
            mSelectObj.SetActive(selected);
        }
    }
}
