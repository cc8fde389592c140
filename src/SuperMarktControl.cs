/*
 * Clicking fires the animator's start trigger, then ignores further clicks for seven seconds until
 * Reset, called by name through Invoke, clears isPlay.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SuperMarktControl : MonoBehaviour
{
    private Animator animator;
    private bool isPlay;



    private void Awake()
    {
        animator = GetComponent<Animator>();
        UIEventListener.Get(gameObject).onClick += OnClick;
    }

    private void OnClick(GameObject Obj)
    {
        if (isPlay)
        {
            return;
        }

        isPlay = true;
        animator.SetTrigger("start");
        Invoke("Reset", 7f);
    }

    void Reset()
    {
        isPlay = false;
    }

    private void Start()
    {
        
    }
    private void Update()
    {

    }
}
