/*
 * Unity asset of task rows: language ids for text and first tip, a type, trigger and finish step
 * numbers, main AI id and icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskData:ScriptableObject
{
    public List<Param> param = new List<Param>(); 
    [Serializable]
    
    public class Param
    {
        public int id;
        public int languageID;
        public int FirstTipLanID;
        public int get;
        public int type;
        public int overStep;
        public int triggerStep;
        public int mainAIID;
        public int TaskIcon;
    }
}
