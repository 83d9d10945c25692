/*
 * Holds item rows in named sheets with no lookup of its own. Each row carries an ID, a price,
 * trigger and shop values, an image number, and four name and four description strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemMasterData : ScriptableObject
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
        /// <summary>
        /// Name through Name4 and Desc through Desc4 form four parallel text columns.
        /// </summary>
        public string Name;
        public string Name2;
        public string Name3;
        public string Name4;
        public int Price;
        public int TriggerID;
        public int ShopValue;
        public string Desc;
        public string Desc2;
        public string Desc3;
        public string Desc4;
        public int Image;
    }
}
