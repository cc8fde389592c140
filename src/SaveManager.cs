/*
 * Answers every integer lookup with 0, whatever key is passed.
 */
using UnityEngine;

public class SaveManager : MSingleton<SaveManager>
{
  public int GetInt(string key)
  {
    return 0;
  }

}
