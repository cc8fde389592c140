/*
 * When the route ends, the base class applies any single-loop reset, and then the mouse object
 * goes back to the ResourceManager pool.
 */
using Pathfinding;
using UnityEngine;
using Spine.Unity;
 

public class MousePathControl : AnimalPathControl
{
    private MouseControl mouseControl;
    
    protected override void Awake()
    {
        base.Awake(); 
    }
    
    public override void OnTargetReachedOver()
    {
        base.OnTargetReachedOver();
    }

    public override void OnTargetReachedEnd()
    {
        base.OnTargetReachedEnd();
        MSingleton<ResourceManager>.Ins.RecycleGameObject(gameObject);
    }
}
