using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the story dialog (UIStoryPanel) for a story output: the UIStoryData rows whose need is
/// that output. Each output has one list, made once and returned again, so the panel can tell a
/// repeat. A dialog is never opened straight away: it waits in a queue and opens on a later frame
/// once no story dialog is open, because UIStoryPanel.Close asks for the next output before it
/// has finished closing.
/// </summary>
public class UIStoryManager : MSingleton<UIStoryManager>
{
    private readonly Dictionary<int, List<UIStoryData.Param>> outPutDic = new Dictionary<int, List<UIStoryData.Param>>();
    private readonly List<(List<UIStoryData.Param> rows, bool useTween)> waiting = new List<(List<UIStoryData.Param> rows, bool useTween)>();
    /// <summary>The list last opened; a request for it while it is still shown is dropped.</summary>
    private List<UIStoryData.Param> showing;

    /// <summary>
    /// The rows of the output (possibly none); a non-empty list is queued for the dialog unless
    /// it is already queued or shown.
    /// </summary>
    public List<UIStoryData.Param> AddOutPut(int output, bool useTween = false)
    {
        List<UIStoryData.Param> rows;
        if (!outPutDic.TryGetValue(output, out rows))
        {
            rows = MSingleton<MissionManager>.Ins.mUIStoryData.param.FindAll(p => p.need == output);
            outPutDic.Add(output, rows);
        }
        if (rows.Count == 0 || waiting.Exists(w => w.rows == rows))
            return rows;
        if (rows == showing && MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel))
            return rows;
        waiting.Add((rows, useTween));
        return rows;
    }

    void Update()
    {
        if (waiting.Count == 0 || MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel))
            return;
        showing = waiting[0].rows;
        bool useTween = waiting[0].useTween;
        waiting.RemoveAt(0);
        MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, showing, useTween);
    }

    /// <summary>Drops the lists and the queue of the mission being left.</summary>
    public void ClearData()
    {
        outPutDic.Clear();
        waiting.Clear();
        showing = null;
    }
}
