/*
 * Shows as many child repair boards as there are weekly entries whose main mission is uncleared
 * and whose limit day has been reached. Boards are gathered and sorted by ListNumber once the game
 * controller is initialised. After that, the count is compared every frame and the boards are
 * redone when it differs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;


public class RepairBoardManager : MonoBehaviour {

    public List<RepairBoardView> RepairBoardList = new List<RepairBoardView>();
    private int ShowCount;
    
	void Start () {

        this.UpdateAsObservable()
            .Where(_ => SingletonMonoBehaviour<TestGameController>.Instance.IsInit)
            .First()
            .Subscribe(_ =>
          {
              DataSet();
          });
        gameObject.ObserveEveryValueChanged(_ => (CheckShowCount() != ShowCount))
            .Subscribe(x =>
            {
                CheckShowHide();
            }).AddTo(gameObject);
    }

    private void DataSet() {
        var rbv = gameObject.GetComponentsInChildren<RepairBoardView>();
        RepairBoardList = rbv.OrderBy(value => value.ListNumber).ToList<RepairBoardView>();
        CheckShowHide();
    }

    private int CheckShowCount(){
        var weekList = SingletonMonoBehaviour<TestGameController>.Instance.Data.WeeklyDataList;
        int count = 0;
        foreach (var data in weekList) {
            if (!data.MainMissionClear && SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Day >= data.LimitDay) {
                count++;
            }
        }
        return count;
    }
    private void CheckShowHide() {
        ShowCount = CheckShowCount();
        foreach (var board in RepairBoardList) {
            // A board is shown only when its ListNumber is below the count. With a count of 2,
            // boards 0 and 1 show and the rest hide; a count of 0 hides them all.
            if (ShowCount <= board.ListNumber) {
                board.Show(false);
            } else {
                board.Show(true);
            }
        }
    }

}
