/*
 * A click triggers play and a sound only while layer 0 is in its idle state, so clicks during the
 * play clip are ignored.
 */
using UnityEngine;
 

public class MarmotControl : MonoBehaviour 
{
	
	private Animator mAnimtor;

	void Start () 
	{
		mAnimtor = transform.GetComponent<Animator>();
        UIEventListener.Get(gameObject).onClick += Handle_OnClick;
    }
	
	void Handle_OnClick(GameObject go) 
	{
		if(mAnimtor.GetCurrentAnimatorStateInfo(0).IsName("idle")) 
		{ 
			mAnimtor.SetTrigger("play");  
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.marmotBigVoice1); 
        }
	}
}
