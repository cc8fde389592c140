/*
 * A clickable bin whose Animator starts at random in idle_open or idle_close; when open, it may
 * show a fly child ("cangying") or a cockroach child ("zhanglang"). Each click fires the open or
 * close trigger, rolls again which critter shows, and locks input for 0.5s until Reset runs. For
 * SchoolLajitongRed, every click is also reported to SchoolGameControl.
 */
using UnityEngine;


public class BuildSwitch : MonoBehaviour
{
    private Animator animator;
    private Transform housefly;//苍蝇
    private Transform cockroach;//蟑螂
    private Animator cockroachAnim;

    private bool isClick;
    
    void Awake()
    {
        animator = GetComponent<Animator>();
        
        UIEventListener.Get(gameObject).onClick += OnClick;
        housefly = transform.Find("cangying");
        cockroach = transform.Find("zhanglang");
        if (cockroach != null) {
            cockroachAnim = cockroach.GetComponent<Animator>();
        }
        
        // The integer Range(0,100) gives 0 to 99, so this is a 50% chance. The inner Range(1,100)
        // gives 1 to 99, so the fly shows on 49 of 99 values.
        if (UnityEngine.Random.Range(0, 100) < 50) {
            animator.Play("idle_open");
            // Critters are chosen only when both children exist.
            if (housefly != null && cockroach!=null) {
                if (UnityEngine.Random.Range(1, 100) < 50) {
                    cockroach.gameObject.SetActive(false);
                    housefly.gameObject.SetActive(true);
                }
                else {
                    cockroach.gameObject.SetActive(true);
                    housefly.gameObject.SetActive(false);
                }
            }
        }
        else {
            animator.Play("idle_close");
            if (housefly != null) {
                housefly.gameObject.SetActive(false);
            }

            if (cockroach != null)
            {
                cockroach.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
    }

    void OnClick(GameObject obj)
    {
        if (isClick) {
            return;
        }

        isClick = true;
        // Read from layer 0. If the Animator is in neither idle state, such as mid-transition, the
        // click changes nothing but still locks input and still reports to the school game.
        var state = animator.GetCurrentAnimatorStateInfo(0);
        if (state.IsName("idle_close")) {
            animator.SetTrigger("open");
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.bucketVoice);
            if (housefly != null && cockroach != null) {
                // The roll is 1 to 99: values 1 to 24 show the fly, 25 to 49 show the cockroach
                // and play its animation, and 50 to 99 show neither.
                int roll = UnityEngine.Random.Range(1, 100);
                if (roll < 25) {
                    cockroach.gameObject.SetActive(false);
                    housefly.gameObject.SetActive(true);
                } else if (roll >= 25 && roll < 50) {
                    cockroach.gameObject.SetActive(true);
                    housefly.gameObject.SetActive(false);
                    cockroachAnim.Play("zhanglang_play");
                }
                else {
                    housefly.gameObject.SetActive(false);
                    cockroach.gameObject.SetActive(false);
                }
            }
        }
        else if (state.IsName("idle_open")) {
            animator.SetTrigger("close");
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.bucketVoice);
            if (housefly != null) {
                housefly.gameObject.SetActive(false);
            }
            if (cockroach != null) {
                cockroach.gameObject.SetActive(false);
            }
        }

        Invoke("Reset", 0.5f);
        SchoolGame();
    }

    private SchoolGameControl schoolGameControl;

    /// <summary>
    /// Reports state_a to the SchoolGameControl under bBottom "School", finding it only on the
    /// first call.
    /// </summary>
    private void SchoolGame()
    {
        if (!gameObject.name.Equals("SchoolLajitongRed"))
        {
            return;
        }

        if (schoolGameControl == null)
        {
            schoolGameControl = MSingleton<ScenesManager>.Ins.bBottom.transform.Find("School")
                .GetComponent<SchoolGameControl>();
        }

        schoolGameControl.AddFindKid(SchoolGameControl.state_a);
    }

    /// <summary>
    /// Run by name through Invoke 0.5s after a click, releasing the lock.
    /// </summary>
    void Reset()
    {
        isClick = false;
    }
}
