/*
 * A click plays yu_play and ignores further clicks until the 4.8-second timer runs out; then
 * yu_idle plays and clicks work again.
 */
using UnityEngine;

public class FishControl : MonoBehaviour 
{
	bool start;
	Animator animator;
	
	void Awake()
	{
		animator = GetComponent<Animator> ();
        UIEventListener.Get(gameObject).onClick += OnClick;
    }

    private float time;

	void Update () 
	{
		// A positive time means the play clip is still running.
		if(time > 0) 
		{
			time -= Time.deltaTime;
			if(time <= 0)
			{
				start = false;
				animator.Play("yu_idle");
			}
		}
	}
	
	void OnClick(GameObject obj)
	{
		if (!start) 
		{
			animator.Play ("yu_play");
			start = true;
			time = 4.8f;
		}
	}
}
