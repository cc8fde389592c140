/*
 * Same row layout as SceneStory, but kept as a separate Unity asset type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneStoryData:ScriptableObject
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
