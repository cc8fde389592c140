using UnityEngine;

/// <summary>
/// A two-state prop of the HV games (door leaf, chest lid, lamp). Show true means the "shown"
/// look, the child "Show" active (a closed door's leaf, an open chest, a lit lamp); false hides it.
/// The starting state is the child's as authored.
/// </summary>
public class StateSwitchObj : MonoBehaviour
{
    public bool Show
    {
        get { return transform.Find("Show").gameObject.activeSelf; }
    }

    /// <summary>
    /// Switches to the state at once. instant (true only for the lamps' set-up) asks for no
    /// transition; with no art to animate every switch is immediate, so it changes nothing here.
    /// </summary>
    public void ChangeState(bool show, bool instant)
    {
        transform.Find("Show").gameObject.SetActive(show);
    }
}
