/*
 * Handles clicks on the cat. Every click is counted by thiefGame. A click starts the chase only
 * while the see window is open and only once, tracked by isClick, which CatVSMouseControl reads to
 * decide whether to send the cat back. OpenOrCloseClick opens or closes that window. An earlier
 * click made during the thief task starts the chase as soon as the window opens. The remaining
 * methods forward to CatPathControl.
 */
using UnityEngine;
 

public class CatControl : AnimalControl 
{
	private CatPathControl catPathControl;
    
    public GameObject mouseTarget;
    private GameObject mouseObj;

	private bool isSee;
	public bool isClick;

    public bool isThiefTaskClick;
    
	void Awake()
	{
        catPathControl = GetComponent<CatPathControl>();
        UIEventListener.Get(gameObject).onClick += OnClick;
    }

    private void OnClick(GameObject obj)
    {
        if (MSingleton<StoryManager>.Ins.thiefGame.isTask)
        {
            isThiefTaskClick = true;
        }

        // The count is updated before the window checks, so clicks outside the window are still
        // counted.
        MSingleton<StoryManager>.Ins.thiefGame.UpdateCatCount(gameObject);

        if (!isSee)
            return;

        if (isClick)
            return;

        SetMoveMouse();
        isClick = true;
    }

    public void SetSee()
	{
        catPathControl.SeeMouse();
        
	}

	public void OpenOrCloseClick(bool b)
	{
        Debug.Log("------------OpenOrCloseClick b:" + b);
        
		// Opening the window may start the chase immediately below, without a new click.
		isSee = b;

        if (MSingleton<StoryManager>.Ins.thiefGame.isTask && isThiefTaskClick)
        {
            SetMoveMouse();
            isClick = true;
        }
    }
    
    public void SetMoveMouse()
    {
        catPathControl.SetMoveMouse();
    }
   
    public void ResetMove()
    {
        catPathControl.ResetCatMove();
    }
    
    public void ResetCatBeforeMove()
    {
        catPathControl.ResetCatBeforeMove();
    }
}
