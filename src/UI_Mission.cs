/*
 * Shows one mission slot, chosen by sibling index, by checking the game data's mission list every
 * frame. The view hides when the list is shorter than the index. Otherwise the images refresh when
 * the mission ID changes, and the time text refreshes when the limit total changes. The button is
 * enabled only while the game data holds the mission's sweets. Tapping completes the mission at
 * this index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Mission : MonoBehaviour
{
    public GameObject ViewTop;
    public Button Button;
    public Image Creature;
    public Text Time;

    private int currentTime;

    public List<Image> SweetsImageList = new List<Image>();

    private int currentID = -1;

    public int Index { get; private set; }

    void Awake()
    {
        Index = this.transform.GetSiblingIndex();
    }

    void Start()
    {

    }

    void Update()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        if (data.MissionList.Count <= Index)
        {
            ViewTop.gameObject.SetActive(false);
            return;
        }

        MissionData mission = data.MissionList[Index];

        // イメージ
        if (currentID != mission.ID )
        {
            // Hides every image first so that a mission with fewer sweets than the last one leaves
            // no old images showing. SweetsImageList must be at least as long as SweetsIDList.
            foreach( var obj in SweetsImageList)
            {
                obj.gameObject.SetActive(false);
            }

            Creature.sprite = TestMasterData.GetCreatureSprite(mission.CreatureID);

            for( int i=0;i<mission.SweetsIDList.Count;i++)
            {
                if( mission.SweetsIDList[i] > 0 )
                {
                    SweetsImageList[i].sprite = TestMasterData.GetSweetsSprite(mission.SweetsIDList[i]);
                    SweetsImageList[i].gameObject.SetActive(true);
                }
            }

            ViewTop.gameObject.SetActive(true);

            currentID = mission.ID;
        }

        // 時間
        if (currentTime != mission.Limit.Total)
        {
            Time.text = "" + mission.Limit.GetTimeText();

            currentTime = mission.Limit.Total;
        }

        // 状態
        if ( Button.interactable != data.ContainsSweets(mission))
        {
            Button.interactable = data.ContainsSweets(mission);
        }
    }

    public void Tap()
    {
        SingletonMonoBehaviour<MissionManager>.Instance.CompliteMission(Index);
    }

}
