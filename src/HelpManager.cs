/*
 * Shows first-visit help for rooms by watching the current room and the tutorial flag. When a
 * HelpList slot is still 0, it marks the slot 1 and then either loads a help panel prefab directly
 * or runs an adventure event first and loads the panel once that event ends. While a panel is up,
 * the game is paused unless it was already paused, and the panel's destroy callback lifts that
 * pause.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// 操作ヘルプを管理
/// </summary>
public class HelpManager : SingletonMonoBehaviour<HelpManager> {

    [SerializeField]
    Transform helpPanelParent = default;

    [SerializeField]
    GameObject viewTop = default;

    /// <summary>
    /// True only while the help view is active and UIManager reports it as the foremost object.
    /// </summary>
    public bool IsForemost {
        get {
            return viewTop.activeSelf && (SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == viewTop);
        }
    }

    void Start() {

        viewTop.SetActive(false);

        // ObserveEveryValueChanged emits the room whenever it changes; the guard below skips
        // everything until the controller is initialised and neither a tutorial nor an adventure
        // is running.
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom)
            .Subscribe(x => {
                if (!(SingletonMonoBehaviour<TestGameController>.Instance.IsInit && !SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial && !SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)) {
                    return;
                }
                var data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
                // HelpList slots 2, 3 and 4 track MyRoom, Shop and ShopFront; MyRoom help also
                // needs Hp above 0, and Shop help needs at least one mission.
                if (x == RoomType.MyRoom && data.HelpList[2] == 0 && SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp > 0) {
                    StartHelp(2);
                }
                if (x == RoomType.Shop && data.HelpList[3] == 0 && SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count > 0) {
                    StartHelpAdventure(3, TestGameData.HELP_SHOP_EVENT_ID, true);
                }
                if (x == RoomType.ShopFront && data.HelpList[4] == 0) {
                    StartHelpAdventure(4, TestGameData.HELP_STREET_EVENT_ID, true);
                }
            }).AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
            .Subscribe(x => {
                if (!(SingletonMonoBehaviour<TestGameController>.Instance.IsInit && !SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial && !SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)) {
                    return;
                }
                var data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
                // Slot 0 help is shown once IsTutorial becomes false, if that help has not been
                // shown before.
                if (!SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial && data.HelpList[0] == 0) {
                    StartHelp(0);
                }
            }).AddTo(gameObject);

    }
    
    void StartHelp(int roomNumber) {
        // The slot is marked before the panel loads, so a later room change cannot start the same
        // help again.
        SingletonMonoBehaviour<TestGameController>.Instance.Data.HelpList[roomNumber] = 1;
        MakeHelpPanel(roomNumber + "");
    }

    void StartHelpAdventure(int roomNumber,int advNumber,bool isPanelOpen) {
        IsHelp = true;
        // Waits for the robot to start some animation and then return to None, so the slot is
        // marked and the event starts only after that animation has finished.
        this.UpdateAsObservable().Where(_ => SingletonMonoBehaviour<RobotManager>.Instance.Anim != RobotAnim.None).First().Subscribe(_ => {
            this.UpdateAsObservable().Where(__ => SingletonMonoBehaviour<RobotManager>.Instance.Anim == RobotAnim.None).First().Subscribe(__ => {
                SingletonMonoBehaviour<TestGameController>.Instance.Data.HelpList[roomNumber] = 1;
                SingletonMonoBehaviour<AdventureManager>.Instance.StartAdventure(advNumber);
                if (isPanelOpen) {
                    AfterAdventure(roomNumber);
                }
            }).AddTo(this.gameObject);
        }).AddTo(gameObject);
    }

    void AfterAdventure(int roomNumber) {
        this.UpdateAsObservable().Where(__ => !SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure).First().Subscribe(_ => {
            MakeHelpPanel(roomNumber + "");
        }).AddTo(gameObject);
    }


    public bool IsHelp { get; private set; }

    public void MakeHelpPanel(string panelName, bool existsControllerPanel = false) {

        IsHelp = true;
        bool isPause = false;
        // isPause records whether this call started the pause, so the destroy callback ends only a
        // pause it began.
        if (!SingletonMonoBehaviour<PauseManager>.Instance.IsPause) {
            isPause = true;
            SingletonMonoBehaviour<PauseManager>.Instance.StartPause();
        }

        System.Action<GameObject> action = (obj) => {

            viewTop.SetActive(true);
            var helpPanelView = obj.GetComponent<HelpPanelView>();
            helpPanelView.SetParam(panelName, existsControllerPanel);
            helpPanelView.DestroyAction = () => {
                IsHelp = false;
                if (isPause) {
                    SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
                }
            };

        };

        string fileName = panelName;
        // Uses the controller variant only when one is requested and the current operation is
        // Controller; for example, panel "2" then loads helppanel_2_controller instead of
        // helppanel_2.
        if (existsControllerPanel && SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Controller) {
            fileName = panelName + "_controller";
        }
        PrefabLoader.Instance.LoadPrefab(helpPanelParent, "_game/prefab/help/", "helppanel_" + fileName, null, action);

    }

    public void EndHelp() {
        viewTop.SetActive(false);
    }

}
