/*
 * Holds localized text rows in named sheets, each row a key with four language columns. The first
 * ContainsKey or GetValue call on a sheet fills its cache from the column chosen by
 * LanguageInfo.Language.Type. Later calls on that sheet reuse the cache without reading the
 * language again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dictionary : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();
    
    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
        public System.Collections.Generic.Dictionary<string,string> Dictionary = new System.Collections.Generic.Dictionary<string,string>();
        
        /// <summary>
        /// Builds the same cache as GetValue, so either method may be called first.
        /// </summary>
        public bool ContainsKey(string key)
        {
            if(Dictionary.Count == 0)
            {
                foreach(var param in list)
                {
                    var value = string.Empty;
                    // Japanese reads value1, English value2, Chinese1 value3 and Chinese2 value4;
                    // any other language leaves the text empty.
                    switch(LanguageInfo.Language.Type)
                    {
                        case LanguageType.Japanese: value = param.value1; break;
                        case LanguageType.English: value = param.value2; break;
                        case LanguageType.Chinese1: value = param.value3; break;
                        case LanguageType.Chinese2: value = param.value4; break;
                    }

                    // A key on two rows takes the later row's text.
                    Dictionary[param.key] = value;
                }
            }

            return Dictionary.ContainsKey(key);
        }
        
        public string GetValue(string key)
        {
            if(Dictionary.Count == 0)
            {
                foreach(var param in list)
                {
                    var value = string.Empty;
                    switch(LanguageInfo.Language.Type)
                    {
                        case LanguageType.Japanese: value = param.value1; break;
                        case LanguageType.English: value = param.value2; break;
                        case LanguageType.Chinese1: value = param.value3; break;
                        case LanguageType.Chinese2: value = param.value4; break;
                    }

                    Dictionary[param.key] = value;
                }
            }
            // An unknown key returns the string "NULL", not a null reference.
            if(!Dictionary.ContainsKey(key)) {return "NULL";}



            return Dictionary[key];
        }
        
    }
    
    [System.Serializable]
    public class Param
    {
        /// <summary>
        /// Lookup key; value1 to value4 hold its text per language, in the order the switches above
        /// read them.
        /// </summary>
        public string key;
        public string value1;
        public string value2;
        public string value3;
        public string value4;
    }
}
