/*
 * A ScriptableObject asset that holds a serializable list of character rows, each with an id, a
 * name, a body type, skin settings and task ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharactData : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int id;
        public string name;
        public string bodyType;
        public bool changeSkin;
        public string basicSkins;
        public int roleTypeID;
        public int taskID;
    }
}
