/*
 * Wraps one integer item ID in a serializable class, alongside constant base IDs for several item
 * kinds.
 */
using UnityEngine;

[System.Serializable]
public class ItemData
{
    public const int MEGAHON = 200000;

    public const int MAP = 200004;
    /// <summary>
    /// MAP plus MAX_MAP is 200008, exactly SEARCHTOOL, so four IDs from 200004 fit between them.
    /// </summary>
    public const int MAX_MAP = 4;

    public const int SEARCHTOOL = 200008;

    public const int STRAGE = 200012;
    /// <summary>
    /// Likewise 200012 plus 8 reaches COOKINGTOOL at 200020.
    /// </summary>
    public const int MAX_STRAGE = 8;

    public const int COOKINGTOOL = 200020;

    [SerializeField]
    public int ID;

    public ItemData(int id)
    {
        ID = id;
    }
}
