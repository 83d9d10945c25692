/*
 * Keeps per-language float values keyed by int id in named sheets. The first GetValue call on a
 * sheet copies the current language's column into its cache. Later calls read only that cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPositionMasterData : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();
    
    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
        public System.Collections.Generic.Dictionary<int,float> Dictionary = new System.Collections.Generic.Dictionary<int,float>();
        
        public float GetValue(int id)
        {
            if(Dictionary.Count == 0)
            {
                foreach(var param in list)
                {
                    var value = 0f;
                    // Japanese reads value1 through Chinese2 reading value4; any other language
                    // stores 0 for the row.
                    switch(LanguageInfo.Language.Type)
                    {
                        case LanguageType.Japanese: value = param.value1; break;
                        case LanguageType.English: value = param.value2; break;
                        case LanguageType.Chinese1: value = param.value3; break;
                        case LanguageType.Chinese2: value = param.value4; break;
                    }

                    // Add throws if two rows share an id.
                    Dictionary.Add(param.id,value);
                }
            }
            // A missing id returns 0f, the same as a stored 0, so the two cannot be told apart.
            if(!Dictionary.ContainsKey(id)) {return 0f;}



            return Dictionary[id];
        }
        
    }
    
    [System.Serializable]
    public class Param
    {
        public int id;
        public float value1;
        public float value2;
        public float value3;
        public float value4;
    }
}
