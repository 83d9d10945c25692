/*
 * Serializable completion record for one event. ID stays -1 until set and is paired with a
 * finished flag and a string value.
 */
using System;
using UnityEngine;

[Serializable]
public class EventFinishData
{
    [SerializeField]
    /// <summary>イベント開始コマンドで設定されているEventIDのこと</summary>
    public int ID = -1;
    [SerializeField]
    public bool IsFinish;
    [SerializeField]
    public string Value;

    public EventFinishData() { }

    public EventFinishData(int id)
    {
        this.ID = id;
    }
}
