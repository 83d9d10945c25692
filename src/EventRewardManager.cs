/*
 * Singleton front for the reward window. It keeps IsShow in step with ShowHide and passes reward
 * data straight to the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

public class EventRewardManager : SingletonMonoBehaviour<EventRewardManager>
{
    [SerializeField]
    private EventRewardWindow eventRewardWindow;

    public void ShowHide(bool isShow)
    {
        IsShow = isShow;

        eventRewardWindow.ShowHide(isShow);
    }

    public bool IsShow { get; private set; }

    public void SetData(GetItemType getItemType, List<int> indexList, List<int> numberList)
    {
        eventRewardWindow.SetData(getItemType, indexList, numberList);
    }
}
