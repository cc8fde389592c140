/*
 * Cycles a click through four children shown one at a time, in the order Left1, Left2, Right2,
 * Right1, as a step of story task 17. Landing on Right1 reports step 5 of that task to
 * StoryManager. ResetOver jumps straight to Right1.
 */
using UnityEngine;
using System.Collections.Generic;
public class AntennaControl : MonoBehaviour
{

	Transform leftChild1;
	Transform rightChild1;
	Transform leftChild2;
	Transform rightChild2;

	Dictionary<int, Transform> childDic;

	int index = 1;
	/// <summary>
	/// Key 4 maps to Right1 in childDic.
	/// </summary>
	int targetIndex = 4;
    public int curStep;

	void Awake()
	{
		childDic = new Dictionary<int, Transform>();
		leftChild1 = transform.Find("Left1");
		leftChild2 = transform.Find("Left2");
		rightChild1 = transform.Find("Right1");
		rightChild2 = transform.Find("Right2");
		childDic.Add(1, leftChild1);
		childDic.Add(2, leftChild2);
		childDic.Add(3, rightChild2);
		childDic.Add(4, rightChild1);

        UIEventListener.Get(gameObject).onClick += OnClick;

        SetChildActive(index);
    }
    
	private void OnClick(GameObject obj)
	{
        // Clicks do nothing once task 17 is finished.
        if (MSingleton<StoryManager>.Ins.finishTaskDic.ContainsKey(17))
            return;

        int step = MSingleton<StoryManager>.Ins.GetCurTaskStep(17);
        // A step of 0 from StoryManager falls back to curStep, which is set from outside. Steps 1
        // to 3 then block rotation.
        if (step == 0)
        {
            step = curStep;
        }

        Debug.Log("-----------------AntennaControl step:" + step);
        if (step > 0 && step < 4)
            return;

        index++; 
		// Wraps from 4 to 1, so a fifth click shows Left1 again.
		if (index > childDic.Count)
		{
			index = 1;
		}
        SetChildActive(index);
		if (targetIndex == index && !MSingleton<StoryManager>.Ins.finishTaskDic.ContainsKey(17))
		{
			MSingleton<StoryManager>.Ins.UpdateTask(17, 5);
		}
    }

    /// <summary>
    /// Shows Right1 without reporting task progress.
    /// </summary>
    public void ResetOver()
    {
        index = targetIndex;
        SetChildActive(index);
    }

	private void SetChildActive(int i)
	{
		foreach (KeyValuePair<int, Transform> data in childDic)
		{
			if (data.Key == i)
			{
				data.Value.gameObject.SetActive(true);
			}
			else
			{
				data.Value.gameObject.SetActive(false);
			}
		}
        
    }
}
