/*
 * Shows one guest slot: its sibling index picks an entry of GuestList, and each frame the slot is
 * hidden when no guest exists there or refreshed when the guest or its event changes. Tapping a
 * guest with an event records the event as seen, clears that event ID from every guest and starts
 * the adventure for the tapped guest.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_VisitCreature : MonoBehaviour
{
    [SerializeField]
    private GameObject viewTop;
    [SerializeField]
    private Image creature;
    [SerializeField]
    private Image eventMark;

    private int currentID = -1;
    /// <summary>
    /// With these starting values the first visible frame refreshes unless the guest's ID is -1 and
    /// its event ID -999.
    /// </summary>
    private int preEventID = -999;

    public int Index { get; private set; }

    void Awake()
    {
        // Read once, so moving this slot among its siblings later does not change which guest it
        // shows.
        Index = transform.GetSiblingIndex();
    }

    void Update()
    {
        if (SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList.Count > Index)
        {
            CreatureData data = SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList[Index];

            if (currentID != data.ID || preEventID != data.EventID)
            {
                creature.sprite = TestMasterData.GetCreatureSprite(data.ID);
                // Example: EventID 3 shows the mark only while EventDataList has no entry with ID
                // 3; zero or negative IDs never show it.
                eventMark.gameObject.SetActive(data.EventID > 0 && !CheckEventClear(data.EventID));
                currentID = data.ID;
            }
            preEventID = data.EventID;

            viewTop.gameObject.SetActive(true);
        }
        else
        {
            viewTop.gameObject.SetActive(false);
        }
    }

    private bool CheckEventClear(int eventId)
    {
        bool isClear = false;

        // 起動したことのあるイベントかチェック
        foreach (GameEventData item in SingletonMonoBehaviour<TestGameController>.Instance.Data.EventDataList)
        {
            if (item.ID == eventId)
            {
                isClear = true;
                break;
            }
        }

        return isClear;
    }

    //-------

    public void Tap()
    {
        CreatureData currentGuest = SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList[Index];

        // イベントがあるなら起動
        if(currentGuest.EventID > 0)
        {
            // Copied first because the step below also sets currentGuest's own EventID to -1, as
            // it is one of the guests holding that event.
            int targetEventID = currentGuest.EventID;

            SingleTask st = new SingleTask();

            st.Add((onEnded) =>
            {
                // 該当のイベントIDを持っているお客さんの持つイベントIDを無効にしておく
                // (出現済みはずっと出てこないので、重複発生を防ぐ)
                foreach (CreatureData item in SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList)
                {
                    if (item.EventID == targetEventID)
                    {
                        item.EventID = -1;
                    }
                }

                onEnded();  // お客さんの会話処理と並行してすぐ次の処理をすすめる
            });

            st.Add((onEnded) =>
            {
                // イベントリストに出現済みイベントとして登録
                SingletonMonoBehaviour<TestGameController>.Instance.Data.EventDataList.Add(new GameEventData(targetEventID));

                SingletonMonoBehaviour<AdventureManager>.Instance.StartAdventure(currentGuest.ID);

                onEnded();
            });

            st.Play(() =>
            {
                eventMark.gameObject.SetActive(false);
            });
        }
    }
}
