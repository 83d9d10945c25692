/*
 * Creature data asset whose rows carry ID, names, numbered int columns and a favorite list.
 * GetParam builds the ID lookup from the first sheet on first use and then serves lookups from it.
 * GetFavoriteValue reads a row's FavoriteList with a sweets-ID offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マスターデータ  
/// </summary>
public class CreatureMasterData : ScriptableObject {

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [Serializable]
    public class Param
    {
        public int ID;
        public string Name;
        public string Name2;
        public string Name3;
        public string Name4;
        public int i0;
        public int i1;
        public int i2;
        public int i3;
        public int i4;
        public int i5;
        public int i6;
        public int i7;
        public int i8;
        public int i9;
        public int i10;
        public int i11;
        public int i12;
        public int i13;
        public int i14;
        public int i15;
        public int i16;
        public int i17;
        public int i18;
        public int i19;
        public int i20;
        public int i21;
        public int i22;
        public int i23;
        public int i24;
        public int i25;
        public int i26;
        public int i27;
        public int i28;
        public int i29;
        public int i30;
        public int i31;
        public int i32;
        public int i33;
        public int i34;
        public int i35;
        public int i36;
        public int i37;
        public int i38;

        public List<int> FavoriteList = new List<int>();

        /// <summary>
        /// お気に入り度を取得する
        /// </summary>
        public int GetFavoriteValue(int sweetsID)
        {
            // FavoriteList is indexed by sweetsID - 100000, e.g. sweets ID 100003 reads index 3. One below
            // 100000 or past the list's end throws ArgumentOutOfRangeException.
            return FavoriteList[sweetsID - 100000];
        }
    }

    public List<Sheet> sheets = new List<Sheet>();
    public Dictionary<int, CreatureMasterData.Param> Dictionary = new Dictionary<int, CreatureMasterData.Param>();

    // パラメータ取得
    public CreatureMasterData.Param GetParam(int id)
    {
        // Filling runs only while the cache is empty; if sheets[0].list has no rows, it is retried
        // on every call. An empty sheets list throws here.
        if (this.Dictionary.Count == 0)
        {
            foreach (Param param in sheets[0].list)
            {
                // Dictionary.Add throws ArgumentException if two rows share an ID.
                this.Dictionary.Add(param.ID, param);
            }
        }

        // An unknown id returns null rather than throwing.
        if (Dictionary.ContainsKey(id))
        {
            return Dictionary[id];
        }

        return null;
    }
}
