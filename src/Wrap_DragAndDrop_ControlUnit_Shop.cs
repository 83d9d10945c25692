/*
 * Sends drag-and-drop replacements for shop slots to the game data's goods list.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wrap_DragAndDrop_ControlUnit_Shop : DragAndDrop_ControlUnit
{
    public override void ReplaceData(int index, SweetsObject obj)
    {
        ReplaceData(SingletonMonoBehaviour<TestGameController>.Instance.Data.GoodsList, index, obj);
    }
}
