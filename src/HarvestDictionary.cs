/*
 * Holds harvest rows grouped into named sheets, plus one standalone Parameter entry. Each row has
 * an id, an elapsed time, a stage name, a text id, yes/no flags for weather, time of day and
 * season, and two integer lists. No lookup is defined here.
 */
using System.Collections.Generic;
using UnityEngine;

public class HarvestDictionary : ScriptableObject
{
    /// <summary>
    /// Kept apart from the sheet rows; nothing in this class links it to them.
    /// </summary>
    public Param Parameter;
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
        public int id;
        public int elapsed_time;
        public string stage_name;
        public bool is_sunny;
        public bool is_rain;
        public bool is_thunder;
        public bool is_strongwind;
        public bool is_morning;
        public bool is_noon;
        public bool is_evening;
        public bool is_night;
        public bool is_spring;
        public bool is_summer;
        public bool is_autumn;
        public bool is_winter;
        public int text_id;
        public List<int> item_id_list = new List<int>();
        public List<int> value_list = new List<int>();
    }
}
