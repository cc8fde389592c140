/*
 * A ScriptableObject asset that lists text rows, each giving one id its Chinese, English and
 * Japanese strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageData : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int id;
        public string Chinese;
        public string English;
        public string Japanese;
    }
}
