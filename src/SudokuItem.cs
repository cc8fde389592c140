/*
 * Holds one grid cell: its kind, its answer taken from the starting text, the player's entry and
 * its position. Init must run before UpdateUI, since it finds the text and selection objects;
 * UpdateUI leaves stone cells untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SudokuItem : MonoBehaviour
{
    public SudokuGameCtrl.ItemType type;
    public string finalValue;
    public string nowValue = string.Empty;

    public int x;//x表示横向第几个位置，从左往右
    public int y;//y表示纵向第几个位置，从上往下

    public bool selected;
    public GameObject mSelectObj;
    public Text text;

    public RectTransform rectTrans;

    public void Init()
    {
        text = transform.Find("Text").GetComponent<Text>();
        // The starting text becomes the answer, so an empty cell's text in the scene holds its
        // solution until UpdateUI shows nowValue instead.
        finalValue = text.text;
        if (type == SudokuGameCtrl.ItemType.Empty)
        {
            nowValue = string.Empty;
        }
        mSelectObj = transform.Find("Image").gameObject;
        rectTrans = transform.GetComponent<RectTransform>();

        //颜色点
        /*
        棕色：178 108 52
        蓝色：93 173 163
         */
        if (type == SudokuGameCtrl.ItemType.Stone)
        {
            text.color = new Color(178f / 255, 108f / 255, 52f / 255);
        }
        else
        {
            text.color = new Color(93f / 255, 173f / 255, 163f / 255);
        }
    }

    public void UpdateUI()
    {
        if (type == SudokuGameCtrl.ItemType.Stone)
            return;

        mSelectObj.SetActive(selected);
        text.text = nowValue;
    }
}
