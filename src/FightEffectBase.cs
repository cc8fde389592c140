/*
 * Places two or three fighter objects under fixed root transforms and loops an attack animation on
 * each while the shared FightObj is shown. A fight starts with StartFight, which reparents each
 * fighter, resets its position and rotation, and then sets its animation. StopFight only hides
 * FightObj. Pressing F in Update starts a two-fighter fight with the inspector objects aObj and
 * bObj.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FightEffectBase : MonoBehaviour
{
    public Transform aRoot;
    public Transform bRoot;
    public Transform cRoot;
    public GameObject FightObj;

    public GameObject aObj;
    public GameObject bObj;
    public GameObject cObj;
    public void Awake()
    {
        // Roots left unassigned are looked up by child name. If the child is missing, Find returns
        // null and SetParent then moves the fighter to the scene root.
        if (aRoot == null)
        {
            aRoot = transform.Find("a1");
        }
        if (bRoot == null)
        {
            bRoot = transform.Find("b1");
        }
        if (cRoot == null)
        {
            cRoot = transform.Find("c1");
        }
    }

    public void StartFight(GameObject a,GameObject b,GameObject c)
    {
        SetParent(a, aRoot);
        SetParent(b, bRoot);
        SetParent(c, cRoot);
        PlayFightAnim(a);
        PlayFightAnim(b);
        PlayFightAnim(c);
        FightObj.gameObject.SetActive(true);

    }
    public void StartFight( GameObject a, GameObject b)
    {
        SetParent(a, aRoot);
        SetParent(b, bRoot);
        PlayFightAnim(a);
        PlayFightAnim(b);
        FightObj.gameObject.SetActive(true);
    }
    public void StopFight()
    {
        FightObj.gameObject.SetActive(false);

    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            StartFight(aObj, bObj);
        }
    }

    /// <summary>
    /// The fighter needs a RectTransform; its anchored position and rotation are zeroed so it sits
    /// exactly on the root.
    /// </summary>
    void SetParent(GameObject fighter,Transform trans)
    {
        fighter.transform.SetParent(trans);
        RectTransform rectTrans = fighter.GetComponent<RectTransform>();
        rectTrans.anchoredPosition = Vector2.zero;
        rectTrans.localEulerAngles = Vector3.zero;
    }
    void PlayFightAnim(GameObject fighter)
    {
        SkeletonGraphic skeletonGraphic = fighter.GetComponentInChildren<SkeletonGraphic>();
        // Track 0 loops "att" until something replaces it; StopFight does not change it.
        skeletonGraphic.AnimationState.SetAnimation(0, "att", true);
    }
}
