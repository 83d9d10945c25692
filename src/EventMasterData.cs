/*
 * Stores event rows in sheets and looks them up by ID through GetParam. On its first call,
 * GetParam indexes the first sheet's rows into a cache; an ID not present returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMasterData : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();
    public System.Collections.Generic.Dictionary<int,Param> Dictionary = new System.Collections.Generic.Dictionary<int,Param>();
    
    public Param GetParam(int id)
    {
        if(Dictionary.Count == 0)
        {
            // Only sheets[0] is indexed, and an ID repeated in it makes Add throw.
            foreach(var p in sheets[0].list)
            {
                Dictionary.Add(p.ID,p);
            }
        }
        
        if(Dictionary.ContainsKey(id))
        {
            return Dictionary[id];
        }
        return null;
    }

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
        public int AdventureId;
        public EventCondition Condition;
        public int Value1;
        public int Value2;
        public Compare Compare;
        public List<int> RelatedEventId;
    }
}
