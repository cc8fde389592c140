/*
 * Base for mini-game controllers: subclasses override the empty lifecycle hooks, while
 * FinishedGame and QuitGame report outcomes to whatever was assigned to gameFinished and gameQuit.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
public class LittleGameCtrlBase : MonoBehaviour
{
	public UnityAction<bool> gameFinished;
	public UnityAction gameQuit;

	protected bool isGameFinish;

	public bool Finished { get { return isGameFinish; } }
	
	public int mGrade;

	public virtual void Init()
	{

	}

	public virtual void StartGame()
	{

	}

	public virtual void ResetGame()
	{

	}

	/// <summary>
	/// The flag takes the win value, so Finished becomes true only after a win.
	/// </summary>
	public virtual void FinishedGame(bool win)
	{
		isGameFinish = win;
		if (gameFinished != null)
			gameFinished(win);
	}

	public virtual void QuitGame()
	{
		if (gameQuit != null)
			gameQuit();
	}
}
