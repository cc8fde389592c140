/*
 * A ScriptableObject asset that lists rows, each holding an ID, a Name, two integers and an array
 * of strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class MsgsData : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int ID;
        public string Name;
        public int Get;
        public int Put;
        public string[] Msgs;
    }
}
