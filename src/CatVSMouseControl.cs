/*
 * Runs the cat-versus-mouse scene. SetCatSeeEvent, raised by the mouse's trigger, makes the cat
 * see the mouse and opens the click window 3 seconds later. If the cat isn't clicked within 4 more
 * seconds, it resumes walking and the window closes. StartFight, raised when the chasing cat
 * arrives, shows a fight effect for 2 seconds, then returns it to the pool, shows the cat,
 * restarts its route and finishes task 6.
 */
using UnityEngine;

public class CatVSMouseControl : MonoBehaviour
{
    public bool isStart;
    public GameObject catObj;
    private CatControl catControl;
    private GameObject effect;

    /// <summary>
    /// A negative value means the timer is off; 0 starts it counting.
    /// </summary>
    private float time = -1;
    private float fightTime = -1;

    void Awake()
    {
        catControl = catObj.GetComponent<CatControl>();
    }

    void Update()
    {
        UpdateCatClick();
        UpdateFight();
    }
    
    private void UpdateCatClick()
    {
        if (time < 0)
            return;

        time += Time.deltaTime;
       
        // Four seconds after the window opens, which is seven after the cat sees the mouse. If the
        // cat was clicked, the timer keeps running and is cleared when the fight ends.
        if(time >= 4)
        {
            if (!catControl.isClick)
            {
                catControl.ResetCatBeforeMove();
                catControl.OpenOrCloseClick(false);
                isStart = false;
                time = -1;
            }
        }
    }

	public void SetCatSeeEvent()
	{
        catObj.GetComponent<CatControl>().SetSee();
        Invoke("OpenCatClick", 3);
    }
	
	private void OpenCatClick()
	{
        time = 0;
        catControl.OpenOrCloseClick(true);  
    }

    public void StartFight()
    {
        fightTime = 0;
        effect = MSingleton<ResourceManager>.Ins.LoadAndCreatGameObj(ResType.Effect, "FightEffect", false);
		MSingleton<AudioManager>.Ins.PlaySound(AudioName.fightVoice);
        effect.GetComponent<FightEffectControl>().SetFightType(FightType.cat_mouse);
        effect.transform.SetParent(MSingleton<ScenesManager>.Ins.pMostTop.transform);
        // The effect is placed on the mouse target, where the cat was sent.
        effect.transform.position = catControl.mouseTarget.transform.position;
    }

    public void UpdateFight()
    {
        if (fightTime < 0)
        {
            return;
        }
        fightTime += Time.deltaTime;
        if(fightTime >= 2)
        {
            if (effect != null)
            {
                effect.SetActive(false);
                MSingleton<ResourceManager>.Ins.RecycleGameObject(effect);
                catObj.SetActive(true);
                catControl.ResetMove();
                fightTime = -1;
                // Also stops the click timer, which can still be running after a click.
                time = -1;

                MSingleton<StoryManager>.Ins.TaskFinish(6, 0, catObj);
            }
        } 
    }
}
