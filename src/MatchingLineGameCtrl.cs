/*
 * Runs a tile-rotation puzzle in which each tile under the Grid child is a corner or a straight
 * piece, turned a quarter on each click. Init gathers the tiles, hooks the clicks and calls
 * ResetGame, which randomises rotations, renames tiles to their index and refreshes finishedList.
 * Each click updates one tile's flag and calls CheckWin; once every flag is true, a staggered end
 * animation plays and the win is then reported through the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LittleGame;
using Events;
using DG.Tweening;
using MiriVio;
public class MatchingLineGameCtrl : LittleGameCtrlBase
{

	public enum LineType
	{
		OneCorner,
		Line
	}
	

	Transform mImagesRoot;
	MatchingLineGameItem[] mPics;
	bool[] finishedList;
   public GameObject animCornImage;
   public GameObject animLineImage;
	public bool canClick = true;
	public override void Init()
	{
		mImagesRoot = transform.Find("Grid");
		// mPics and finishedList share indices, and ResetGame renames each tile to its index so
		// OnItemClick can find its flag.
		mPics = mImagesRoot.GetComponentsInChildren<MatchingLineGameItem>();
		finishedList = new bool[mPics.Length];

		for(int i=0;i<mPics.Length;i++)
		{
			mPics[i].Init(this);
		}
		

		for (int i = 0; i < mImagesRoot.childCount; i++)
		{
			GameObject item = mImagesRoot.GetChild(i).gameObject;
			UIEventListener.Get(item).onClick += OnItemClick;
		}
        animCornImage.SetActive(false);
        animLineImage.SetActive(false);
        ResetGame ();
	}
	public override void ResetGame()
	{
		base.ResetGame();
		RandomGameItem();
		for (int i = 0; i < finishedList.Length; i++)
		{
			GameObject item = mPics[i].gameObject;
			item.name = i.ToString();
			finishedList[i] = CheckItemFinished(item);
		}
        canClick = true;
    }

	bool CheckItemFinished(GameObject item)
	{
		MatchingLineGameItem gameItem = item.GetComponent<MatchingLineGameItem>();
		Vector3 localEulerAngles = gameItem.transform.localEulerAngles;
		if (gameItem.type == LineType.OneCorner)
		{
			// A corner tile is correct only at 0 degrees; an angle read back just under 360 is 0 too.
			float rotation = localEulerAngles.z % 360;
			
			return rotation <= 10 || rotation >= 350;
		}
		else if (gameItem.type == LineType.Line)
		{
			// A straight tile looks the same after a half turn, so both 0 and 180 degrees count:
			// 180 % 180 = 0 passes, while 270 % 180 = 90 fails; 179.99 read back for 180 passes too.
			float rotation = localEulerAngles.z % 180;
			return rotation <= 10 || rotation >= 170;

		}
		return false;
	}

	void RandomGameItem()
	{
		for (int i = 0; i < mImagesRoot.childCount; i++)
		{
			GameObject item = mImagesRoot.GetChild(i).gameObject;
			// The int overload of Random.Range excludes the upper bound, so each tile gets 0, 90,
			// 180 or 270 degrees.
			int quarterTurns = Random.Range(0, 4);
			item.transform.localEulerAngles = new Vector3(0, 0, 90*quarterTurns);
		}
	}

	void OnItemClick(GameObject obj)
	{
		if (!canClick)
			return;
		AudioManager.Ins.PlaySound(AudioName.clickChallenge);
		Vector3 localEulerAngles = obj.transform.localEulerAngles;
			localEulerAngles.z += 90;
			obj.transform.localEulerAngles = localEulerAngles;

		// A clicked object still named with "Item" was not renamed to an index by ResetGame, so it
		// turns but has no flag to update.
		if (obj.name.Contains("Item"))
		{
			return;
		}
		int index = int.Parse(obj.name);
		finishedList[index] = CheckItemFinished(obj);
		CheckWin();
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Zero rotation passes both the corner and the straight check, so every tile is set there
	/// before the normal win path runs.
	/// </summary>
	public void QuickFinish()
	{
		for (int i = 0; i < mPics.Length; i++)
		{
			finishedList[i] = true;
			mPics[i].transform.localEulerAngles = Vector3.zero;
		}
		CheckWin();
	}

	public void CheckWin()
	{
		for(int i=0;i<finishedList.Length;i++)
		{
			if(!finishedList[i])
			{
				return;
			}
		}
		// The coroutine is started by its name as a string.
		StartCoroutine("StartEndAnim");
	}

	IEnumerator StartEndAnim()
	{
		EventDispatcher.Trigger(Events.GameEvent.InLittleGameStory, true);
		// Setting the flag directly makes Finished true during the animation, before FinishedGame
		// runs.
		isGameFinish = true;
		float time = 0.1f;
		for (int i = 0; i < mPics.Length; i++)
		{
			mPics[i].animTime = time;
			mPics[i].PlayFinalAnim();
		}

		// With 12 tiles this waits 0.1 * 12 + 1 = 2.2 seconds before reporting the win.
		yield return new WaitForSeconds(time* mPics.Length+1);
		FinishedGame(true);
	}

	public override void FinishedGame(bool win)
	{
		base.FinishedGame(win);
		if (win)
		{
			Debug.LogWarning("游戏完成！");
		}
		else
		{
			Debug.LogWarning("时间用尽！");
		}
	}

}
