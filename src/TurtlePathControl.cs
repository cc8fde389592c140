/*
 * Starts the turtle's route and triggers the apple event partway along it.
 */
using Pathfinding;
using UnityEngine;
using Spine.Unity;
 

public class TurtlePathControl : AnimalPathControl
{
  
    public void StartMove()
    {
        Init();
    }


    public override void OnTargetReachedOver()
    {
        base.OnTargetReachedOver();
        // The index is already advanced. Reaching Turtle5 moves it from 0 to 1 toward Turtle8, so
        // this runs when the turtle reaches Turtle5.
        if (index == 1)
        {
            Destroy(MSingleton<ScenesManager>.Ins.bMostTop.transform.Find("AppleTree/apple").gameObject);
            speed = 300;
            transform.SetParent(MSingleton<ScenesManager>.Ins.pBottom.transform);
            MSingleton<StoryManager>.Ins.TaskFinish(10, 0, gameObject);
        }
    }
}
