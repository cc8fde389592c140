using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// A* agent of a story character (on its root, with AIDestinationSetter and AISpineControl). It
/// walks a list of nodes one at a time through the AIDestinationSetter target, once or back and
/// forth, and reports every node reached to NodeReached. It faces the way it moves through the
/// x scale sign of its "Child" object (the one AIChatManager reads): +1 is the way the art is
/// drawn (left, as the animals), -1 mirrored. Walking plays "walk", standing "idle". Stop and
/// SetDefaultSpeed pause and resume it where it is.
/// </summary>
public class AIPathControl : AILerp
{
    /// <summary>Raised with this object at every arrival, including a target set in the prefab.</summary>
    public event Action<GameObject> OnTargetReachedAction;
    /// <summary>Node index in the walk, the node, and whether the walk ends or turns there.</summary>
    public Action<int, Transform, bool> NodeReached;

    private float defaultSpeed;
    private AIDestinationSetter destination;
    private AISpineControl spine;
    private Transform facing;
    /// <summary>Target held at a fixed point while the character stands, so the mover stays put.</summary>
    private Transform parking;

    private List<Transform> nodes;
    private int index;
    private int dir = 1;
    /// <summary>Bumped by every new walk, so an arrival handler can tell a hook started another.</summary>
    private int version;
    private bool pingPong;
    private bool walking;
    private bool pending;
    private bool walkAnim;

    /// <summary>A walk is under way (it may be paused by Stop).</summary>
    public bool IsWalking
    {
        get { return walking; }
    }

    protected override void Awake()
    {
        base.Awake();
        defaultSpeed = speed;
        destination = GetComponent<AIDestinationSetter>();
        spine = GetComponent<AISpineControl>();
        facing = transform.Find("Child");
    }

    /// <summary>Speed 0: the character stands where it is, its walk kept for SetDefaultSpeed.</summary>
    public void Stop()
    {
        speed = 0;
        SetWalkAnim(false);
    }

    public void SetDefaultSpeed()
    {
        speed = defaultSpeed;
    }

    /// <summary>+1 faces the way the art is drawn, -1 the other way.</summary>
    public void SetStoryDirection(int direction)
    {
        Vector3 scale = facing.localScale;
        scale.x = Mathf.Abs(scale.x) * (direction > 0 ? 1 : -1);
        facing.localScale = scale;
    }

    /// <summary>Walks the nodes from the first.</summary>
    public void MoveAlong(List<Transform> list, bool reciprocat)
    {
        version++;
        nodes = list;
        pingPong = reciprocat;
        dir = 1;
        GoTo(0);
    }

    /// <summary>Turns round and walks the current node list back toward its start.</summary>
    public void MoveBack()
    {
        version++;
        dir = -dir;
        GoTo(Mathf.Clamp(index + dir, 0, nodes.Count - 1));
    }

    /// <summary>Ends any walk and holds the character where it stands now.</summary>
    public void Park()
    {
        version++;
        walking = false;
        pending = false;
        if (parking == null)
        {
            parking = new GameObject(name + "Target").transform;
            parking.SetParent(transform.parent);
        }
        parking.position = transform.position;
        destination.target = parking;
        SetWalkAnim(false);
    }

    private void GoTo(int i)
    {
        index = i;
        walking = true;
        pending = true;
        destination.target = nodes[i];
    }

    protected override void Update()
    {
        // A node the character already stands on gives no arrival from the mover, so it is taken
        // here, at most once a frame.
        if (pending && canMove && speed > 0
            && Vector3.Distance(transform.position, destination.target.position) < 0.5f)
        {
            transform.position = destination.target.position;
            Arrive();
        }
        base.Update();
    }

    public override void OnMove()
    {
        base.OnMove();
        SetWalkAnim(true);
    }

    public override void OnTargetReached()
    {
        base.OnTargetReached();
        if (destination.target != parking)
            Arrive();
    }

    public override void FinalizeMovementUpdate(Vector3 startPos, Vector3 endPos)
    {
        base.FinalizeMovementUpdate(startPos, endPos);
        if (endPos.x < startPos.x - 0.01f)
            SetStoryDirection(1);
        else if (endPos.x > startPos.x + 0.01f)
            SetStoryDirection(-1);
    }

    private void Arrive()
    {
        pending = false;
        if (OnTargetReachedAction != null)
            OnTargetReachedAction(gameObject);
        if (!walking)
        {
            SetWalkAnim(false);
            return;
        }
        int versionAtArrival = version;
        int reached = index;
        int next = index + dir;
        bool end = next < 0 || next >= nodes.Count;
        if (NodeReached != null)
            NodeReached(reached, nodes[reached], end);
        // A handler may have started another walk (or turned this one round).
        if (versionAtArrival != version)
            return;
        if (!end)
            GoTo(next);
        else if (pingPong)
        {
            dir = -dir;
            GoTo(reached + dir);
        }
        else
            Park();
    }

    private void SetWalkAnim(bool on)
    {
        if (walkAnim == on)
            return;
        walkAnim = on;
        spine.SetAnim(on ? "walk" : "idle");
    }
}
