/*
 * Keeps the player's progress flags in PlayerPrefs. Init reads them with defaults (new player,
 * level 0), and SaveNowPlayLv stores the current level. DeletePlayDatas removes every key and
 * restores those defaults in memory.
 */
using UnityEngine;
public class PlayerDataManager : MSingleton<PlayerDataManager>
{
  public bool isNewbie = true;
  public int nowPlayLv;
  public int playedLv;
  public int maxGetInLv1;
  public bool hasRateUs;

  public override void Init()
  {
    base.Init();
    isNewbie = PlayerPrefs.GetInt("Player_isNewbie",1) == 1;
    nowPlayLv = PlayerPrefs.GetInt("Player_nowPlayLv", 0);

    playedLv = PlayerPrefs.GetInt("Player_maxPlayedLv");
    maxGetInLv1 = PlayerPrefs.GetInt("Player_maxGetInOne");
    hasRateUs = PlayerPrefs.GetInt("Player_hasRateUse", 0) == 1;
  }

  public void SaveNowPlayLv(int missionId = -1)
  {
    
    // -1 means use the loaded mission, so SaveNowPlayLv() during mission 4 stores 4.
    if (missionId == -1)
      missionId = MSingleton<MissionManager>.Ins.NowMissionID;

    nowPlayLv = missionId;
    PlayerPrefs.SetInt("Player_nowPlayLv", nowPlayLv);
  }

  public void DeletePlayDatas()
  {
    PlayerPrefs.DeleteKey("Player_isNewbie");
    PlayerPrefs.DeleteKey("Player_nowPlayLv");
    PlayerPrefs.DeleteKey("Player_maxPlayedLv");
    PlayerPrefs.DeleteKey("Player_maxGetInOne");
    PlayerPrefs.DeleteKey("Player_hasRateUse");

    isNewbie = true;
    nowPlayLv = 0;
    playedLv = 0;
    maxGetInLv1 = 0;
    hasRateUs = false;
  }
}
