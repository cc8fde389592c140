/*
 * Toggles a window on click, either by swapping its Open and Close children or by showing and
 * hiding a Window child, with boxOn or boxOff sounds. It also moves certain AIs between scene
 * layers. RedWindowStory opens only once, through a click or RecordAntennaOver, and moves AI 53
 * under pCenter. WatchRedWindow moves AI 48 under pCenter when opening and under pBottom when
 * closing.
 */
using UnityEngine;

public class BaseWindowControl : MonoBehaviour
{
    private Transform open;
    private Transform close;
    private Transform window;
    private bool startStory;

    private void Awake()
    {
        open = transform.Find("Open");
        close = transform.Find("Close");
        window = transform.Find("Window");
        // The window starts closed. Close is assumed to exist whenever Open does.
        if (open != null)
        {
            close.gameObject.SetActive(true);
            open.gameObject.SetActive(false);
        }

        UIEventListener.Get(gameObject).onClick = (GameObject a) => { OnClick(); };
    }

    /// <summary>
    /// 红房录像结束
    /// </summary>
    public void RecordAntennaOver()
    {
        // Has the same effect as the first RedWindowStory click but plays no sound; after it,
        // clicks on that window do nothing.
        startStory = true;
        open.gameObject.SetActive(true);
        close.gameObject.SetActive(false);
        MSingleton<ScenesManager>.Ins.aiDic[53].transform
            .SetParent(MSingleton<ScenesManager>.Ins.pCenter.transform);
    }

    public virtual void OnClick()
    {
        if (gameObject.name.Equals("RedWindowStory"))
        {
            if (startStory)
            {
                return;
            }

            startStory = true;
            open.gameObject.SetActive(true);
            close.gameObject.SetActive(false);
            MSingleton<ScenesManager>.Ins.aiDic[53].transform
                .SetParent(MSingleton<ScenesManager>.Ins.pCenter.transform);
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
            return;
        }

        // An object with both a Window child and an Open child has both toggled by one click.
        if (window != null)
        {
            if (!window.gameObject.activeInHierarchy)
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);
            } else
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
            }

            window.gameObject.SetActive(!window.gameObject.activeInHierarchy);
        }

        if (open == null)
        {
            return;
        }

        // Open being active decides the direction; Close is always set to its opposite.
        if (open.gameObject.activeSelf)
        {
            if (gameObject.name.Equals("WatchRedWindow"))
            {
                MSingleton<ScenesManager>.Ins.aiDic[48].transform
                    .SetParent(MSingleton<ScenesManager>.Ins.pBottom.transform);
            }
            open.gameObject.SetActive(false);
            close.gameObject.SetActive(true);
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);
        }
        else
        {
            if (gameObject.name.Equals("WatchRedWindow"))
            {
                MSingleton<ScenesManager>.Ins.aiDic[48].transform
                    .SetParent(MSingleton<ScenesManager>.Ins.pCenter.transform);
            }
            open.gameObject.SetActive(true);
            close.gameObject.SetActive(false);
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
        }
    }
}
