/*
 * Handles a tree click that shakes leaf particles and may start one of several scene mini-games.
 * OnClick runs the base click, plays the leaf burst only when both particle systems have stopped,
 * and then tries the turtle, school and hot-dog games in turn. Each game checks its own condition,
 * so a given tree usually starts at most one. Delayed steps run through Invoke by method name, so
 * StartMoveTurtle and StartMoveHotDogBoss must keep those names. The apple, coconut and
 * school-game behaviour all depend on children or scene objects found by path.
 */
using UnityEngine;

public class TreeControl : TreeControlBase
{
    Transform leaf;
    ParticleSystem par1;
    ParticleSystem par2;

    Transform apple;
    Transform coconut;
    bool appleStart;
    public bool coconutStart;

    public override void Awake()
    {
        base.Awake();
        leaf = transform.Find("ParticleLeaf");
        if (leaf != null)
        {
            par1 = leaf.GetComponent<ParticleSystem>();
            par2 = leaf.transform.Find("Child").GetComponent<ParticleSystem>();
            par1.Stop();
            par2.Stop();
        }
        apple = transform.Find("apple");
        coconut = transform.Find("Yezi");
    }

    public override void OnClick(GameObject obj)
    {
        base.OnClick(obj);
        // Requiring both systems to have stopped keeps repeated clicks from restarting a burst
        // that is still playing, and from repeating the sound.
        if (leaf != null && par1.isStopped && par2.isStopped)
        {
            par1.Play();
            par2.Play();
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.treeVoice);
        }
        TurtleGame();
        SchoolGame();
        StreetStallHotDogGame();
    }

    void TurtleGame()
    {
        // appleStart is private and is only ever set to true, so each tree plays the apple
        // animation once.
        if (apple != null && !appleStart)
        {
            appleStart = true;
            apple.GetComponent<Animator>().SetTrigger("start");
            Invoke("StartMoveTurtle", 1.5f);
        }
    }

    void StreetStallHotDogGame()
    {
        // No coconut drop once task 12 is finished, or while the stall boss has already picked a
        // coconut.
        if (MSingleton<StoryManager>.Ins.finishTaskDic.ContainsKey(12))
        {
            return;
        }
        Transform hotDogStall = MSingleton<ScenesManager>.Ins.bTop.transform.Find("StreetStallHotDog");
        if (hotDogStall != null)
        {
            if (hotDogStall.GetComponent<HotDogStallControl>().bossPickCoconut)
            {
                return;
            }
        }

        // coconutStart is public and only ResetCoconutStart clears it, so the coconut drops again
        // only after a reset.
        if (coconut != null && !coconutStart)
        {
            if (coconutStart)
            {
                return;
            }
            coconutStart = true;
            coconut.GetComponent<Animator>().SetTrigger("start");

           

            MSingleton<AudioManager>.Ins.PlaySound(AudioName.coconutVoice);
            Invoke("StartMoveHotDogBoss", 1.5f);
        }
    }

    SchoolGameControl schoolGameControl;

    void SchoolGame()
    {
        // Only the tree named "SchoolGameCaoQiu" reports to the school game, and it does so on
        // every click.
        if (!gameObject.name.Equals("SchoolGameCaoQiu"))
        {
            return;
        }
        
        if(schoolGameControl == null)
        {
            schoolGameControl = MSingleton<ScenesManager>.Ins.bBottom.transform.Find("School")
                .GetComponent<SchoolGameControl>();
        }
        schoolGameControl.AddFindKid(SchoolGameControl.state_c);
    }

    void StartMoveHotDogBoss()
    {
        MSingleton<ScenesManager>.Ins.bTop.transform.Find("StreetStallHotDog").GetComponent<HotDogStallControl>().
            SeeCoconut();
    }

    public void ResetCoconut()
    {
        coconut.GetComponent<Animator>().Play("yezi_idleA");
    }

    public void ResetCoconutStart()
    {
        coconutStart = false;
    }

    void StartMoveTurtle()
    {
        // Plays the manhole's idle state, then flags the turtle, moves it under pTop and calls its
        // Init.
        GameObject manholeCover = MSingleton<ScenesManager>.Ins.bTop.transform.Find("XiaShuiDaoTurtle/ManholeCover").gameObject;
        manholeCover.GetComponent<Animator>().Play("ManholeCoverIdle");
        GameObject turtle= MSingleton<ScenesManager>.Ins.bTop.transform.Find("XiaShuiDaoTurtle/ManholeCover/jinggai/Turtle").gameObject;
        turtle.GetComponent<TurtleControl>().seeApple = true;
        turtle.transform.SetParent(MSingleton<ScenesManager>.Ins.pTop.transform);
        turtle.GetComponent<TurtleControl>().Init();
    }
}
