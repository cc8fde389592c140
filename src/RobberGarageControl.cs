/*
 * Clicking the garage shows a story dialog chosen by the current step of task 2, but only when no
 * story panel is already open.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RobberGarageControl : MonoBehaviour
{
    private Transform door;

    private void Awake()
    {
        door = transform.Find("Door");
        UIEventListener.Get(gameObject).onClick += OnClick;
    }

    private void OnClick(GameObject obj)
    {
        if (MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel))
            return;
        int step = MSingleton<StoryManager>.Ins.GetCurTaskStep(2);
        // Below step 2014 it shows text 146 and advances nothing. At exactly 2014 it shows text
        // 199 and moves the task to 2015, after which clicks do nothing.
        if (step < 2014)
        {
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(146), false, true);
        }
        else if(step == 2014)
        {
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(199), false, true);
            MSingleton<StoryManager>.Ins.UpdateTask(2, 2015);
        }
    }
}
