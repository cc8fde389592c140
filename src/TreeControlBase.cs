/*
 * Handles clicks on a UI element: Awake finds the Animator and subscribes OnClick, which fires the
 * "onclick" trigger and then the optional onClickAction. CanClick turns raycast targeting on or
 * off for child Graphics.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TreeControlBase : MonoBehaviour
{
    protected Animator animator;
    

    protected Graphic[] childGraphics;
    public UIEventListener.VoidBaseDelegate onClickAction;

    protected bool canClick = true;
    public bool CanClick
    {
        get => canClick;
        set
        {
            canClick = value;
            // OnClick never reads canClick, so clicks are blocked only by switching off raycast
            // targets.
            SetCanClick(value);
        }
    }
    public virtual void Awake()
    {
        animator = GetComponent<Animator>();
        UIEventListener.Get(gameObject).onClick += OnClick;
    }

    public virtual void OnClick(GameObject obj)
    {
        animator.SetTrigger("onclick");
        onClickAction?.Invoke(obj);
    }

    public void SetCanClick(bool can)
    {
        // Children are collected on the first call only, so Graphics added later keep their old
        // raycast setting.
        if (childGraphics == null)
        {
            childGraphics = GetComponentsInChildren<Graphic>();
        }
        foreach (var graphic in childGraphics)
        {
            graphic.raycastTarget = can;
        }
    }
}
