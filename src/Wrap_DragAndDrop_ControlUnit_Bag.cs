/*
 * Sends drag-and-drop replacements for bag slots to the game data's bag list.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wrap_DragAndDrop_ControlUnit_Bag : DragAndDrop_ControlUnit
{
    public override void ReplaceData(int index, SweetsObject obj)
    {
        ReplaceData(SingletonMonoBehaviour<TestGameController>.Instance.Data.BagList, index, obj);
    }
}
