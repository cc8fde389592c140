/*
 * An ATM click handler that stages one of two scenes until task 9 reaches step 902. With canPick
 * set, money starts, AI 23 stops, and after 1s StartManTask moves task 9 to 902, which ends all
 * further clicks; 5s later he walks on. Otherwise AIs 43, 62 and 94 turn and look surprised at 2s
 * and move at 3s. On the third UpdateCount call they vanish behind a fight effect, come back 1.5s
 * later, and 5s after that Reset opens clicks again. manMove and aiMove keep the two scenes from
 * overlapping.
 */
using UnityEngine;


public class CashmachineControl : MonoBehaviour
{
    public bool canPick; //能否取钱

    private GameObject money;
    private Animator moneyAnim; //吐钱动画
    private GameObject man;
    private GameObject kid;
    private GameObject fatW;
    private GameObject fatM;

    private GameObject fightEffectNode;
    
    /// <summary>
    /// Counts UpdateCount calls. Only the call that makes it exactly 3 starts the fight, and Reset
    /// puts it back to 0.
    /// </summary>
    private int count;
    
    private bool manMove;
    
    private bool aiMove;

    private GameObject fightEffect;
    
    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += OnClick;
        money = transform.Find("Money").gameObject;
        moneyAnim = money.GetComponent<Animator>();
    }

    void OnClick(GameObject obj)
    {
        // If task 9 is absent, it counts as step 0, so clicks are allowed.
        int taskStep = 0;
        if (MSingleton<StoryManager>.Ins.taskDic.ContainsKey(9))
        {
            taskStep = MSingleton<StoryManager>.Ins.taskDic[9];
        }

        if (taskStep >= 902)
        {
            return;
        }

        Debug.Log("-------------------CashmachineControl OnClick");
        // Either scene running blocks all clicks, including the sound.
        if (aiMove)
        {
            return;
        }

        if (manMove)
        {
            return;
        }

        MSingleton<AudioManager>.Ins.PlaySound(AudioName.atmVoice);
        if (canPick)
        {
            manMove = true;
            moneyAnim.SetTrigger("start");
            if (man == null)
            {
                man = MSingleton<ScenesManager>.Ins.aiDic[23];
            }

            man.GetComponent<AIPathControl>().Stop();
            Invoke("StartManTask", 1);
        }
        else
        {
            // The three AIs are looked up once and cached; UpdateCount and BackMove rely on these
            // references being set by such a click.
            if (kid == null)
            {
                kid = MSingleton<ScenesManager>.Ins.aiDic[43];
                fatW = MSingleton<ScenesManager>.Ins.aiDic[62];
                fatM = MSingleton<ScenesManager>.Ins.aiDic[94];
            }

            moneyAnim.SetTrigger("start");
            aiMove = true;
            // Run by name: the surprised reaction at 2s, the move at 3s.
            Invoke("StartAIPhiz", 2);
            Invoke("StartAIMove", 3);
        }
    }

    void StartManTask()
    {
        MSingleton<StoryManager>.Ins.UpdateTask(9, 902);
        moneyAnim.Play("money_idleA");
        // 5s after the task update he walks on and manMove clears, but clicks stay blocked because
        // task 9 is now at 902.
        Invoke("FinishManTask", 5);
    }

    void FinishManTask()
    {
        man.GetComponent<AIStoryControl>().ScenceStartMove();
        manMove = false;
    }

    void StartAIPhiz()
    {
        kid.GetComponent<AIPathControl>().SetStoryDirection(-1);
        fatW.GetComponent<AIPathControl>().SetStoryDirection(1);
        fatM.GetComponent<AIPathControl>().SetStoryDirection(1);
        kid.GetComponent<AISpineControl>().SetAnim("surpris");
        fatW.GetComponent<AISpineControl>().SetAnim("surpris");
        fatM.GetComponent<AISpineControl>().SetAnim("surpris");
    }

    void StartAIMove()
    {
        kid.GetComponent<AIStoryControl>().ScenceStartMove();
        fatW.GetComponent<AIStoryControl>().ScenceStartMove();
        fatM.GetComponent<AIStoryControl>().ScenceStartMove();
    }

    /// <summary>
    /// Calls other than the third do nothing.
    /// </summary>
    public void UpdateCount()
    {
        count++;
        if (count == 3)
        {
            if (fightEffect == null)
            {
                fightEffect = MSingleton<ResourceManager>.Ins.LoadAndCreatGameObj(ResType.Effect, "FightEffect");
            }

            if (fightEffectNode == null)
            {
                fightEffectNode = MSingleton<ScenesManager>.Ins.FindNode("CashMachine1").gameObject;
            }

            fightEffect.GetComponent<FightEffectControl>().SetFightType(FightType.people_people_money);
            fightEffect.transform.SetParent(MSingleton<ScenesManager>.Ins.pMostTop.transform);
            fightEffect.transform.position = fightEffectNode.transform.position;
            // Switching off then on re-enables the effect even if it was already active from an
            // earlier fight.
            fightEffect.SetActive(false);
            fightEffect.SetActive(true);
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.fightVoice);
            kid.SetActive(false);
            fatM.SetActive(false);
            fatW.SetActive(false);
            Invoke("BackMove", 1.5f);
            Invoke("ResetEffect", 2f);
            moneyAnim.Play("money_idleA");
            
        }
    }

    public void ResetEffect()
    {
        fightEffect.SetActive(false);
    }

    public void BackMove()
    {
        kid.SetActive(true);
        fatM.SetActive(true);
        fatW.SetActive(true);
        kid.GetComponent<AIStoryControl>().ScenceBackMove();
        fatW.GetComponent<AIStoryControl>().ScenceBackMove();
        fatM.GetComponent<AIStoryControl>().ScenceBackMove();
        // Clicks open again 5s after the AIs return, 6.5s after the third count.
        Invoke("Reset", 5f);
    }

    public void Reset()
    {
        aiMove = false;
        // Clearing count here lets a later scene count to 3 again.
        count = 0;
    }
}
