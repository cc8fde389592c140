/*
 * Shows one of four fight scenes built from child figures and particle effects. Awake resolves
 * every child by path, so the hierarchy must contain ParticleMoney, ParticleStarYellow, both
 * ParticleLine objects and the a1/a2 figures. Start then begins the star and line particles, which
 * keep running whatever the fight type. SetFightType, which relies on Awake having run, switches
 * which humans, cats, mouse and money object are active.
 */
using UnityEngine;

public class FightEffectControl : MonoBehaviour
{
    Transform money;
    Transform man1;
    Transform man2;
    Transform cat1;
    Transform cat2;
    Transform mouse;

    ParticleSystem moneyPar;
    ParticleSystem moneyStarYellow;
    ParticleSystem linePar1;
    ParticleSystem linePar2;

    void Awake()
    {
        money = transform.Find("ParticleMoney");
        man1 = transform.Find("a1/human");
        man2 = transform.Find("a2/human");
        cat1 = transform.Find("a1/cat");
        cat2 = transform.Find("a2/cat");
        mouse = transform.Find("a2/mouse");
        moneyPar = money.GetComponent<ParticleSystem>();
        moneyStarYellow = transform.Find("ParticleStarYellow").GetComponent<ParticleSystem>();
        linePar1 = transform.Find("ParticleLine").GetComponent<ParticleSystem>();
        linePar2 = transform.Find("ParticleLine (1)").GetComponent<ParticleSystem>();
    }
    void Start()
    {
        moneyStarYellow.Play();
        linePar1.Play();
        linePar2.Play();
    }

    /// <summary>
    /// Each case turns on only the figures it names and turns off the others, so switching types
    /// leaves no earlier figure showing; an unmatched value changes nothing. For example, cat_mouse
    /// shows cat1 under a1 and the mouse under a2, and hides cat2.
    /// </summary>
    public void SetFightType(FightType type)
    {
        if(type == FightType.people_people)
        {
            man1.gameObject.SetActive(true);
            man2.gameObject.SetActive(true);
            money.gameObject.SetActive(false);
            cat1.gameObject.SetActive(false);
            cat2.gameObject.SetActive(false);
            mouse.gameObject.SetActive(false);
        }
        else if (type == FightType.people_people_money)
        {
            man1.gameObject.SetActive(true);
            man2.gameObject.SetActive(true);
            money.gameObject.SetActive(true);
            // Only this case restarts the money particles; every other case just deactivates the
            // money object.
            moneyPar.Play();
            cat1.gameObject.SetActive(false);
            cat2.gameObject.SetActive(false);
            mouse.gameObject.SetActive(false);
        }
        else if (type == FightType.cat_cat)
        {
            cat1.gameObject.SetActive(true);
            cat2.gameObject.SetActive(true);
            man1.gameObject.SetActive(false);
            man2.gameObject.SetActive(false);
            money.gameObject.SetActive(false);
            mouse.gameObject.SetActive(false);
        }
        else if (type == FightType.cat_mouse)
        {
            cat1.gameObject.SetActive(true);
            mouse.gameObject.SetActive(true);
            man1.gameObject.SetActive(false);
            man2.gameObject.SetActive(false);
            money.gameObject.SetActive(false);
            cat2.gameObject.SetActive(false);
        }
    }
}
