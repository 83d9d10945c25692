/*
 * Handles drops onto the storage area by running the shared base replacement logic against the
 * game data's storage list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using DG.Tweening;

public class DragAndDrop_ControlUnit_Strage : DragAndDrop_ControlUnit
{

    public List<UI_Strage> UIStrageList = new List<UI_Strage>();

    public override void ReplaceData(int index, SweetsObject obj)
    {
        base.ReplaceData(SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList, index, obj);
    }
}
