using UnityEngine;

/// <summary>
/// A two-state prop of the HV games (door leaf, chest lid, lamp). Show true means the "shown"
/// look: showObj active and hideObj inactive (a closed door's leaf, an open chest, a lit lamp);
/// false the reverse. showObj and hideObj default to the children "Show" and "Hide"; either may
/// be missing. An Animator on the object, if any, also gets the bool "show". The starting state is
/// read from showObj (else hideObj) as authored.
/// </summary>
public class StateSwitchObj : MonoBehaviour
{
    public GameObject showObj;
    public GameObject hideObj;

    private bool show;
    private bool inited;

    public bool Show
    {
        get
        {
            InitState();
            return show;
        }
    }

    /// <summary>
    /// Switches to the state at once. instant (true only for the lamps' set-up) asks for no
    /// transition; with no art to animate every switch is immediate, so it changes nothing here.
    /// </summary>
    public void ChangeState(bool show, bool instant)
    {
        InitState();
        this.show = show;
        if (showObj != null)
            showObj.SetActive(show);
        if (hideObj != null)
            hideObj.SetActive(!show);

        Animator anim = GetComponent<Animator>();
        if (anim != null)
            anim.SetBool("show", show);
    }

    private void InitState()
    {
        if (inited)
            return;
        inited = true;
        if (showObj == null)
        {
            Transform t = transform.Find("Show");
            if (t != null)
                showObj = t.gameObject;
        }
        if (hideObj == null)
        {
            Transform t = transform.Find("Hide");
            if (t != null)
                hideObj = t.gameObject;
        }
        if (showObj != null)
            show = showObj.activeSelf;
        else if (hideObj != null)
            show = !hideObj.activeSelf;
    }
}
