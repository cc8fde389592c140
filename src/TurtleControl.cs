/*
 * Init sets the turtle's route, from Turtle1 through Turtle5 to Turtle8, and starts its path.
 * Clicks show a turtle chat unless seeApple is set.
 */
using UnityEngine;
using System.Collections.Generic;
 

public class TurtleControl : AnimalControl
{
	
	private TurtlePathControl turtlePathControl;
    
    public bool seeApple;

    void Awake()
    {
        turtlePathControl = GetComponent<TurtlePathControl>();

        // Assigning with = replaces any onClick handler already on this listener, where other
        // files add with +=.
        UIEventListener.Get(gameObject).onClick = a =>
        {
            OnClick();
        };
    }
    
    public void Init()
    {
        startNode = MSingleton<ScenesManager>.Ins.aStar.transform.Find("AnimalNodes/Turtle1").gameObject;
        targetList = new List<GameObject>();
        targetList.Add(MSingleton<ScenesManager>.Ins.aStar.transform.Find("AnimalNodes/Turtle5").gameObject);
        targetList.Add(MSingleton<ScenesManager>.Ins.aStar.transform.Find("AnimalNodes/Turtle8").gameObject);

        // The route lists must be filled before this, because StartMove runs Init, which reads
        // them.
        turtlePathControl.StartMove();
    }
   
    void OnClick()
    {
        if (seeApple)
        { 
            return;
        } 

        MSingleton<AIChatManager>.Ins.ShowAnimalChat(gameObject, AnimalChatType.Turtle, 7, 0);
    }
}
