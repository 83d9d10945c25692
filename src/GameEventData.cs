/*
 * Carries one integer event identifier, marked serializable, set through its constructor.
 */
using UnityEngine;
using System;

[Serializable]
public class GameEventData
{
    public int ID;

    public GameEventData(int id)
    {
        ID = id;
    }
}
