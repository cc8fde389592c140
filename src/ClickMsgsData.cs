/*
 * A ScriptableObject asset that holds a serializable list of rows, each with integer ids and
 * settings plus a name, kept as data with no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClickMsgsData : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int id;
        public int taskID;
        public int aiID;
        public string name;
        public int need;
        public int languageID;
        public int languageType;
        public int output;
        public int awakeShow;
        public int nextTime;
        public int lockCamera;
    }
}
