/*
 * Stores harvest level rows in named sheets, each pairing a level with an exp value; the class
 * only holds data and has no lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class HarvestLevelDictionary : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();
    
    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public int level;
        public int exp;
    }
}
