/*
 * Sends drag-and-drop replacements to the game data's storage list and exposes a public list of
 * storage node UI entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wrap_DragAndDrop_ControlUnit_Strage : DragAndDrop_ControlUnit
{
    public List<UI_StrageNode> UIStrageList = new List<UI_StrageNode>();

    public override void ReplaceData(int index, SweetsObject obj)
    {

        ReplaceData(SingletonMonoBehaviour<TestGameController>.Instance.Data.StorageList, index, obj);
    }
}
