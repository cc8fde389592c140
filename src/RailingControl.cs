/*
 * Clicking toggles an animated railing between open and closed by firing the matching trigger.
 * isPlay ignores clicks for one second after each toggle, so open always matches the last trigger
 * fired.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RailingControl : MonoBehaviour
{
    private Animator animator;
    private bool open;
    private bool isPlay;

    private void Awake()
    {
        animator = gameObject.GetComponent<Animator>();
        UIEventListener.Get(gameObject).onClick += OnClick;
        open = false;
        isPlay = false;
    }

    private void OnClick(GameObject Obj)
    {
        if (isPlay)
        {
            return;
        }

        isPlay = true;
        if(open)
        {
            animator.SetTrigger("close");
            open = false;
        }
        else
        {
            animator.SetTrigger("open");
            open = true;
        }
        Invoke("Reset", 1f);
    }

    void Reset()
    {
        isPlay = false;
    }
}
