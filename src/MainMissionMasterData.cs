/*
 * Holds main mission rows in named sheets: an ID, creature, sweets, count, coin and shop value
 * numbers, plus a string option and an int option. No lookup is defined.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMissionMasterData : ScriptableObject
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
        public int Sweets;
        public int Num;
        public int Coin;
        public int ShopValue;
        public string Option0;
        public int Option1;
    }
}
