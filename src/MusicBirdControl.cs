/*
 * Drives one clickable bird in the three-bird note game. After Init links it to the game
 * controller, each accepted click blocks further clicks and reports the bird's note with AddNote.
 * The first click opens the bird, and later clicks make it sing again. A right note re-enables
 * clicking after a short delay. A wrong note relies on the controller's failure handling, which
 * calls Hide on every bird: Hide closes this bird and allows clicks again after 0.67 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MusicBirdControl : MonoBehaviour
{
    Transform leaf;
    ParticleSystem par1;
    ParticleSystem par2;

    public bool canClick = false;
    bool birdIsShow = false;

    public RectTransform mBird;
    public Animator mBirdAnimator;

    DG.Tweening.Tweener mTween;

    ThreeBirdMusicGameControl mControl;

    public char mNote;

    /// <summary>
    /// Must run before any click, because OnBirdClick reads mControl. Leaf particles, if present,
    /// start stopped.
    /// </summary>
    public void Init(ThreeBirdMusicGameControl mctrl)
    {
        mControl = mctrl;
        canClick = true;
        UIEventListener.Get(gameObject).onClick += OnBirdClick;
        leaf = transform.Find("ParticleLeaf");
        if (leaf != null)
        {
            par1 = leaf.GetComponent<ParticleSystem>();
            par2 = leaf.transform.Find("Child").GetComponent<ParticleSystem>();
            par1.Stop();
            par2.Stop();
        }
    }

    void OnBirdClick(GameObject go)
    {
        // Clicks are dropped while a previous one is still running, while hiding, after a win, and
        // once the whole game is finished.
        if (!canClick || mControl.finished)
        {
            return;
        }
        canClick = false;
        if (!birdIsShow)
        {
            StartCoroutine(ShowBird());
        }
        else
        {
            ShowPopAndAudio();
        }
    }


    IEnumerator ShowBird()
    {
        bool isright = mControl.CheckNextNoteRight(mNote);
        // An empty sequence counts as right, so any bird may open the sequence; the controller
        // does not judge a lone first note.
        if (isright || mControl.nowMovementStr.Equals(string.Empty))
        {
            mControl.AddNote(mNote);
            mBirdAnimator.SetBool("show", true);
            birdIsShow = true;
            yield return new WaitForSeconds(0.4f);
            PlayMySound();
            yield return new WaitForSeconds(0.77f);
            canClick = true;
        }
        else
        {
            // On a wrong note canClick is left false, so the bird stays locked until the
            // controller's failure path calls Hide.
            mBirdAnimator.Play("MusicBird_open");
            mControl.AddNote(mNote);
            yield return new WaitForSeconds(0.4f);
            PlayMySound();
        }
    }

    void ShowPopAndAudio()
    {
        StartCoroutine(ShowPop());
    }

    IEnumerator ShowPop()
    {
        bool isright = mControl.CheckNextNoteRight(mNote);

        if (isright)
        {
            mControl.AddNote(mNote);
            mBirdAnimator.SetTrigger("play");
            yield return new WaitForSeconds(0.4f);
            PlayMySound();
            yield return new WaitForSeconds(0.6f);
            canClick = true;
        }
        else
        {
            mControl.AddNote(mNote);
        }
    }

    void PlayMySound()
    {
        if (mNote == '1')
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.birdVoiceDo);
        }
        else if (mNote == '2')
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.birdVoiceRe);
        }
        else if (mNote == '3')
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.birdVoiceMe);
        }
    }

    bool inHide = false;
    public void Hide()
    {
        // The guard stops a second hide coroutine from overlapping a running one.
        if (inHide)
        {
            return;
        }
        StartCoroutine(HideBird());
    }

    IEnumerator HideBird()
    {
        inHide = true;
        canClick = false;
        mBirdAnimator.SetBool("show", false);
        yield return new WaitForSeconds(0.67f);
        canClick = true;
        birdIsShow = false;
        inHide = false;
    }

    public void SetWinState(int index)
    {
        canClick = false;
        if (index > 0)
        {
            // Staggers the win animation by index: bird 0 starts at once, bird 1 after 0.3 s and
            // bird 2 after 0.6 s.
            Invoke("PlayWinAnim", index * 0.3f);
        }
        else
        {
            mBirdAnimator.SetBool("win", true);
        }
    }

    void PlayWinAnim()
    {
        mBirdAnimator.SetBool("win", true);
    }
}
