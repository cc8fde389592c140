/*
 * Sets up the mouse route in Init, which AnimalPathControl.Awake calls for an object named
 * FightMouse: it starts at Mouse1 and goes to Mouse4, then Mouse11. Entering the CatVsMouseTigger
 * trigger starts the cat's see event.
 */
using UnityEngine;
using System.Collections.Generic;
 

public class MouseControl : AnimalControl
{
    public void Init()
    {
        startNode = MSingleton<ScenesManager>.Ins.aStar.transform.Find("AnimalNodes/Mouse1").gameObject;
        targetList = new List<GameObject>();
        targetList.Add(MSingleton<ScenesManager>.Ins.aStar.transform.Find("AnimalNodes/Mouse4").gameObject);
        targetList.Add(MSingleton<ScenesManager>.Ins.aStar.transform.Find("AnimalNodes/Mouse11").gameObject);
    }
    

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name.Equals("CatVsMouseTigger"))
        {
            collision.gameObject.GetComponent<CatVSMouseControl>().SetCatSeeEvent();
        }
    }
}
