/*
 * Cooking recipe data asset: sheets of Param rows, each carrying ID, names, level, cost, time,
 * price, experience, a set of named float and int columns, an option string, a trigger ID and
 * count, and two lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マスターデータ  
/// </summary>
public class CookingMasterData : ScriptableObject {

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    // 料理データ
    [Serializable]
    public class Param
    {
        public int ID;
        public string ID2;
        public string Name;
        public string Name2;
        public string Name3;
        public string Name4;
        public int Level;
        public int Cost;
        public int Time;
        public int Price;
        public int Exp;
        public float 白;
        public float 橙;
        public float 赤;
        public float 黄;
        public float 紫;
        public float 青;
        public float 茶;
        public float 水;
        public float 桃;
        public float 黒;
        public string Option;
        public int フ;
        public int 鍋;
        public int 冷;
        public int オ;
        public int TriggerID;
        public int TriggerCount;
        /// <summary>
        /// Both lists start empty, so a newly created Param never holds null lists.
        /// </summary>
        public List<float> UseNutList = new List<float>();
        public List<int> UseCookwareList = new List<int>();
    }

    public List<Sheet> sheets = new List<Sheet>();

    /// <summary>
    /// No code here fills this; TitleController reads sheets[0].list directly instead. Unity does
    /// not serialize Dictionary fields.
    /// </summary>
    public Dictionary<int, CookingMasterData.Param> Dictionary = new Dictionary<int, CookingMasterData.Param>();
}
