/*
 * Scene step that hands an item type, lists of item indexes and counts, and a reward display flag
 * to AdventureManager.GetItem, ending when that call invokes ended.
 */
using System.Collections.Generic;
using System;

public class CommandGetItem : AdventureCommand
{
    public GetItemType GetItemType;
    public List<int> IndexList = new List<int>();
    public List<int> NumberList = new List<int>();
    public bool IsRewardShow;

    public CommandGetItem(GetItemType getITemType, List<int> indexList, List<int> numberList, bool isRewardShow)
    {
        this.GetItemType = getITemType;
        // The caller's lists are stored by reference, so later changes to them show up here.
        this.IndexList = indexList;
        this.NumberList = numberList;
        this.IsRewardShow = isRewardShow;
    }

    public CommandGetItem(AdventureMasterData.Param param)
    {
        this.GetItemType = param.parameter1 == string.Empty ? GetItemType.None : (GetItemType)Enum.Parse(typeof(GetItemType), param.parameter1, true);

        int index = -1;
        int number = -1;
        // A row adds at most one index and one count, and an empty or non-numeric cell adds
        // nothing, so the lists can differ in length: "3" and "" give [3] and [].
        if (int.TryParse(param.parameter2, out index))
        {
            IndexList.Add(index);
        }
        if (int.TryParse(param.parameter3, out number))
        {
            NumberList.Add(number);
        }

        // An empty cell means false; text other than true or false throws.
        IsRewardShow = param.parameter4 == string.Empty ? false : bool.Parse(param.parameter4);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.GetItem(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
