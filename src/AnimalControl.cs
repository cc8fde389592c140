/*
 * Keeps an animal's route settings and controls when its pathfinding parts run. Awake turns off
 * the AnimalPathControl, AIDestinationSetter and Seeker on the same object. Update turns them on
 * once startTime seconds have passed. Reset turns them off again, holds the object on startNode
 * for singleLoopIntervalTime seconds, then turns them back on.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
 

public class AnimalControl : MonoBehaviour 
{

    public float startTime;
    public float speed;
    public bool loop;

    public bool singleLoop;
    public float singleLoopIntervalTime;
    
	public GameObject startNode;
	public List<GameObject> targetList;

	private AnimalPathControl animalPathControl;
	private Pathfinding.AIDestinationSetter aIDestination;
	private Pathfinding.Seeker seeker;
	
	private bool start;
	private float startT;
	
	private bool reset;
	private float resetTime;
	
	void Awake()
	{
        animalPathControl = GetComponent<AnimalPathControl>();
        aIDestination = GetComponent<Pathfinding.AIDestinationSetter>();
        seeker = GetComponent<Pathfinding.Seeker>();

        animalPathControl.enabled = false;
        aIDestination.enabled = false;
        seeker.enabled = false;

        start = true;

        // A single-loop wait is raised to at least one second: 0.3 becomes 1, while 2.5 stays as
        // it is.
        if (singleLoop && singleLoopIntervalTime < 1f)
        {
            singleLoopIntervalTime = 1;
        }
    }
    
	private void StartMove()
	{
        aIDestination.enabled = true;
        seeker.enabled = true;
        animalPathControl.enabled = true;

        start = false;
    }
    
    /// <summary>
    /// AnimalPathControl.OnTargetReachedEnd calls this after the path control has reset its own
    /// index and target, so the walk starts again from the first target once the wait ends.
    /// </summary>
    public void Reset()
    {
        animalPathControl.enabled = false;
        aIDestination.enabled = false;
        seeker.enabled = false;

        reset = true;
        resetTime = 0;
    }

    void Update ()
	{
		if(start)
		{
			startT += Time.deltaTime;
            
			if(startT >= startTime)
			{
				StartMove ();
			}
		}

        if(reset)
        {
            resetTime += Time.deltaTime;
            // The position is written every frame of the wait, so the animal stays on startNode
            // while its movement is off.
            transform.position = startNode.transform.position;
            if (resetTime >= singleLoopIntervalTime)
            {
                reset = false;
                aIDestination.enabled = true;
                seeker.enabled = true;
                animalPathControl.enabled = true;
            }
        }
    }
}
