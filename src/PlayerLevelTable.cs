/*
 * Holds player level rows in named sheets, each with a level, an exp value and a total; the class
 * only stores the table and defines no lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerLevelTable : ScriptableObject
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
        public int Lv;
        public int Exp;
        public int Total;
    }
}
