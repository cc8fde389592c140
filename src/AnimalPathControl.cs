/*
 * Moves an animal along AnimalControl.targetList on top of AILerp and picks its look from each
 * movement step. AILerp steers toward AIDestinationSetter.target, which is always the private
 * targetObj. The route moves that object: OnTargetReached advances the index, a looping route
 * wraps, and a non-looping route calls OnTargetReachedEnd. After each step, FinalizeMovementUpdate
 * picks one of four diagonal facings by showing the CarA or CarB view and setting the sign of its
 * x scale. Subclasses hook in through OnTargetReachedOver and OnTargetReachedEnd.
 */
using Pathfinding;
using System;
using UnityEngine;
using Spine.Unity;
 

public class AnimalPathControl : AILerp 
{
    protected AIDestinationSetter aIDestination;
    protected AnimalControl animalControl;

    protected bool isReciprocat;

    /// <summary>
    /// Position in AnimalControl.targetList of the current target; subclasses read it after the
    /// route advances.
    /// </summary>
    protected int index;
    /// <summary>
    /// Created in Awake and destroyed in OnDestroy. Moving this object is how the destination
    /// changes, so the setter's target reference stays the same.
    /// </summary>
    protected GameObject targetObj;

    protected GameObject animObjA;
    protected GameObject animObjB;
    protected SkeletonGraphic animatorA;
    protected SkeletonGraphic animatorB;

    /// <summary>
    /// Set by OnMove and cleared by OnTargetReached. The move animation starts once per leg, and a
    /// reached-target callback advances the route only once per leg.
    /// </summary>
    protected bool isMove;

    protected string moveAnim = "run";
    protected string idleAnim = "idle";

    /// <summary>
    /// When false, SetNextTarget leaves the target where it is. CatPathControl clears it while the
    /// cat heads for the mouse.
    /// </summary>
    protected bool defaultPath = true;

	AnimalDirection direction;
	
    /// <summary>
    /// Set by ManualSetDirection. While true, SetDirection does nothing, so movement can't override
    /// a facing set by hand. Subclasses clear it.
    /// </summary>
    protected bool isManual;

    protected override void Awake()
    {
        base.Awake();

        aIDestination = GetComponent<AIDestinationSetter>();
        animalControl = GetComponent<AnimalControl>();

        // Needs children Child/CarA and Child/CarB, each with a SkeletonGraphic. SetDirection
        // shows A for the downward facings and B for the upward ones.
        animObjA = transform.Find("Child/CarA").gameObject;
        animObjB = transform.Find("Child/CarB").gameObject;
        animatorA = animObjA.GetComponent<SkeletonGraphic>();
        animatorB = animObjB.GetComponent<SkeletonGraphic>();

        targetObj = new GameObject(gameObject.name + "Target");
        // The target hangs under TargetRoot, found from the grandparent, so it doesn't move with
        // the animal.
        targetObj.transform.SetParent(transform.parent.parent.Find("TargetRoot"));


        if (gameObject.name.Equals("FightMouse"))
        {
            GetComponent<MouseControl>().Init();
        }
        
        // Puts the animal on startNode and aims at the first target. If targetList is empty,
        // position and target are left untouched.
        Init();
    }
    
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Forgetting the last facing makes the first diagonal step after enabling always apply a
        // view and an animation.
        direction = AnimalDirection.default_direction;
    }

    protected override void Update()
    {
        base.Update();
    }

    void OnDestroy()
    {
        if(targetObj != null)
        {
            Destroy(targetObj);
        }
    }

    public void Reset()
    {
        Init();
    }

    public override void OnMove()
    {
        base.OnMove();

        if (isMove)
            return;

        isMove = true;

        // At speed 0, as CatPathControl.SeeMouse sets it, the move flag is still set but no move
        // animation starts.
        if (speed > 0)
        {
            SetAnim(moveAnim);
        }
    }

    public override void OnTargetReached()
    {
        base.OnTargetReached();

        // Only the first arrival after a move advances the route. Repeated callbacks while
        // standing are ignored.
        if (!isMove)
            return;
        isMove = false;

        SetNextTarget();
        OnTargetReachedOver();
    }

    public virtual void OnTargetReachedOver()
    {

    }

    /// <summary>
    /// SetNextTarget calls this when a non-looping route runs past its last entry.
    /// </summary>
    public virtual void OnTargetReachedEnd()
    {
        // A single-loop animal goes back to startNode, waits there and walks its route again.
        if (animalControl.singleLoop)
        {
            // Reset re-runs Init here, then AnimalControl.Reset holds the animal at startNode
            // before the walk resumes.
            Reset();
            animalControl.Reset();
        }
    }

    public void Init()
    {
        index = 0;

        if (animalControl != null && animalControl.targetList.Count > 0)
        {
            transform.position = animalControl.startNode.transform.position;
            SetTarget(animalControl.targetList[index].transform);
        }
    }

    private void SetNextTarget()
    {
        if (!defaultPath)
            return;

        if (animalControl == null || animalControl.targetList.Count == 0)
            return;

        // A looping route wraps around. With three targets, the index goes 0, 1, 2, 0.
        if (animalControl.loop)
        {
            index++;

            if (animalControl.targetList.Count <= index)
            {
                index = 0;
            }
            // This moves targetObj, which SetTarget made the setter's target, instead of assigning
            // the node's own transform.
            aIDestination.target.position = animalControl.targetList[index].transform.position;
        }
        else
        {
            index++;

            // Without looping, two targets give: after reaching index 1, the index becomes 2,
            // which is at least Count, so OnTargetReachedEnd runs and the target stays on the last
            // node.
            if (animalControl.targetList.Count <= index)
            {
                OnTargetReachedEnd();
                return;
            }
            aIDestination.target.position = animalControl.targetList[index].transform.position;
        }
    }

    private void SetTarget(Transform node)
    {
        targetObj.transform.position = node.position;
        aIDestination.target = targetObj.transform;
    }
    
    public void ResetBeforeMove()
    {
        // Aims again at the current entry and keeps progress. ResetMove below restarts from entry
        // 0. Both index targetList directly, so they need it to be non-empty.
        SetTarget(animalControl.targetList[index].transform);
    }
	
	public void ResetMove()
	{
		index = 0;
        SetTarget(animalControl.targetList[index].transform);
	}

	public float GetDefaultSpeed()
	{
		return animalControl.speed;
	}

    /// <summary>
    /// Copies the speed configured on AnimalControl into AILerp's speed. GetDefaultSpeed only reads
    /// that value.
    /// </summary>
    public void SetDefaultSpeed()
    {
        speed = animalControl.speed;
    }
    
    /// <summary>
    /// Plays the clip looping on track 0 of whichever view is active. A hidden view keeps its old
    /// clip.
    /// </summary>
    public void SetAnim(string name)
    {
        if (animObjA.activeSelf)
        {
            animatorA.AnimationState.SetAnimation(0, name, true);
        }
        if (animObjB.activeSelf)
        {
            animatorB.AnimationState.SetAnimation(0, name, true);
        }
    }

    /// <summary>
    /// AILerp finishes its step first. The facing then follows the movement from startPos to
    /// endPos.
    /// </summary>
    public override void FinalizeMovementUpdate(Vector3 startPos, Vector3 endPos)
    {
        base.FinalizeMovementUpdate(startPos, endPos);
        SetDirection(startPos, endPos);
    }

	/// <summary>
	/// The signs of the x and y change choose the facing. Left-down shows A with a positive x
	/// scale, left-up shows B with a negative one, right-down shows A with a negative one, and
	/// right-up shows B with a positive one. Example: from (5,5) to (3,2), both values fall, so the
	/// facing is left_down, A is shown, and an x scale of -1.2 becomes 1.2. Repeating the current
	/// facing returns at once.
	/// </summary>
	void SetDirection(Vector3 curPos, Vector3 tarPos)
	{
        if (isManual)
            return;

        if (curPos.x > tarPos.x)
        {
            if (curPos.y > tarPos.y)
            {
                if (direction == AnimalDirection.left_down)
                    return;

                direction = AnimalDirection.left_down;
                animObjA.SetActive(true);
                animObjB.SetActive(false);

                RectTransform viewRect = animObjA.GetComponent<RectTransform>();
                Vector3 targetScale = viewRect.localScale;
                float scale = targetScale.x;
                // Takes the absolute value, so the sign is set regardless of the scale the view
                // had.
                if (targetScale.x < 0)
                {
                    scale = targetScale.x * -1;
                }

                viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
            }
            else if (curPos.y < tarPos.y)
            {
                if (direction == AnimalDirection.left_up)
                    return;

                direction = AnimalDirection.left_up;
                animObjA.SetActive(false);
                animObjB.SetActive(true);

                RectTransform viewRect = animObjB.GetComponent<RectTransform>();
                Vector3 targetScale = viewRect.localScale;
                float scale = targetScale.x;
                if (targetScale.x > 0)
                {
                    scale = targetScale.x * -1;
                }
                viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
            }
        }
        else if (curPos.x < tarPos.x)
        {
            if (curPos.y > tarPos.y)
            {
                if (direction == AnimalDirection.right_down)
                    return;

                direction = AnimalDirection.right_down;
                animObjA.SetActive(true);
                animObjB.SetActive(false); 
                RectTransform viewRect = animObjA.GetComponent<RectTransform>();
                Vector3 targetScale = viewRect.localScale;
                float scale = targetScale.x;
                if (targetScale.x > 0)
                {
                    scale = targetScale.x * -1;
                }
                viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
            }
            else if (curPos.y < tarPos.y)
            {
                if (direction == AnimalDirection.right_up)
                    return;

                direction = AnimalDirection.right_up;
                animObjB.SetActive(true);
                animObjA.SetActive(false);
                RectTransform viewRect = animObjB.GetComponent<RectTransform>();
                Vector3 targetScale = viewRect.localScale;
                float scale = targetScale.x;
                if (targetScale.x < 0)
                {
                    scale = targetScale.x * -1;
                }
                viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
            }
        }

        // A step along x or y alone keeps the facing and the running animation; moveAnim is
        // reapplied from its start only on a change of facing.
        if (curPos.x == tarPos.x || curPos.y == tarPos.y)
            return;
        // Reached only on a diagonal step that changed the facing; an unchanged facing returned
        // earlier.
        SetAnim(moveAnim); 
    }

    /// <summary>
    /// Uses the same view and scale pairs as SetDirection, but it always applies them and it sets
    /// isManual. Passing default_direction changes no view, yet still stops automatic turning.
    /// </summary>
    public void ManualSetDirection(AnimalDirection dir)
    {
        isManual = true;

        if (dir == AnimalDirection.left_up)
        {
            direction = dir;
            animObjA.SetActive(false);
            animObjB.SetActive(true);

            RectTransform viewRect = animObjB.GetComponent<RectTransform>();
            Vector3 targetScale = viewRect.localScale;
            float scale = targetScale.x;
            if (targetScale.x > 0)
            {
                scale = targetScale.x * -1;
            }
            viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
        }
        else if (dir == AnimalDirection.left_down)
        {
            direction = dir;
            animObjA.SetActive(true);
            animObjB.SetActive(false);

            RectTransform viewRect = animObjA.GetComponent<RectTransform>();
            Vector3 targetScale = viewRect.localScale;
            float scale = targetScale.x;
            if (targetScale.x < 0)
            {
                scale = targetScale.x * -1;
            }

            viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
        }
        else if (dir == AnimalDirection.right_up)
        {
            direction = dir;
            animObjB.SetActive(true);
            animObjA.SetActive(false);
            RectTransform viewRect = animObjB.GetComponent<RectTransform>();
            Vector3 targetScale = viewRect.localScale;
            float scale = targetScale.x;
            if (targetScale.x < 0)
            {
                scale = targetScale.x * -1;
            }
            viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
        }
        else if (dir == AnimalDirection.right_down)
        {
            direction = dir;
            animObjA.SetActive(true);
            animObjB.SetActive(false);
            RectTransform viewRect = animObjA.GetComponent<RectTransform>();
            Vector3 targetScale = viewRect.localScale;
            float scale = targetScale.x;
            if (targetScale.x > 0)
            {
                scale = targetScale.x * -1;
            }
            viewRect.localScale = new Vector3(scale, targetScale.y, targetScale.z);
        }
    }
}
