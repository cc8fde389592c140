/*
 * Cat movement: it walks its route with the walk clip and idles on one of two clips at each
 * target. SeeMouse stops it, faces it right_down and moves the target to mouseTarget. SetMoveMouse
 * sends it there at speed 100. When it arrives, the fight starts and the cat hides. The two reset
 * methods restore the walk clip, the route and speed 30; ResetCatMove restarts from the first
 * target, while ResetCatBeforeMove keeps the current one.
 */
using Pathfinding;
using System;
using UnityEngine;
using Spine.Unity;
 

public class CatPathControl : AnimalPathControl 
{

    private CatControl catControl;
    private bool isSeeMouse;
    
    protected override void Awake()
    {
        base.Awake();
        moveAnim = CatAnim.walk.ToString();
        catControl = GetComponent<CatControl>();
    }
    
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        base.Update(); 
    }
    
    public override void OnTargetReachedOver()
    {
        base.OnTargetReachedOver();
        if (isSeeMouse)
        {
            // The cat stays hidden until CatVSMouseControl shows it again after the fight.
            MSingleton<ScenesManager>.Ins.bBottom.transform.Find("Tiggers/CatVsMouseTigger").gameObject.GetComponent<CatVSMouseControl>().StartFight();
            gameObject.SetActive(false);
        }
        else
        {
            // Range(0, 50) returns 0 to 49, so 25 of the 50 values pick idle: an even chance.
            if (UnityEngine.Random.Range(0, 50) < 25)
            {
                SetAnim(CatAnim.idle.ToString());
            }
            else
            {
                SetAnim(CatAnim.idle1.ToString());
            }
        } 
    }
    
    public void SeeMouse()
	{
        // Stops SetNextTarget from moving the target away from the mouse.
        defaultPath = false;
        targetObj.transform.position = catControl.mouseTarget.transform.position;

        isSeeMouse = true;
        // Speed 0 halts the cat, and OnMove won't start the move clip until SetMoveMouse sets
        // speed 100.
        speed = 0;
        ManualSetDirection(AnimalDirection.right_down);
        SetAnim(idleAnim);

        MSingleton<AIChatManager>.Ins.ShowAnimalChat(gameObject, AnimalChatType.Cat, 5, 0);
    }

    public void SetMoveMouse()
    {
		isManual = false;
        speed = 100;
        moveAnim = CatAnim.run1.ToString();
        SetAnim(moveAnim);
    }
    
    public void ResetCatMove()
    {
		isManual = false;
        ResetMove();
        isSeeMouse = false;

        moveAnim = CatAnim.walk.ToString();
        defaultPath = true;
        speed = 30;
        SetAnim(moveAnim);
    }
    
    public void ResetCatBeforeMove()
    {
        isManual = false;
        ResetBeforeMove();
        isSeeMouse = false;
        
        moveAnim = CatAnim.walk.ToString();
        defaultPath = true;
        speed = 30;
        SetAnim(moveAnim);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name.Equals("BoxTigger"))
        {
            OrderLayerType type = collision.gameObject.GetComponent<ColliderOrderData>().orderLayerType;
            if (type == OrderLayerType.bottom)
            {
                // The cat is reparented to the layer named by the trigger's orderLayerType; any
                // other type leaves the parent unchanged.
                transform.SetParent(MSingleton<ScenesManager>.Ins.pBottom.transform);
            }
            else if (type == OrderLayerType.center)
            {
                transform.SetParent(MSingleton<ScenesManager>.Ins.pCenter.transform);
            }
            else if (type == OrderLayerType.top)
            {
                transform.SetParent(MSingleton<ScenesManager>.Ins.pTop.transform);
            }
            else if (type == OrderLayerType.mosttop)
            {
                transform.SetParent(MSingleton<ScenesManager>.Ins.pMostTop.transform);
            }
        }
        else if (collision.gameObject.name.Equals("Head"))
        {
            // As the last sibling, the cat draws over the other UI children of its parent.
            transform.SetAsLastSibling();
        }
    }
    
        

    enum MouseDirection
    {
        default_direction,
        left_down,
        left_up,
        right_down,
        right_up,
    }  
}
