/*
 * Unity asset of UI text rows, each keyed by id and Key, with Chinese, English and Japanese
 * strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILanguageData:ScriptableObject
{
    public List<Param> param = new List<Param>(); 
    [Serializable]
    
    public class Param
    {
        public int id;
        public String Key;
        public String Chinese;
        public String English;
        public String Japanese;
    }
}
