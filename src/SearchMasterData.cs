/*
 * Holds search rows in named sheets with no lookup. Each row has an ID, four name strings, a cost,
 * a time, ten colour-named integers, an option string, eight integers named for weather and time
 * of day, and three integer lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchMasterData : ScriptableObject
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
        public string Name;
        public string Name2;
        public string Name3;
        public string Name4;
        public int Cost;
        public int Time;
        public int 白;
        public int 橙;
        public int 赤;
        public int 黄;
        public int 紫;
        public int 青;
        public int 茶;
        public int 水;
        public int 桃;
        public int 黒;
        public string Option;
        /// <summary>
        /// The first four fields are named for clear, rain, thunder and wind; 朝 to 夜 are named for
        /// morning, noon, evening and night.
        /// </summary>
        public int 晴;
        public int 雨;
        public int 雷;
        public int 風;
        public int 朝;
        public int 昼;
        public int 夕;
        public int 夜;
        public List<int> NutList = new List<int>();
        public List<int> ConditionList = new List<int>();
        public List<int> HourTypeList = new List<int>();
    }
}
