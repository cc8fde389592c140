/*
 * A ScriptableObject asset that lists rows of integer settings, a language id and a BGM name,
 * stored as plain serializable fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class LittleGameData : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int id;
       public int allTime;
       public int type;
       public int timeBest;
       public int timeSecond;
       public int bestGet;
       public int seconGet;
       public int threeGet;
        public int languageId;
        public string BGM;
    }
}
