/*
 * Shows one guest slot, chosen by sibling index. Each frame the view is hidden when the guest list
 * is shorter than the index. Otherwise the sprite and event mark are refreshed, but only when the
 * guest ID changes. Tapping a guest that has an event starts it through the guest manager and
 * hides the mark.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_Creature : MonoBehaviour
{
    [SerializeField]
    private GameObject ViewTop;
    [SerializeField]
    private Image Image;
    [SerializeField]
    private Image EventMark;

    public int Index { get; private set; }

    /// <summary>
    /// Starts at -1 so that the first visible guest with any other ID triggers a refresh.
    /// </summary>
    private int currentID = -1;

    void Awake()
    {
        Index = this.transform.GetSiblingIndex();
    }

	void Start ()
    {
		
	}
	
	void Update ()
    {
		if(SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList.Count > Index)
        {
            CreatureData data = SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList[Index];

            if (currentID != data.ID)
            {
                Image.sprite = TestMasterData.GetCreatureSprite(data.ID);

                EventMark.gameObject.SetActive(data.EventID > 0);

                currentID = data.ID;
            }

            ViewTop.gameObject.SetActive(true);
        }
        else
        {
            ViewTop.gameObject.SetActive(false);
        }
	}

    public void Tap()
    {
        CreatureData data = SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList[Index];

        if ( data.EventID > 0 )
        {
            SingletonMonoBehaviour<GuestManager>.Instance.PlayEvent(data);
            EventMark.gameObject.SetActive(false);
        }
    }

}
