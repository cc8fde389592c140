/*
 * A Unity asset holding rows of role types, each listing skins and slot settings as strings, keyed
 * by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleTypeData:ScriptableObject
{
    public List<Param> param = new List<Param>(); 
    [Serializable]
    
    public class Param
    {
        public int id;
        public string roleType;
        public string skins;
        public string canChangeSlot;
        public string bindingSlot;
    }
}
