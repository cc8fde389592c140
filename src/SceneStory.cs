/*
 * Unity asset of story rows linking task and AI ids, with need, output and a string field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneStory:ScriptableObject
{
    public List<Param> param = new List<Param>(); 
    [Serializable]
    
    public class Param
    {
        public int id;
        public int taskID;
        public int aiID;
        public int need;
        public String arrys;
        public int output;
    }
}
