/*
 * Holds mission rows in named sheets with no lookup. Each row has an ID, Min and Max bounds, a
 * creature, a time, five single sweets fields, coin and shop values, and a SweetsList.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionMasterData : ScriptableObject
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
        public int Min;
        public int Max;
        public int Creature;
        public int Time;
        public int Sweets0;
        public int Sweets1;
        public int Sweets2;
        public int Sweets3;
        public int Sweets4;
        public int Coin;
        public int ShopValue;
        /// <summary>
        /// Starts as an empty list whenever a row is constructed.
        /// </summary>
        public List<int> SweetsList = new List<int>();
    }
}
