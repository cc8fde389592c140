/*
 * Drives a clickable manhole cover in two ways. The object named XiaShuiDaoTurtle plays Animator
 * states: with a ManholeCoverMan83 child it only opens and lifts the man out one second later via
 * MoveMan; without that child it toggles, and Reset clears a 1.5s click lock. A Turtle child under
 * the cover disables both its clicks and its idle replay in OnEnable. Any other object moves the
 * cover's RectTransform to coverMovePos or hides it, and back again. Opening XiaShuiDaoMouse can
 * start a cat-versus-mouse encounter. isOpen is public and is also set by StoryOpen and
 * StoryClose.
 */
using UnityEngine;

public class BaseManholeCoverControl : MonoBehaviour
{
    /// <summary>
    /// Anchored offset used when opening; (0,0) means hide the cover instead of moving it.
    /// </summary>
    public Vector2 coverMovePos = new Vector2(-10, 2);
    public bool isTurtleFinish;
    /// <summary>
    /// Shared by the click paths and the story methods; for XiaShuiDaoTurtle it also picks which
    /// idle state OnEnable replays.
    /// </summary>
    public bool isOpen;

    private GameObject manholeCover;
    private Animator manholeCoverAnim;
    private RectTransform coverRect;
    private Transform man;
    /// <summary>
    /// Click lock for the XiaShuiDaoTurtle toggle path, released by Reset 1.5s later.
    /// </summary>
    private bool isPlay;

    private void Awake()
    {
        manholeCover = transform.Find("ManholeCover").gameObject;
        manholeCoverAnim = manholeCover.GetComponent<Animator>();
        if (manholeCover != null)
        {
            coverRect = manholeCover.GetComponent<RectTransform>();
        }

        UIEventListener.Get(gameObject).onClick = (GameObject a) => { OnClick(); };
    }

    /// <summary>
    /// Each time the object is enabled, XiaShuiDaoTurtle replays the idle state that matches
    /// isOpen, unless a Turtle child sits under the cover.
    /// </summary>
    private void OnEnable()
    {
        Transform turtle = transform.Find("ManholeCover/jinggai/Turtle");
        if (turtle != null)
        {
            return;
        }

        if (gameObject.name.Equals("XiaShuiDaoTurtle"))
        {
            if (isOpen)
            {
                if (manholeCoverAnim != null)
                {
                    manholeCoverAnim.Play("ManholeCover_open_idle");
                }
            }
            else
            {
                if (manholeCoverAnim != null)
                {
                    manholeCoverAnim.Play("ManholeCoverIdle");
                }
            }
        }
    }

    public virtual void OnClick()
    {
        if (gameObject.name.Equals("XiaShuiDaoTurtle"))
        {
            Transform turtle = transform.Find("ManholeCover/jinggai/Turtle");
            if (turtle != null)
            {
                return;
            }

            // With the ManholeCoverMan83 child present, a click can only open; a closed cover
            // opens, sets isOpen, and schedules MoveMan after 1s.
            man = transform.Find("ManholeCoverMan83");
            if (man != null)
            {
                if (!isOpen)
                {
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.manholeCover);
                    if (manholeCoverAnim != null)
                    {
                        manholeCoverAnim.Play("ManholeCover_open");
                    }

                    isOpen = true;
                    Invoke("MoveMan", 1f);
                }
            }
            else
            {
                // Without that child, each click flips the cover between open and closed, and
                // clicks within the next 1.5s are ignored.
                if (isPlay)
                {
                    return;
                }

                isPlay = true;

                if (!isOpen)
                {
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.manholeCover);
                    if (manholeCoverAnim != null)
                    {
                        manholeCoverAnim.Play("ManholeCover_open");
                    }

                    isOpen = true;
                }
                else
                {
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.manholeCover);
                    if (manholeCoverAnim != null)
                    {
                        manholeCoverAnim.Play("ManholeCover_close");
                    }

                    isOpen = false;
                }
                Invoke("Reset", 1.5f);
            }

            return;
        }

        if (manholeCover == null)
        {
            return;
        }

        MSingleton<AudioManager>.Ins.PlaySound(AudioName.manholeCover);
        if (isOpen)
        {
            // Closing puts the cover back at anchored (0,0) and reactivates it in case opening had
            // hidden it.
            coverRect.anchoredPosition = Vector2.zero;
            isOpen = false;
            if (!manholeCover.activeSelf)
            {
                manholeCover.SetActive(true);
            }
        }
        else
        {
            if (coverMovePos == Vector2.zero)
            {
                manholeCover.SetActive(false);
            } else
            {
                coverRect.anchoredPosition = coverMovePos;
            }

            isOpen = true;
        }

        // Each opening of XiaShuiDaoMouse checks these in order: task 6 finished, or
        // CatVsMouseTigger's isStart already set, stops it. Otherwise it sets isStart and spawns
        // one FightMouse under pCenter, so further openings spawn nothing while isStart stays
        // true.
        if (isOpen && gameObject.name.Equals("XiaShuiDaoMouse"))
        {
            CatVSMouseControl catVsMouse = MSingleton<ScenesManager>.Ins.bBottom.transform.Find("Tiggers/CatVsMouseTigger")
                .GetComponent<CatVSMouseControl>();
            //说明结束了
            if (MSingleton<StoryManager>.Ins.finishTaskDic.ContainsKey(6))
            {
                return;
            }

            //说明触发了
            if (catVsMouse.isStart)
            {
                return;
            }

            catVsMouse.isStart = true;
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.mouseVoice);
            GameObject fightMouse = MSingleton<ResourceManager>.Ins.LoadAndCreatGameObj(ResType.AI, "FightMouse");
            fightMouse.transform.SetParent(MSingleton<ScenesManager>.Ins.pCenter.transform);
            fightMouse.SetActive(true);
        }
    }

    /// <summary>
    /// Run by name through Invoke; the man's target is 50 units below this object, and moving the
    /// cover to first sibling makes UI draw it behind the other children.
    /// </summary>
    public void MoveMan()
    {
        if (man == null)
        {
            return;
        }

        man.GetComponent<ManholeCoverManControl>().MoveUp(transform.position - new Vector3(0, 50, 0));
        manholeCover.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// 重置人物位置
    /// </summary>
    public void SetMan()
    {
        // Snaps the man to the same spot MoveMan targets, with no animation; the ManholeCoverMan83
        // child must exist or this throws.
        man = transform.Find("ManholeCoverMan83");
        man.transform.position = transform.position - new Vector3(0, 50, 0);
        manholeCover.transform.SetAsFirstSibling();
    }

    public void StoryOpen()
    {
        // isOpen is set for any object, but the open idle state plays only for XiaShuiDaoTurtle;
        // neither story method moves coverRect.
        isOpen = true;
        if (gameObject.name.Equals("XiaShuiDaoTurtle"))
        {
            if (manholeCoverAnim != null)
            {
                manholeCoverAnim.Play("ManholeCover_open_idle");
            }
        }
    }

    public void StoryClose()
    {
        isOpen = false;
        if (manholeCoverAnim != null)
        {
            manholeCoverAnim.Play("ManholeCover_close");
        }
    }

    public void Reset()
    {
        // Run by name through Invoke 1.5s after a toggle click, releasing the click lock.
        isPlay = false;
    }
}
