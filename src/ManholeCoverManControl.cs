/*
 * Moves the man with one-second tweens. MoveUp shows a chat once the tween has had a second.
 * MoveOut heads for ManholeCoverNode1 and, after 1.1 seconds, tells the parent's
 * BaseManholeCoverControl the story is closed and moves under pTop. Both share one timer.
 */
using UnityEngine;
using DG.Tweening;

public class ManholeCoverManControl : MonoBehaviour
{
	private float time;
	private bool isUp;
	private bool isOut;
	
    public void MoveUp(Vector3 targetPos)
	{
		time = 0;
		transform.DOMove(targetPos, 1);
		isUp = true;
	}

	public void MoveOut()
	{
		time = 0;
		transform.DOMove(MSingleton<ScenesManager>.Ins.FindNode("ManholeCoverNode1").position, 1);
		isOut = true;
	}

	void Update()
	{
		if(isUp)
		{
            time += Time.deltaTime;
			if (time >= 1) 
			{
				ShowChat();
				isUp = false;
			}
		}
		
        if(isOut) 
		{
            time += Time.deltaTime;
			if(time >= 1.1f) 
			{
				// The parent is read before the reparent on the next line, which would otherwise
				// lose it.
				transform.parent.GetComponent<BaseManholeCoverControl>().StoryClose();
				isOut = false;
				transform.SetParent(MSingleton<ScenesManager>.Ins.pTop.transform);
			}
		}
	}
	
	
	private void ShowChat()
	{
		MSingleton<AIChatManager>.Ins.ShowChat(gameObject, AIChatType.ManhoverCoverMan, 6, 0);
	}
}
