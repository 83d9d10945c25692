/*
 * Stores game event rows in named sheets, each an ID, a Creature number and an Option number, with
 * no lookup of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameEventMasterData : ScriptableObject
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
        public int ID;
        public int Creature;
        public int Option;
    }
}
