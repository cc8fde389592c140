/*
 * Unity asset of story dialogue rows: need and output values, a language id, and character, emoji,
 * direction, task and camera state as integers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIStoryData:ScriptableObject
{
    public List<Param> param = new List<Param>(); 
    [Serializable]
    
    public class Param
    {
        public int id;
        public int need;
        public int lanId;
        public int output;
        public int charactId;
        public int emojiId;
        public int direction;
        public int taskId;
        public int camearState;
    }
}
