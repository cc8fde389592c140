/*
 * A scroll list item that carries a record, together with the record's data fields and a Clone
 * method that copies them from another item.
 */
using MarchingBytes;
using UIextension;
using UnityEngine;
using UnityEngine.UI;

public class RecordItem : ScrollItem
{
    public RecordItemToJson info;
}

public class RecordItemToJson
{
    public int index;
    public int charactID;
    public int languageID;
    public string time;
    public bool taged;
    public bool isSelected;
    /// <summary>
    /// Records start out flagged as new, and RecordPanel clears the flag when the row is clicked.
    /// </summary>
    public bool isNew = true;
    /// <summary>
    /// Clone reads every field through item.info, so that field must be set.
    /// </summary>
    public void Clone(RecordItem item)
    {
        index = item.info.index;
        charactID = item.info.charactID;
        languageID = item.info.languageID;
        time = item.info.time;
        taged = item.info.taged;
        isSelected = item.info.isSelected;
        isNew = item.info.isNew;
    }
}
